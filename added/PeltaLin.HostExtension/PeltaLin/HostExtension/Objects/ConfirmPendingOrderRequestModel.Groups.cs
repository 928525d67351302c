using System.Collections.Generic;

namespace PeltaLin.HostExtension.Objects
{
    /// <summary>
    /// What the till's held-order manager sends beside the orders it confirms: the order groups (linked
    /// tables), whether the store holds stock for open orders, and the sale ticket's number.
    /// </summary>
    public partial class ConfirmPendingOrderRequestModel
    {
        public IEnumerable<long> PendingOrderGroupUids { get; set; }

        public bool IsUseInventoryLock { get; set; }

        public string TicketSn { get; set; }
    }
}
