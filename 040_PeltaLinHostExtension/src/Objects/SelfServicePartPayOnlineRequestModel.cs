/*
 * Pairs the paid and unpaid table statuses and order extends for a self-service order that is
 * partly paid online.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.HostExtension.Objects
{
    public class SelfServicePartPayOnlineRequestModel
    {
        public PeltaLin.Domain.Objects.TableStatus PaidTableStatus { get; set; }
        public PeltaLin.Domain.Objects.TableStatus UnPaidTableStatus { get; set; }
        public PeltaLin.Domain.Objects.PendingOrderExtend PaidPendingOrderExtend { get; set; }
        public PeltaLin.Domain.Objects.PendingOrderExtend UnPaidPendingOrderExtend { get; set; }
    }
}
