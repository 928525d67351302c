/*
 * Declares a whole-ticket refund condition, checked against the refund request with a message.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.TicketModule.Models
{
    /// <summary>
    /// 销售小票退货条件，整单退货
    /// </summary>
    public interface ITicketRefundCondition
    {
        bool Check(TicketRefundServiceRequestModel request, out string message);
    }
}
