/*
 * Declares the request to show the fast coupon consumption list. Its argument carries the
 * promotion and third-party coupons in use, the coupons to cancel, the owner window handle and two
 * checks for cancelling.
 */
using PeltaLin.Domain.Objects;
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Events
{
    /// <summary>
    /// 扫描条码核销优惠券
    /// </summary>
    public class RequestFastConsumeCouponListViewEvent: BaseEvent<RequestFastConsumeCouponListViewEventArgs>
    {
    }

    /// <summary>
    /// The coupon lists and the check delegates all start null until the publisher sets them.
    /// </summary>
    public class RequestFastConsumeCouponListViewEventArgs
    {
        /// <summary>
        /// 优惠券集合(PendingOrderPromotionCoupnCost)
        /// </summary>
        public IEnumerable<PendingOrderPromotionCouponCost> PromotionCoupons { get; set; }
        /// <summary>
        /// 第三方优惠券集合
        /// </summary>
        public IEnumerable<ThirdCouponInfo> ThirdCouponInfos { get; set; }
        /// <summary>
        /// 第三方优惠券集合
        /// </summary>
        public IEnumerable<ThirdCouponInfo> CancelThirdCouponInfos { get; set; }
        /// <summary>
        /// 优惠券集合(PendingOrderPromotionCoupnCost)
        /// </summary>
        public IEnumerable<PendingOrderPromotionCouponCost> CancelPromotionCoupons { get; set; }
        /// <summary>
        /// The owner is a raw window handle, as this argument type does not derive from
        /// BaseWindowOwner.
        /// </summary>
        public IntPtr Owner { get; set; }

        /// <summary>
        /// 取消（退回）优惠券前的检查：返回是否允许及不允许的原因
        /// </summary>
        public Func<PendingOrderPromotionCouponCost, Tuple<bool, string>> CheckPromotionCouponsOnCanceling { get; set; }

        /// <summary>
        /// 取消（退回）第三方券前的检查：返回是否允许及不允许的原因
        /// </summary>
        public Func<ThirdCouponInfo, Tuple<bool, string>> CheckThirdCouponInfosOnCanceling { get; set; }
    }
}
