/*
 * Serializable snapshot linking one order uid to a list of typed snapshot entries.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class PendingOrderPaymentSnapshot
    {
        public long OrderUid { get; set; }

        public List<PendingOrderPaymentSnapshotEntry> Items { get; set; }
    }
}
