/*
 * Serializable snapshot entry holding its kind, an integer execution order and its content as JSON
 * text.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class PendingOrderPaymentSnapshotEntry
    {
        public PaymentSnapshotType PaymentSnapshotType { get; set; }

        public int ExecutionOrder { get; set; }

        public string ContentJson { get; set; }
    }
}
