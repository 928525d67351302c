/*
 * Updates and reads rows in the local promotionCouponCommission table, where the enable value
 * marks which coupon task is current. Each method logs exceptions with ErrorAsync instead of
 * throwing, so callers see false or 0 on failure.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Data.SQLite;

namespace PosTouch.DAL
{
    internal class PromotionCouponCommissionService
    {
        /// <summary>
        /// 根据Uid修改优惠券任务状态
        /// </summary>
        /// <returns>成功/失败</returns>
        internal static bool ModifyEnableForCouponCommissionUId(long uid, int enable)
        {
            // False unless the update changes at least one row, so an unknown uid also gives
            // false.
            bool recCount = false;
            string sql = "UPDATE promotionCouponCommission SET enable = @enable WHERE uid = @UId";

            try
            {
                SQLiteParameter[] parameters = new[]
                               {
                                   new SQLiteParameter("@enable", enable),
                                   new SQLiteParameter("@UId", uid)
                               };

                recCount = (DBHelper.ExecuteCommand(sql, parameters) > 0);
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync("修改优惠券任务状态出错：" + e.ToString());
            }

            return recCount;
        }

        /// <summary>
        /// 根据Uid修改优惠券模板
        /// </summary>
        /// <returns>成功/失败</returns>
        internal static bool ModifyCouponTemplateForUId(long uid, string template)
        {
            // False when no row has this uid or the update throws.
            bool recCount = false;
            string sql = "UPDATE promotionCouponCommission SET couponTemplate = @template WHERE uid = @UId";

            try
            {
                SQLiteParameter[] parameters = new[]
                               {
                                   new SQLiteParameter("@template", template),
                                   new SQLiteParameter("@UId", uid)
                               };

                recCount = (DBHelper.ExecuteCommand(sql, parameters) > 0);
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync("修改优惠券模板状态出错：" + e.ToString());
            }

            return recCount;
        }

        /// <summary>
        /// 获取当前优惠券任务的Uid
        /// </summary>
        internal static long GetCurrCouponCommissionId()
        {
            // Remains 0 when no task has enable = 1 or the query fails, so callers cannot tell
            // these two cases apart.
            long uid = 0;
            // Only tasks with enable exactly 1 count as current; if several match, LIMIT 1 returns
            // just one of them.
            string sql = "SELECT uid FROM promotionCouponCommission WHERE enable = 1 LIMIT 1";

            try
            {
                uid = DBHelper.GetScalarX(sql);
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取第一张商联优惠券出错：" + e.ToString());
            }

            return uid;
        }
    }
}
