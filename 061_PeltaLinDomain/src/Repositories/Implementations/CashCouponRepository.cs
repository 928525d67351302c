/*
 * Reads cash coupon rules from the cashCouponRule table in the local SQLite database. Each public
 * method opens its own connection, loads a DataTable, disposes the connection and only then maps
 * rows to CashCouponRule objects through the infrastructure extensions. Errors are logged
 * asynchronously and rethrown to the caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Extensions;
using SQLite = System.Data.SQLite;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public class CashCouponRepository : ICashCouponRepository
    {
        /// <summary>
        /// 根据UID获取现金券策略
        /// </summary>
        /// <param name="Uid"></param>
        /// <returns></returns>
        public CashCouponRule GetCashCouponRuleByUid(Int64 Uid)
        {
            string sql = "SELECT * FROM cashCouponRule WHERE Uid = @Uid";
            try
            {
                DataTable dt;

                // The connection lives only while the query runs; the DataTable is filled before
                // disposal and mapped to an object afterwards.
                using (var db = DBConnectionFactory.Create(Databases.PeltaLinLocalDB))
                {
                    dt = db.GetDataTable(sql, new SQLite.SQLiteParameter("@Uid", Uid));
                }
                return dt.FirstOrDefault<CashCouponRule>(true);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
        }

        //将传入的Obj(DataTime)的时分秒转换为TimeSpan返回
        private object TimeConvertTimeSpan(object obj)
        {
            // obj must not be null, because ToString is called on it. An empty string form returns
            // null, and any other value must be a DateTime or the cast throws.
            if (!string.IsNullOrEmpty(obj.ToString()))
            {
                DateTime dt = (DateTime)obj;
                // Only the time of day is kept, with zero days. For example, a DateTime at
                // 14:30:05.250 becomes a TimeSpan of 14:30:05.250 and its date part is dropped.
                return new TimeSpan(0, dt.Hour, dt.Minute, dt.Second, dt.Millisecond);
            }

            return null;
        }
        /// <summary>
        /// 获取现金券策略列表，取所有数据
        /// </summary>
        /// <returns></returns>
        public List<CashCouponRule> GetCashCouponRuleList()
        {
            string sql = "SELECT * FROM cashCouponRule";
            try
            {
                DataTable dt;

                using (var db = DBConnectionFactory.Create(Databases.PeltaLinLocalDB))
                {
                    // The query has no filter, so disabled rules are returned too; use
                    // IsExistCashCouponRule to test for enabled ones.
                    dt = db.GetDataTable(sql);
                }
                return dt.ToObjects<CashCouponRule>(true).ToList();
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
        }
        /// <summary>
        /// 判断有效的现金券策略是否存在
        /// </summary>
        /// <returns></returns>
        public bool IsExistCashCouponRule()
        {
            // A NULL enable column counts as enabled, the same as 1. The query selects a constant,
            // so only the number of rows returned matters.
            string sql = "SELECT 1 FROM cashCouponRule WHERE enable IS NULL or enable == 1";
            try
            {
                DataTable dt;

                using (var db = DBConnectionFactory.Create(Databases.PeltaLinLocalDB))
                {
                    dt = db.GetDataTable(sql);
                }
                return dt.Rows.Count > 0;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
        }
    }
}
