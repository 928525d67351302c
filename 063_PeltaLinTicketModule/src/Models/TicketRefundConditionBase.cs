/*
 * Base for checks run before a refund. Check confirms the request has a source ticket, at least
 * one source item and at least one source payment, returning false with a localized message
 * instead of throwing. Only then does it call the subclass's CheckCore, which can therefore
 * dereference these without null checks.
 */
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;

namespace PeltaLin.TicketModule.Models
{
    /// <summary>
    /// 退货前的条件
    /// </summary>
    public abstract class TicketRefundConditionBase : ITicketRefundCondition
    {
        /// <summary>
        /// 条件判断
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        protected abstract bool CheckCore(TicketRefundServiceRequestModel request, out string message);

        /// <summary>
        /// 条件判断
        /// </summary>
        /// <param name="request"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public bool Check(TicketRefundServiceRequestModel request, out string message)
        {
            message = string.Empty;
            if (request == null)
            {
                message = "Key_Refund_Ticket_Source_Error".Localize("Full", "退货源单据数据不正常！");
                return false;
            }
            if (request.TicketSource == null)
            {
                message = "Key_Refund_Ticket_Source_Error".Localize("Full", "退货源单据数据不正常！");
                return false;
            }
            if (request.TicketSourceItems == null || !request.TicketSourceItems.Any())
            {
                message = "Key_Refund_Ticket_Source_Error".Localize("Full", "退货源单据明细信息缺失！");
                return false;
            }
            // A source ticket with no payments is rejected as well, even though it has items.
            if (request.TicketSourcePayments == null || !request.TicketSourcePayments.Any())
            {
                message = "Key_Refund_Ticket_Source_Error".Localize("Full", "退货源单据支付信息缺失！");
                return false;
            }
          
            // The guards have reset message only on failure, so after them the result and text
            // come from CheckCore.
            return CheckCore(request,out message);
        }
    }
}
