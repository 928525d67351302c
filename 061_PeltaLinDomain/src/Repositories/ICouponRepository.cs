/*
 * Read-only access to promotion coupons: by uid, as filtered and unfiltered lists, by keyword, by
 * custom code category or custom code, and with pay method links. It also reads the custom code
 * categories and the POS display rule for custom codes.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    public interface ICouponRepository
    {
        PromotionCoupon GetPromotionCouponByUid(long uid);
        /// <summary>
        /// This is the filtered counterpart of GetAllPromotionCouponsWithoutFilter below; which
        /// coupons are left out is decided by the implementation.
        /// </summary>
        List<PromotionCoupon> GetPromotionCouponList();
        List<PromotionCoupon> GetAllPromotionCouponsWithoutFilter();
        List<PromotionCoupon> GetCustomPromotionCoupons(string keyword);
        List<PromotionCouponCustomCodeCategory> GetPromotionCouponCustomCodeCategories();
        /// <summary>
        /// 根据分类编码查询优惠券
        /// </summary>
        /// <param name="categoryUid">分类 uid</param>
        /// <returns></returns>
        List<PromotionCoupon> GetCouponsByCustomCodeCategoryUid(long categoryUid);
        /// <summary>
        /// 查询所有带有优惠券分类的优惠券
        /// </summary>
        /// <returns></returns>
        List<PromotionCoupon> GetCouponsWithCustomCodeCategoryUid();
        /// <summary>
        /// 查询所有带有优惠码的优惠券
        /// </summary>
        /// <returns></returns>
        List<PromotionCoupon> GetCouponsWithCustomCode();
        /// <summary>
        /// 获取仅用于支付的优惠券对应的支付方式Code
        /// </summary>
        /// <returns></returns>
        IEnumerable<int> GetPayCodesForPayCoupons();

        List<PromotionCoupon> GetPromotionCouponsWithPaymethod();

        /// <summary>
        /// Through params, callers can pass any number of codes, including none, as separate
        /// arguments or as one array.
        /// </summary>
        List<PromotionCoupon> GetCustomCodeCouponsWithCustomCodes(params string[] customCodes);

        PosShowCustomCodeRule GetPosShowCustomCodeRule();
    }
}
