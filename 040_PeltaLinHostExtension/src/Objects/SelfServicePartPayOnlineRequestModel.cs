using PeltaLin.Domain.Objects;

namespace PeltaLin.HostExtension.Objects
{
    /// <summary>
    /// This carries the paid and unpaid halves of a table that has been split by a partial online
    /// payment.
    /// </summary>
    public class SelfServicePartPayOnlineRequestModel
    {
        public TableStatus PaidTableStatus { get; set; }
        public TableStatus UnPaidTableStatus { get; set; }
        public PendingOrderExtend PaidPendingOrderExtend { get; set; }
        public PendingOrderExtend UnPaidPendingOrderExtend { get; set; }
    }
}
