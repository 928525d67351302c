/*
 * Refund channel for appointment tickets. It reuses the store refund flow and adds a prepayment
 * check in RefundOrder mode.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using System;

namespace PeltaLin.Domain.Services.Implementations
{
    /// <summary>
    /// 预订单退款渠道
    /// </summary>
    internal class AppointmentTicketRefundChannel : StoreTicketRefundChannel
    {
        public override bool CanExecute(TicketRefundServiceMode mode, TicketRefundServiceRequestModel data)
        {
            // Selection ignores the mode; only a non-zero AppointmentUid counts.
            if (data.TicketSource.AppointmentUid == 0)
            {
                return false;
            }

            return true;
        }

        public override bool Execute(TicketRefundServiceMode mode, TicketRefundServiceRequestModel data, Action<ProgressStep> callBack)
        {
            // In RefundOrder mode the prepayment check must pass before any payment is refunded; a
            // failed check returns false without entering the base flow. Other modes go straight
            // to the base refund.
            if (mode == TicketRefundServiceMode.RefundOrder)
                if (!CheckedPrepayAmount(data, callBack))
                    return false;


            return base.Execute(mode, data, callBack);
        }

        /// <summary>
        /// 检查预支付金额
        /// </summary>
        /// <param name="data"></param>
        /// <param name="callBack"></param>
        /// <returns></returns>
        private bool CheckedPrepayAmount(TicketRefundServiceRequestModel data, Action<ProgressStep> callBack)
        {
            return false;
        }
    }
}
