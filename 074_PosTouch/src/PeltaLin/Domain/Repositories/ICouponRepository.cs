/*
 * Declares read access to promotion coupons, either one coupon by uid or the whole list.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public interface ICouponRepository
    {
        /// <summary>
        /// 获取优惠券详情
        /// </summary>
        /// <returns></returns>
        PromotionCoupon GetPromotionCouponByUid(long uid);

        List<PromotionCoupon> GetPromotionCouponList();
    }
}
