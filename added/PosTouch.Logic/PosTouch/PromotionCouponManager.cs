using PosTouch.DAL;

namespace PosTouch
{
    /// <summary>
    /// Promotion coupon rules of the till, in the style of PassProductManager and
    /// ShoppingCardRuleManager (held in no part; CustomerManagerEx reads IsExistsPromotionCoupon).
    /// </summary>
    internal static class PromotionCouponManager
    {
        private static bool? isExistsPromotionCoupon;

        /// <summary>
        /// Whether the till holds a promotion coupon: asked once, then cached; assigning any value
        /// resets the cache so the next read asks again.
        /// </summary>
        public static bool IsExistsPromotionCoupon
        {
            get
            {
                if (!isExistsPromotionCoupon.HasValue)
                {
                    isExistsPromotionCoupon = PromotionCouponService.IsExistPromotionCoupon();
                }
                return isExistsPromotionCoupon.Value;
            }
            set
            {
                isExistsPromotionCoupon = null;
            }
        }
    }
}
