/*
 * A payment-method condition that passes once the base class's ticket and payment checks succeed:
 * CheckCore clears the message and returns true.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;

namespace PeltaLin.TicketModule.Models
{
    /// <summary>
    /// 付款方式合理性的检查
    /// </summary>
    internal class PaymentMethodReverseCondition : TicketReverseConditionBase
    {
        protected override bool CheckCore(TicketReverseServiceRequestModel data, out string message)
        {
            message = string.Empty;
            return true;
        }
    }
}
