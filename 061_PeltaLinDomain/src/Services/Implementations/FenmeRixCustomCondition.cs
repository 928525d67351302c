/*
 * Refund condition that is active only in one special application edition. There it rejects
 * tickets paid with a particular payment method code.
 */
using PeltaLin.Domain.Objects;
using System;
using System.Linq;

namespace PeltaLin.Domain.Services.Implementations
{
    internal class FenmeRixCustomCondition : ITicketRefundCondition
    {
        /// <summary>
        /// 是否满足当前验证
        /// </summary>
        public bool CanExecute(TicketRefundServiceMode mode, TicketRefundServiceRequestModel data)
        {
            // Uses an exact, case-sensitive string comparison; any other edition skips this
            // condition.
            if (PosClientContext.ApplicationEdition != "PC_POS_Special_fenmerix")
                return false;

            return true;
        }

        /// <summary>
        /// 验证
        /// </summary>
        public bool Verify(TicketRefundServiceRequestModel data, Action<ProgressStep> callBack)
        {
            // A single matching payment line is enough to block the refund and report the message.
            if (data.TicketSourcePayments.Any(o => o.PayMethodCode == -1175))
            {
                callBack?.Invoke(new ProgressStep { MessageSource = "ErrorMessage", Message = "该订单使用了三方优惠券，不能退款，不调起退货接口！" });
                return false;
            }

            return true;
        }
    }
}
