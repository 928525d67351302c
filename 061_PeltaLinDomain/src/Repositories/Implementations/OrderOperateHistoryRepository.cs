/*
 * Writes and reads the operation history of orders in the order database's OrderOperateHistory
 * table. Insert and update bind the same ten model values as parameters and report success when at
 * least one row is affected. Both catch and log only SQLiteException, so other exceptions reach
 * the caller. The query by order number logs and rethrows any failure instead of returning an
 * empty list.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public class OrderOperateHistoryRepository : IOrderOperateHistoryRepository
    {
        /// <summary>
        /// Adds one history row keyed by model.uid. Returns false when SQLite rejects the insert,
        /// for example on a constraint violation.
        /// </summary>
        public bool AddOrderOperateHistory(OrderOperateHistory model)
        {
            var result = false;

            var sql = "INSERT INTO OrderOperateHistory (uid, userId, createDateTime, orderSource, orderContent,cashierUId,operateType,operateContent,extData,client) VALUES (@uid, @userId, @createDateTime, @orderSource, @orderContent,@cashierUId,@operateType,@operateContent,@extData,@client)";

            try
            {
                // Parameter names must match the placeholders in sql; the model's cashierUid is
                // bound as @cashierUId.
                var parameters = new[]
                    {
                        new SQLiteParameter("@uid", model.uid),
                        new SQLiteParameter("@userId", model.userId),
                        new SQLiteParameter("@createDateTime", model.createDateTime),
                        new SQLiteParameter("@orderSource", model.orderSource),
                        new SQLiteParameter("@orderContent", model.orderContent),
                        new SQLiteParameter("@cashierUId", model.cashierUid),
                        new SQLiteParameter("@operateType", model.operateType),
                        new SQLiteParameter("@operateContent", model.operateContent),
                        new SQLiteParameter("@extData", model.extData),
                        new SQLiteParameter("@client", model.client),
                                };

                using (var conn = DBConnectionFactory.Create(Databases.OrderDb))
                {
                    result = conn.ExecuteNonQuery(sql, parameters) > 0;
                }
            }
            catch (System.Data.SQLite.SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("AddOrderOperateHistory失败：" + ex.ToString());
            }

            return result;
        }

        /// <summary>
        /// Overwrites every column except uid in the row whose uid equals model.uid. Returns false
        /// when no such row exists, since nothing is affected.
        /// </summary>
        public bool UpdateOrderOperateHistory(OrderOperateHistory model)
        {
            var result = false;

            var sql = "UPDATE OrderOperateHistory SET  userId = @userId, createDateTime = @createDateTime, orderSource = @orderSource, orderContent = @orderContent, cashierUId = @cashierUId, operateType = @operateType, operateContent = @operateContent, extData = @extData, client = @client WHERE uid = @uid";

            try
            {
                // Uses the same parameter set as the insert, so @uid here serves only the WHERE
                // clause.
                var parameters = new[]
                    {
                        new SQLiteParameter("@uid", model.uid),
                        new SQLiteParameter("@userId", model.userId),
                        new SQLiteParameter("@createDateTime", model.createDateTime),
                        new SQLiteParameter("@orderSource", model.orderSource),
                        new SQLiteParameter("@orderContent", model.orderContent),
                        new SQLiteParameter("@cashierUId", model.cashierUid),
                        new SQLiteParameter("@operateType", model.operateType),
                        new SQLiteParameter("@operateContent", model.operateContent),
                        new SQLiteParameter("@extData", model.extData),
                        new SQLiteParameter("@client", model.client),
                                };

                using (var conn = DBConnectionFactory.Create(Databases.OrderDb))
                {
                    result = conn.ExecuteNonQuery(sql, parameters) > 0;
                }
            }
            catch (System.Data.SQLite.SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("UpdateOrderOperateHistory失败：" + ex.ToString());
            }

            return result;
        }

        /// <summary>
        /// Returns every history row whose orderNo column matches, and an order with no history
        /// gives an empty list.
        /// </summary>
        public List<OrderOperateHistory> GetOrderOperateHistoryListByOrderNo(string orderNo)
        {
            var res = new List<OrderOperateHistory>();
            var sql = "select * from OrderOperateHistory where orderNo=@orderNo";
            try
            {
                DataTable dt;
                using (var conn = DBConnectionFactory.Create(Databases.OrderDb))
                {
                    dt = conn.GetDataTable(sql, new SQLiteParameter("@orderNo", orderNo));
                }
                res = dt.ToObjects<OrderOperateHistory>(true).ToList();
            }
            catch (System.Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                // Unlike the insert and update, any exception here is logged and rethrown, so
                // callers never receive an empty list for a failed query.
                throw ex;
            }
            return res;
        }
    }
}
