/*
 * Carries one PendingOrder with its items and payments as separate fields, the same three parts
 * that PendingOrderExtend groups.
 */
using System.Collections.Generic;

namespace PeltaLin.HostExtension.Objects
{
    public partial class AddPendingOrderRequestModel
    {
        public PendingOrder Order { get; set; }

        public IEnumerable<PendingOrderItem> OrderItems { get; set; }

        public IEnumerable<PendingOrderPayment> Payments { get; set; }
    }
}
