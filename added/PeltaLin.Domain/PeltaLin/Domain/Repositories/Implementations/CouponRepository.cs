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
    /// The synced promotion coupons (table promotionCoupon, read as 033 PromotionCouponService reads
    /// it), their custom-code categories and the custom-code quick-button rule. Written from its
    /// callers: a charge rule's gift text names a gifted coupon, the payment's coupon pickers list the
    /// custom-code coupons by category, the payment and refund screens set the coupons' payment codes
    /// apart. The other interface members are called by no built file.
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

        /// <summary>
        /// Every coupon as stored, switched off or not (a charge rule's gift names a coupon by uid).
        /// </summary>
        public List<PromotionCoupon> GetAllPromotionCouponsWithoutFilter()
        {
            return QueryCoupons("SELECT * FROM promotionCoupon");
        }

        public List<PromotionCoupon> GetCustomPromotionCoupons(string keyword) => throw new NotSupportedException();

        /// <summary>
        /// The custom-code categories (通用券分类, table promotionCouponCustomCodeCategory) in their order.
        /// </summary>
        public List<PromotionCouponCustomCodeCategory> GetPromotionCouponCustomCodeCategories()
        {
            try
            {
                using (var conn = DBConnectionFactory.Create(Databases.PosDb))
                {
                    return conn.GetDataTable("SELECT * FROM promotionCouponCustomCodeCategory ORDER BY orderIndex, uid").ToObjects(row => new PromotionCouponCustomCodeCategory
                    {
                        Uid = row.GetValue<long>("uid"),
                        Name = row.GetValue<string>("name"),
                        OrderIndex = row.GetValue<int>("orderIndex"),
                        CreateDateTime = row.GetValue<DateTime>("createDateTime"),
                        SysUpdateTime = row.GetValue<DateTime>("sysUpdateTime")
                    });
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取通用券分类失败：" + ex.ToString());
            }
            return new List<PromotionCouponCustomCodeCategory>();
        }

        /// <summary>
        /// The enabled custom-code coupons of the category (no category stored counts as 0).
        /// </summary>
        public List<PromotionCoupon> GetCouponsByCustomCodeCategoryUid(long categoryUid)
        {
            return QueryCoupons(CustomCodeCouponsSql + " AND IFNULL(customCodeCategoryUid, 0) = @categoryUid", new SQLiteParameter("@categoryUid", categoryUid));
        }

        public List<PromotionCoupon> GetCouponsWithCustomCodeCategoryUid() => throw new NotSupportedException();

        /// <summary>
        /// The enabled coupons that carry a custom code (enableCustomCode only records that the store
        /// set its own code, see PromotionCoupon.BuildPendingOrderCouponCost, so the code decides).
        /// </summary>
        public List<PromotionCoupon> GetCouponsWithCustomCode()
        {
            return QueryCoupons(CustomCodeCouponsSql);
        }

        /// <summary>
        /// The payment codes the coupons' income is taken under (couponIncomeCustomPaymethod, a
        /// number as ObbeVanMaiDanPayment reads it), each once; a blank or non-numeric one is left out.
        /// </summary>
        public IEnumerable<int> GetPayCodesForPayCoupons()
        {
            var result = new List<int>();
            foreach (var coupon in QueryCoupons("SELECT * FROM promotionCoupon WHERE IFNULL(couponIncomeCustomPaymethod, '') <> ''"))
            {
                int code;
                if (int.TryParse(coupon.CouponIncomeCustomPaymethod.Trim(), out code) && !result.Contains(code))
                {
                    result.Add(code);
                }
            }
            return result;
        }

        public List<PromotionCoupon> GetPromotionCouponsWithPaymethod() => throw new NotSupportedException();

        /// <summary>
        /// The enabled coupons whose custom code is one of the codes.
        /// </summary>
        public List<PromotionCoupon> GetCustomCodeCouponsWithCustomCodes(params string[] customCodes)
        {
            var parameters = new List<SQLiteParameter>();
            string inList = PosDbRows.InList((customCodes ?? new string[0]).Where(o => !string.IsNullOrEmpty(o)).Distinct(), parameters, "@code");
            if (parameters.Count == 0)
            {
                return new List<PromotionCoupon>();
            }
            return QueryCoupons(CustomCodeCouponsSql + " AND customCode IN (" + inList + ")", parameters.ToArray());
        }

        /// <summary>
        /// The store's rule for the custom-code quick buttons (通用券码快捷按钮, table
        /// posShowCustomCodeRule), or null when none was synced.
        /// </summary>
        public PosShowCustomCodeRule GetPosShowCustomCodeRule()
        {
            try
            {
                using (var conn = DBConnectionFactory.Create(Databases.PosDb))
                {
                    return conn.GetDataTable("SELECT * FROM posShowCustomCodeRule LIMIT 1").ToObjects(PosShowCustomCodeRule.Create).FirstOrDefault();
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取通用券码快捷按钮设置失败：" + ex.ToString());
            }
            return null;
        }

        /// <summary>
        /// The enabled coupons (enable unset or 1, as 033 PromotionCouponService lists them) with a custom code.
        /// </summary>
        private const string CustomCodeCouponsSql = "SELECT * FROM promotionCoupon WHERE (enable IS NULL OR enable = 1) AND IFNULL(customCode, '') <> ''";

        private static List<PromotionCoupon> QueryCoupons(string sql, params SQLiteParameter[] parameters)
        {
            try
            {
                using (var conn = DBConnectionFactory.Create(Databases.PosDb))
                {
                    return conn.GetDataTable(sql, parameters).ToObjects(PromotionCoupon.Create);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取优惠券失败：" + ex.ToString());
            }
            return new List<PromotionCoupon>();
        }
    }
}
