/*
 * Stores and reads order delivery downgrade history rows in the orderDeliveryDowngradeHistory
 * table of the local SQLite database. Each method opens its own connection through
 * DBConnectionFactory, runs one parameterized statement and disposes the connection, so the
 * methods share no state. Writes report success as true when at least one row was affected.
 * Failures are logged and turned into false or null, except that Delete, Update and
 * DeleteExpiredAndInvalidData catch only SQLiteException and let other exceptions reach the
 * caller. Add, Replce and Delete identify rows by uid, while Update and Get look rows up by
 * orderNo.
 */
using System;
using System.Data.SQLite;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.Infrastructure.Data.SqlBuilder.Insert;
using PeltaLin.Infrastructure.Data.SqlBuilder;
using PeltaLin.Infrastructure.Data.SqlBuilder.Renderers;
using PeltaLin.Infrastructure.Data.SqlBuilder.Select;

namespace PeltaLin.Domain.Repositories.Implementations
{
    /// <summary>
    /// 订单配送降级历史记录仓储实现类
    /// </summary>
    public class OrderDeliveryDowngradeHistoryRepository : IOrderDeliveryDowngradeHistoryRepository
    {
        /// <summary>
        /// 新增订单配送降级历史记录
        /// </summary>
        /// <param name="item">订单配送降级历史记录</param>
        public bool Add(OrderDeliveryDowngradeHistoryItem item)
        {
            // Stays false if an exception is caught, so the caller sees only a failed result; the
            // exception itself is only logged.
            bool isSucceed = false;
            // The SQL is built before the try block, so an exception from the statement builder is
            // not caught here and reaches the caller.
            string sql = SqlStatements.Insert("orderDeliveryDowngradeHistory").Columns("uid, orderNo, status, createTime")
                   .Values("@uid, @orderNo, @status, @createTime").ToSql();
            try
            {
                using (var conn = DBConnectionFactory.Create(Databases.Local))
                {
                    var parms = new[]
                    {
                        new SQLiteParameter("@uid", item.Uid),
                        new SQLiteParameter("@orderNo", item.OrderNo),
                        new SQLiteParameter("@status", item.Status),
                        new SQLiteParameter("@createTime", item.CreateTime)
                    };

                    // ExecuteNonQuery returns the affected row count; inserting one row gives 1,
                    // so the method returns true.
                    isSucceed = conn.ExecuteNonQuery(sql, parms) > 0;
                }
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync("新增订单配送降级历史记录失败", e);
            }

            return isSucceed;
        }

        /// <summary>
        /// 根据uid删除订单配送降级历史记录
        /// </summary>
        /// <param name="uid">订单配送降级历史记录唯一标识</param>
        public bool Delete(long uid)
        {
            bool isSucceed = false;
            try
            {
                const string sql = @"DELETE FROM orderDeliveryDowngradeHistory WHERE uid = @uid";
                using (var conn = DBConnectionFactory.Create(Databases.Local))
                {
                    // A uid that matches no row affects 0 rows and returns false, the same result
                    // as a caught database error.
                    isSucceed = conn.ExecuteNonQuery(sql, new SQLiteParameter("@uid", uid)) > 0;
                }
            }
            catch (SQLiteException e)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据uid删除订单配送降级历史记录错误", e);
            }
            return isSucceed;
        }

        /// <summary>
        /// 删除99%失败记录
        /// </summary>
        public bool DeleteExpiredAndInvalidData(int day = 15)
        {
            bool isSucceed = false;
            try
            {
                // Only rows whose status is not 0 are removed; a row with status 0 is kept at any
                // age.
                const string sql = @"DELETE FROM orderDeliveryDowngradeHistory WHERE status != 0 AND createTime < @expireTime";
                // The cutoff is counted back from the current time, not from midnight. With the
                // default day of 15, a row with non-zero status created 16 days ago is deleted,
                // and one created 14 days ago stays. A negative day moves the cutoff into the
                // future.
                DateTime expireDate = DateTime.Now.AddDays(-day);
                using (var conn = DBConnectionFactory.Create(Databases.Local))
                {
                    // Returns true only if at least one row was deleted, so a cleanup that finds
                    // nothing to delete also returns false.
                    isSucceed = conn.ExecuteNonQuery(sql, new SQLiteParameter("@expireTime", expireDate)) > 0;
                }
            }
            catch (SQLiteException e)
            {
                LoggerFactory.GetLogger().ErrorAsync("删除过期或无效的订单配送降级历史记录错误", e);
            }
            return isSucceed;
        }

        /// <summary>
        /// REPLCE订单配送降级历史记录
        /// </summary>
        public bool Replce(OrderDeliveryDowngradeHistoryItem item)
        {
            bool isSucceed = false;
            // Builds an insert-or-update statement with uid as the conflict column. As in Add, it
            // is built outside the try block.
            string sql = SqlStatements.InsertOrUpdate("orderDeliveryDowngradeHistory")
                .Columns("uid, orderNo, status, createTime")
                .Values("@uid, @orderNo, @status, @createTime")
                .Conflict("uid").ToSql();
            try
            {
                using (var conn = DBConnectionFactory.Create(Databases.Local))
                {
                    var parms = new[]
                    {
                        new SQLiteParameter("@uid", item.Uid),
                        new SQLiteParameter("@orderNo", item.OrderNo),
                        new SQLiteParameter("@status", item.Status),
                        new SQLiteParameter("@createTime", item.CreateTime)
                    };

                    isSucceed = conn.ExecuteNonQuery(sql, parms) > 0;
                }
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync("REPLACE订单配送降级历史记录失败", e);
            }

            return isSucceed;
        }

        /// <summary>
        /// 更新订单配送降级历史记录状态
        /// </summary>
        public bool Update(OrderDeliveryDowngradeHistoryItem item)
        {
            bool isSucceed = false;
            // Matches on orderNo rather than uid, so every row with that order number gets the new
            // status. Only status changes; the item's uid and createTime are ignored.
            const string sql = @"UPDATE orderDeliveryDowngradeHistory SET status = @status WHERE orderNo = @orderNo";
            try
            {
                var parms = new[]
                {
                    new SQLiteParameter("@status", item.Status),
                    new SQLiteParameter("@orderNo", item.OrderNo),
                };

                using (var conn = DBConnectionFactory.Create(Databases.Local))
                {
                    isSucceed = conn.ExecuteNonQuery(sql, parms) > 0;
                }
            }
            catch (SQLiteException e)
            {
                LoggerFactory.GetLogger().ErrorAsync("更新订单配送降级历史记录失败", e);
            }
            return isSucceed;
        }

        /// <summary>
        /// 根据订单id，查询订单配送降级历史记录
        /// </summary>
        /// <param name="orderNo">订单id</param>
        public OrderDeliveryDowngradeHistoryItem Get(string orderNo)
        {
            OrderDeliveryDowngradeHistoryItem item = null;
           SelectStatement selectStatement = SqlStatements.Select("*")
                                                          .From("orderDeliveryDowngradeHistory")
                                                          .Where("orderNo=@orderNo");
            try
            {
                using (var conn = DBConnectionFactory.Create(Databases.Local))
                {
                    var dt = conn.GetDataTable(selectStatement, new SQLiteParameter("@orderNo", orderNo));
                    // If several rows share the order number, only the first returned row is used.
                    // No match, or any caught exception, leaves item null.
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        item = OrderDeliveryDowngradeHistoryItem.Create(dt.Rows[0]);
                    }
                }
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync("查询订单配送降级历史记录失败", e);
            }
            return item;
        }
    }
}
