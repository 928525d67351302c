/*
 * Blocks the refund of appointment tickets (those with a non-zero AppointmentUid) in every mode
 * except RefundOrder. CanExecute picks out such tickets, and Verify then rejects them through the
 * callback.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using System;

namespace PeltaLin.Domain.Services.Implementations
{
    /// <summary>
    /// 预支付的预订单
    /// </summary>
    internal class AppointmentCondition : ITicketRefundCondition
    {
        /// <summary>
        /// 是否满足当前验证
        /// </summary>
        public bool CanExecute(TicketRefundServiceMode mode, TicketRefundServiceRequestModel data)
        {
            // RefundOrder requests are left to other checks, so this rule never fires for them.
            if (mode == TicketRefundServiceMode.RefundOrder)
                return false;

            //是否预订单
            if (data.TicketSource.AppointmentUid == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 验证
        /// </summary>
        public bool Verify(TicketRefundServiceRequestModel data, Action<ProgressStep> callBack)
        {
            //预订单不支持部分退款
            callBack?.Invoke(new ProgressStep { MessageSource = "ErrorMessage", Message = "预订单暂不支持部分退货！" });
            // Returning false after the message stops the refund of every ticket this condition
            // selects.
            return false;
        }
    }
}
