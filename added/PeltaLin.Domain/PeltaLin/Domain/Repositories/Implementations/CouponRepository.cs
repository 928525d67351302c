using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data.Sqlite;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Repositories.Implementations
{
    /// <summary>
    /// The synced promotion coupons (table promotionCoupon, read by uid as 033 PromotionCouponService
    /// reads it). Written from its caller: a charge rule's gift text names a gifted coupon. The other
    /// interface members are called by no built file.
    /// </summary>
    public class CouponRepository : ICouponRepository
    {
        /// <summary>
        /// The coupon as stored (no enable filter), or null.
        /// </summary>
        public PromotionCoupon GetPromotionCouponByUid(long uid)
        {
            try
            {
                using (var conn = DBConnectionFactory.Create(Databases.PosDb))
                {
                    return conn.GetDataTable("SELECT * FROM promotionCoupon WHERE Uid = @Uid", new SQLiteParameter("@Uid", uid))
                        .ToObjects(PromotionCoupon.Create).FirstOrDefault();
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据uid获取优惠券失败：" + ex.ToString());
            }
            return null;
        }

        public List<PromotionCoupon> GetPromotionCouponList() => throw new NotSupportedException();

        public List<PromotionCoupon> GetAllPromotionCouponsWithoutFilter() => throw new NotSupportedException();

        public List<PromotionCoupon> GetCustomPromotionCoupons(string keyword) => throw new NotSupportedException();

        public List<PromotionCouponCustomCodeCategory> GetPromotionCouponCustomCodeCategories() => throw new NotSupportedException();

        public List<PromotionCoupon> GetCouponsByCustomCodeCategoryUid(long categoryUid) => throw new NotSupportedException();

        public List<PromotionCoupon> GetCouponsWithCustomCodeCategoryUid() => throw new NotSupportedException();

        public List<PromotionCoupon> GetCouponsWithCustomCode() => throw new NotSupportedException();

        public IEnumerable<int> GetPayCodesForPayCoupons() => throw new NotSupportedException();

        public List<PromotionCoupon> GetPromotionCouponsWithPaymethod() => throw new NotSupportedException();

        public List<PromotionCoupon> GetCustomCodeCouponsWithCustomCodes(params string[] customCodes) => throw new NotSupportedException();

        public PosShowCustomCodeRule GetPosShowCustomCodeRule() => throw new NotSupportedException();
    }
}
