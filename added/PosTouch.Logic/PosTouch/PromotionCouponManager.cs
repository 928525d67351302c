using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin;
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

        /// <summary>The till's promotion coupon (rule) of the uid, or null.</summary>
        public static PromotionCoupon GetPromotionCouponByUid(long uid)
        {
            return ObjectsContainer.GetObject<PeltaLin.Domain.Repositories.ICouponRepository>(false).GetPromotionCouponByUid(uid);
        }

        /// <summary>
        /// Checks a scanned coupon code with the coupon service: the coupon when it can be used, else
        /// null with the service's reason in msg.
        /// </summary>
        public static PromotionCoupon ValidateCoupon(Owner account, string code, out string msg)
        {
            System.Collections.Generic.IEnumerable<PromotionCouponBatchValidateResult> results = null;
            msg = null;
            var services = ObjectsContainer.GetObject<ICouponServices>(false);
            if (services == null || !services.BatchValidate(new[] { code }, out results, out msg))
            {
                msg = msg ?? "优惠券验证失败".Localize();
                return null;
            }
            var result = results?.FirstOrDefault(o => o.code == code) ?? results?.FirstOrDefault();
            if (result == null || result.canUse != 1)
            {
                msg = result?.validateErrorMsg ?? "优惠券不可用".Localize();
                return null;
            }
            return result.sdkPromotionCoupon;
        }
    }
}
