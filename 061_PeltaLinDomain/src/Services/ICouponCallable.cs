/*
 * Declares coupon handling at checkout on top of the scan-code and payment callbacks. It keeps the
 * last queried coupon item, reports pay action and usable coupons, resets coupon state, and sets
 * the used coupons, returning couponsAmount and msg.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
    public interface ICouponCallable : IScanCodeCallable, IPaymentCallable
    {
        CommonCouponItem GetLastQueryCouponItem();

        bool HasPayAction { get; }

        bool HasCanUseCoupon();

        /// <summary>
        /// 重置优惠券状态
        /// </summary>
        void ResetCoupon();

        /// <summary>
        /// 优惠券设置
        /// </summary>
        /// <param name="couponsAmount">数量</param>
        bool SetUsedCoupons(IEnumerable<CommonCoupon> coupons, out decimal couponsAmount, out string msg);

    }
}
