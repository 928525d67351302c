using PeltaLin.Domain.Objects;
using System.Collections.Generic;
using PeltaLin.Domain.Objects.Promotions.Coupon;

namespace PeltaLin.Domain.Repositories
{
    /// <summary>
    /// Sold coupons stored on this device. They are deleted by coupon code, not by row id.
    /// </summary>
    public interface ICouponSaleRepository
    {
        /// <summary>
        /// 添加销售券数据
        /// </summary>
        /// <param name="couponSaleList"></param>
        /// <returns></returns>
        bool AddCouponSale(List<CouponSale> couponSaleList);

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="couponCodes"></param>
        /// <returns></returns>
        bool DeleteCouponSale(List<string> couponCodes);

        /// <summary>
        /// 获取销售券数据
        /// </summary>
        /// <returns></returns>
        List<CouponSale> GetCouponSale();
    }
}
