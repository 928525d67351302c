/*
 * Stores, removes, reads and counts pre-generated coupon codes in the local promotionCouponCode
 * table, reading them together with their owning promotionCouponCommission row. Every method
 * catches exceptions and logs them with ErrorAsync instead of rethrowing. A failure therefore
 * looks the same as an empty result: false, an empty object or 0.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Data.SQLite;

namespace PosTouch.DAL
{
    internal class PromotionCouponCodeService
    {
        /// <summary>
        /// 新增商联优惠券
        /// </summary>
        /// <param name="promotionCouponCode">优惠券码对象</param>
        /// <returns>成功/失败</returns>
        internal static bool AddPromotionCouponCode(PromotionCouponCode promotionCouponCode)
        {
            // Stays false if the insert affects no rows or throws.
            bool recCount = false;
            string sql = "INSERT INTO promotionCouponCode (id, commissionUId, code) VALUES (@id, @commissionUId, @code)";

            try
            {
                SQLiteParameter[] parameters = {
                                               new SQLiteParameter("@id", promotionCouponCode.Id),
                                               new SQLiteParameter("@commissionUId", promotionCouponCode.CommissionUId),
                                               new SQLiteParameter("@code", promotionCouponCode.Code)
                                               };

                // True only when at least one row was written.
                recCount = (DBHelper.ExecuteCommand(sql, parameters) > 0);
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync("新增预生成商联优惠券出错：" + e.ToString());
            }

            return recCount;
        }

        /// <summary>
        /// 删除已打印的商联优惠券
        /// </summary>
        /// <param name="code">优惠券码</param>
        /// <returns>成功/失败</returns>
        internal static bool DeletePromotionCouponCode(string code)
        {
            bool recCount = false;
            string sql = "DELETE FROM promotionCouponCode WHERE code = @Code";

            try
            {
                // Every row with this code is removed; the result is true if at least one row
                // went.
                recCount = (DBHelper.ExecuteCommand(sql, new SQLiteParameter("@Code", code)) > 0);
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync("删除已打印的商联优惠券出错：" + e.ToString());
            }

            return recCount;
        }

        /// <summary>
        /// 获取第一条商联优惠券
        /// </summary>
        /// <returns>优惠券对象</returns>
        internal static PromotionCouponCode GetFirstPromotionCouponCode()
        {
            // Returned unchanged when no code exists or the read fails, so callers get an object
            // with default fields rather than null.
            PromotionCouponCode promotionCouponCode = new PromotionCouponCode();
            // The join keeps only codes whose commission row exists. With no ORDER BY, SQLite
            // decides which of the matching codes comes first.
            string sql = "SELECT code.*, com.couponTemplate FROM promotionCouponCode code INNER JOIN PromotionCouponCommission com WHERE code.commissionUId = com.uid LIMIT 1";

            try
            {
                using (var reader = DBHelper.GetReader(sql))
                {
                    if (reader.Read())
                    {
                        promotionCouponCode = dbReader(reader);
                        // The template comes from the joined commission row, because dbReader maps
                        // only the code table's columns.
                        promotionCouponCode.CouponTemplate = Convert.ToString(reader["couponTemplate"]);
                    }
                }
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取第一张商联优惠券出错：" + e.ToString());
            }

            return promotionCouponCode;
        }

        /// <summary>
        /// 获取当前商联任务优惠券的数量
        /// </summary>
        /// <returns>数量</returns>
        internal static int GetCountForCurrCoupon()
        {
            int count = 0;
            // Counts only codes that have a matching commission row, matching the rows
            // GetFirstPromotionCouponCode can return.
            string sql = "SELECT COUNT(1) FROM promotionCouponCode code INNER JOIN PromotionCouponCommission com WHERE code.commissionUId = com.uid";

            try
            {
                // If the query throws, the count stays 0.
                count = Convert.ToInt32(DBHelper.GetScalarX(sql));
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取当前商联任务优惠券码的数量时出错：" + e.ToString());
            }

            return count;
        }

        /// <summary>
        /// 数据访问层，根据DbDataReader获取PromotionCouponCode
        /// </summary>
        /// <param name="reader">DbDataReader</param>
        /// <returns>PromotionCouponCode</returns>
        private static PromotionCouponCode dbReader(DBThreadDataReader reader)
        {
            // NULL columns keep the defaults of the new object.
            PromotionCouponCode promotionCouponCode = new PromotionCouponCode();

            if (DBNull.Value != reader["id"])
            {
                promotionCouponCode.Id = Convert.ToInt64(reader["id"]);
            }
            if (DBNull.Value != reader["code"])
            {
                promotionCouponCode.Code = Convert.ToString(reader["code"]);
            }
            if (DBNull.Value != reader["commissionUId"])
            {
                promotionCouponCode.CommissionUId = Convert.ToInt64(reader["commissionUId"]);
            }

            return promotionCouponCode;
        }
    }
}
