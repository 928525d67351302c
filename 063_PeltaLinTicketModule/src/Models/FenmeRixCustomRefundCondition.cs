/*
 * Refuses a refund with a localized message when any payment on the source ticket carries the
 * custom third-party coupon code; otherwise it passes with an empty message.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using System.Linq;

namespace PeltaLin.TicketModule.Models
{
    /// <summary>
    /// 定制退货条件判断
    /// </summary>
    public class FenmeRixCustomRefundCondition : TicketRefundConditionBase
    {
        /// <summary>
        /// 执行退货条件判断
        /// 1.与POS前台防止重复请求退货的验证一致
        /// </summary>
        /// <param name="request">退货请求</param>
        /// <param name="message">不满足退货条件时的原因</param>
        /// <returns>是否满足退货条件</returns>
        protected override bool CheckCore(TicketRefundServiceRequestModel request, out string message)
        {
            message = string.Empty;
            // TicketSourcePayments is enumerated with no null guard, so the request must arrive
            // with its payments already loaded.
            if (request.TicketSourcePayments.Any(o => o.PayMethodCode == (int)PaymentCode.FenmeRixCoupon))
            {
                message = "该订单使用了三方优惠券，不能退款，不调起退货接口！".Localize();
                return false;
            }

            return true;
        }
    }
}
