/*
 * Keeps a SQLite record of failed coupon redemptions in the couponUsageFailedHistory table of the
 * default database. Add writes a batch in one unit of work. GetAll reads back the rows still below
 * six retries. Update rewrites a row's retry count and message by coupon code, and the Delete
 * methods remove rows by a list of codes, by id, by a single code, or by unfinished ticket. Each
 * method opens its own connection, logs the exceptions it catches, and reports the outcome as a
 * bool or an empty list instead of rethrowing.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data.Sqlite;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;

namespace PeltaLin.Domain.Repositories
{
    public class CouponUsageFailedHistoryRepository : ICouponUsageFailedHistoryRepository
    {
        /// <summary>
        /// 新增优惠券核销失败记录
        /// </summary>
        /// <param name="couponUsageFailedHistorys"> 相应的核销失败记录</param>
        /// <returns>true成功，false失败</returns>
        public bool Add(IEnumerable<CouponUsageFailedHistory> couponUsageFailedHistorys)
        {
            // Null or empty input counts as success and touches no database. Count() enumerates a
            // lazy sequence once here and again in the loop below.
            if (couponUsageFailedHistorys == null || couponUsageFailedHistorys.Count() == 0)
            {
                return true;
            }

            var result = false;

            string sql = @"INSERT INTO couponUsageFailedHistory (ticketUid, customerUid, couponCode, clientGenerateCommonCode, promotionCoupon, datetime, retryTimes, message) 
                            VALUES (@ticketUid, @customerUid, @couponCode, @clientGenerateCommonCode, @promotionCoupon, @datetime, @retryTimes, @message)";
            try
            {
                // One unit of work spans the whole batch. If any row throws, control jumps to the
                // catch before SaveChanges, so the method returns false.
                using (var uow = DBConnectionFactory.CreateUintOfWork(Databases.Default))
                {
                    foreach (var couponUsageFailedHistory in couponUsageFailedHistorys)
                    {
                        // A new parameter array is built for each row, while the same SQL text is
                        // reused for every insert.
                        var parameters = new SQLiteParameter[] {
                        new SQLiteParameter("@ticketUid",couponUsageFailedHistory.TicketUid),
                        new SQLiteParameter("@customerUid", couponUsageFailedHistory.CustomerUid),
                        new SQLiteParameter("@couponCode", couponUsageFailedHistory.CouponCode),
                        new SQLiteParameter("@clientGenerateCommonCode",  couponUsageFailedHistory.ClientGenerateCommonCode),
                        new SQLiteParameter("@promotionCoupon",couponUsageFailedHistory.PromotionCoupon),
                        new SQLiteParameter("@datetime", couponUsageFailedHistory.DateTime),
                        new SQLiteParameter("@retryTimes", couponUsageFailedHistory.RetryTimes),
                        new SQLiteParameter("@message", couponUsageFailedHistory.Message),
                     };

                        uow.ExecuteCommand(sql, parameters);
                    }
                    uow.SaveChanges();
                    // This is set only after SaveChanges returns, so true means the whole batch
                    // went through the commit step.
                    result = true;
                }
            }
            catch (Exception ex)
            {
                // Every exception type is caught here, whereas the delete and update methods catch
                // only SQLiteException and let other exceptions reach the caller.
                LoggerFactory.GetLogger().ErrorAsync("新增优惠券核销失败记录失败时出错", ex);
            }

            return result;
        }

        /// <summary>
        /// 删除优惠券核销失败记录
        /// </summary>
        /// <param name="couponCodes">优惠券券码列表</param>
        /// <returns>true成功，false失败</returns>
        public bool Delete(IEnumerable<string> couponCodes)
        {
            var result = false;
            try
            {
                // Each code gets its own numbered parameter. For example, codes ["A","B"] become
                // @couponCode0 and @couponCode1, and the next line joins the names into "IN
                // (@couponCode0,@couponCode1)", so code values never enter the SQL text.
                var parameters = couponCodes.Select((code, index) => new SQLiteParameter("@couponCode" + index, code)).ToArray();
                string sql = "DELETE FROM couponUsageFailedHistory WHERE couponCode IN (" + string.Join(",", parameters.Select(p => p.ParameterName)) + ")";
                using (var conn = DBConnectionFactory.Create(Databases.Default))
                {
                    // True only when at least one row was removed. No matching rows gives false,
                    // the same as a logged SQLite error.
                    result = conn.ExecuteNonQuery(sql, parameters) > 0;
                }
            }
            catch (SQLiteException x)
            {
                LoggerFactory.GetLogger().ErrorAsync("删除优惠券核销失败记录错误", x);
            }

            return result;
        }


        /// <summary>
        /// 根据id删除优惠券核销失败记录
        /// </summary>
        /// <param name="id">优惠券核销失败记录id</param>
        /// <returns>true成功，false失败</returns>
        public bool DeleteById(long id)
        {
            var result = false;
            try
            {
                string sql = "DELETE FROM couponUsageFailedHistory WHERE id = @id";
                using (var conn = DBConnectionFactory.Create(Databases.Default))
                {
                    // Removes the single row with this primary id. An unknown id returns false.
                    result = conn.ExecuteNonQuery(sql, new SQLiteParameter("@id", id)) > 0;
                }
            }
            catch (SQLiteException x)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据id删除优惠券核销失败记录错误", x);
            }

            return result;
        }

        public bool Delete(string couponCode)
        {
            var result = false;
            try
            {
                string sql = "DELETE FROM couponUsageFailedHistory WHERE couponCode = @couponCode";
                using (var conn = DBConnectionFactory.Create(Databases.Default))
                {
                    // Deletes every row that has this coupon code, not just one.
                    result = conn.ExecuteNonQuery(sql, new SQLiteParameter("@couponCode", couponCode)) > 0;
                }
            }
            catch (SQLiteException x)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据couponCode删除优惠券核销失败记录错误", x);
            }

            return result;
        }

        public bool DeleteNoNeedSentHistory()
        {
            var result = false;
            try
            {
                // Removes failure rows whose ticketUid points at a ticket with isComplete = 0.
                // False means either nothing matched or an error was logged.
                string sql = "DELETE FROM couponUsageFailedHistory WHERE ticketUid IN (SELECT uid FROM ticket WHERE isComplete = 0)";
                using (var conn = DBConnectionFactory.Create(Databases.Default))
                {
                    result = conn.ExecuteNonQuery(sql) > 0;
                }
            }
            catch (SQLiteException x)
            {
                LoggerFactory.GetLogger().ErrorAsync("删除无需上传的优惠券核销失败记录错误", x);
            }

            return result;
        }

        public bool Update(CouponUsageFailedHistory couponUsageFailedHistory)
        {
            bool result = false;
            // Rows are matched by coupon code, so all rows sharing a code get the same retryTimes
            // and message. Other columns keep their stored values.
            string sql = @"UPDATE couponUsageFailedHistory SET retryTimes = @retryTimes, message = @message WHERE couponCode = @couponCode";
            try
            {
                var parameters = new SQLiteParameter[] {
                        new SQLiteParameter("@retryTimes", couponUsageFailedHistory.RetryTimes),
                        new SQLiteParameter("@message", couponUsageFailedHistory.Message),
                        new SQLiteParameter("@couponCode", couponUsageFailedHistory.CouponCode)
                     };
                using (var conn = DBConnectionFactory.Create(Databases.Default))
                {
                    result = conn.ExecuteNonQuery(sql, parameters) > 0;
                }
            }
            catch (SQLiteException x)
            {
                LoggerFactory.GetLogger().ErrorAsync("更新优惠券核销失败记录失败", x);
            }

            return result;
        }

        /// <summary>
        /// 获取所有优惠券核销失败记录
        /// </summary>
        /// <returns>所有优惠券核销失败记录列表</returns>
        public IEnumerable<CouponUsageFailedHistory> GetAll()
        {
            var result = new List<CouponUsageFailedHistory>();
            // Only rows with retryTimes below 6 are returned. A row updated to retryTimes 6 drops
            // out of later reads but stays in the table.
            string sql = @"SELECT * FROM couponUsageFailedHistory WHERE retryTimes < 6";
            try
            {
                DataTable dt;
                using (var conn = DBConnectionFactory.Create(Databases.Default))
                {
                    // The connection is disposed before the DataTable is mapped to objects. On any
                    // error the initial empty list is returned.
                    dt = conn.GetDataTable(sql);
                }
                result = dt.ToObjects<CouponUsageFailedHistory>().ToList();
            }
            catch (Exception x)
            {
                LoggerFactory.GetLogger().ErrorAsync("查询优惠券核销失败记录失败", x);
            }

            return result;
        }
    }
}
