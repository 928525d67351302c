/*
 * Holds order-batch data: creation time, cashier, guiders, whether it is the initial order, and
 * its source type, id and number.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    public partial class OrderBatch
    {
        public DateTime CreatedDateTime { get; set; }

        public long CashierUid { get; set; }

        public string Guiders { get; set; }

        public bool IsInitialOrder { get; set; }

        public PendingOrderSourceType SourceType { get; set; }
        public long SourceUid { get; set; }

        public string SourceNumber { get; set; }
    }
}
