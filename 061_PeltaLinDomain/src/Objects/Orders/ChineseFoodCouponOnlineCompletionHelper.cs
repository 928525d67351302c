/*
 * Decides how coupon top-ups on online-paid orders are handled: whether an order counts as such a
 * completion, whether its online pending payment is invalidated, and which orders a coupon
 * confirmation includes.
 */
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects.Orders
{
    public static class ChineseFoodCouponOnlineCompletionHelper
    {
        /// <summary>
        /// 只有在线已付订单的抵用券补足才允许跳过挂账流程。
        /// 未付款订单沿用原有抵用券挂账/会员挂账账期流程。
        /// </summary>
        public static bool IsPaidOrderOnlineCompletion(bool isPaidState, decimal? onlineUnpaidAmount)
        {
            // A null unpaid amount compares as false, so it never counts as a completion.
            return isPaidState && onlineUnpaidAmount > 0;
        }

        /// <summary>
       /// 已结账/完成仍会让线上待支付单失效。
       /// 已付订单的抵用券补足差额此时还未真正完成，必须保留待支付记录。
       /// </summary>
        public static bool ShouldInvalidateOnlinePayment(
            bool isPaidState,
            bool isFinishState,
            decimal? onlineUnpaidAmount)
        {
            // Finish overrides paid state; an unfinished unpaid order keeps its online payment,
            // and a paid one is invalidated unless an online unpaid amount above zero remains.
            if (isFinishState)
            {
                return true;
            }
            if (!isPaidState)
            {
                return false;
            }

            return !IsPaidOrderOnlineCompletion(isPaidState, onlineUnpaidAmount);
        }

        /// <summary>
        /// 在线支付订单的抵用券补足差额没有真实挂账对象。
        /// 主订单本身已经是已付订单，因此确认抵用券时不能再把 PendingOrderUid 放进 PaymentOrderUids，
        /// 否则会错误创建抵用券挂账账期。
        /// </summary>
        public static ChineseFoodCouponConfirmRoute DecideCouponConfirmRoute(
            bool isPaidOrderOnlineCompletion,
            long currentOrderUid,
            IEnumerable<long> paidPrePayOrderUids)
        {
            // Example: flag set, uid 7 and list [3, 7] gives PrePayOrdersOnly; list [3], uid 0 or
            // a null list gives IncludeCurrentPendingOrder.
            if (!isPaidOrderOnlineCompletion || currentOrderUid <= 0 || paidPrePayOrderUids == null)
            {
                return ChineseFoodCouponConfirmRoute.IncludeCurrentPendingOrder;
            }

            foreach (var uid in paidPrePayOrderUids)
            {
                if (uid == currentOrderUid)
                {
                    return ChineseFoodCouponConfirmRoute.PrePayOrdersOnly;
                }
            }

            return ChineseFoodCouponConfirmRoute.IncludeCurrentPendingOrder;
        }
    }
}
