/*
 * Collects the payment records, coupon entries and legacy coupon total already applied to an
 * order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.Domain.Objects
{
    public class PartialPaidInfo
    {
        public List<PaidTicketPayment> PaidOrRefundedPaymentInfos { get; set; }

        public IEnumerable<OrderThirdCouponInfo> OrderThirdCouponInfos { get; set; }

        public IEnumerable<PendingOrderCouponCost> PeltalinCouponInfos { get; set; }

        /// <summary>
        /// 券的总金额(兼容过去用)
        /// </summary>
        public decimal CouponPaidAmount { get; set; }

        /// <summary>
        /// 获取订单已支付的总金额
        /// </summary>
        /// <returns></returns>
        public decimal GetRemainingPaidTotalAmount()
        {
            // A null or empty list gives 0. Otherwise amounts are summed per Uidx and those sums
            // added, which equals the sum of all Amounts: 50 and -20 on one Uidx plus 30 on
            // another gives 60.
            return PaidOrRefundedPaymentInfos?.Count() > 0 ? PaidOrRefundedPaymentInfos.GroupBy(o => o.Uidx).Select(o => o.Sum(x => x.Amount)).Sum() : 0;
        }
    }
}
