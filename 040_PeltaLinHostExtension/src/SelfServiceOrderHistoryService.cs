/*
 * Stores and reads order records in the selfServiceOrderHistory table of a host database; each
 * record holds a user id, order number, device name, timestamps, updater and a del flag. Most
 * methods take an open ISQLExecutor, so the caller controls the connection and transaction; a few
 * overloads open their own connection by user id or area and dispose it. Rows are removed either
 * by a hard delete on creation time or by a soft delete that sets del to 1. The existence checks
 * and order number lookups do not filter on del, and syncCluster relies on them to insert only
 * order numbers not yet stored.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using PeltaLin.Domain.Objects;
using System.Linq;
using PeltaLin.Persistence;

namespace PeltaLin.HostExtension
{

    public class SelfServiceOrderHistoryService : Common.BaseDataService
    {

        /// <summary>
        /// Returns true both when a row with this user id and order number already exists, deleted
        /// or not, and when the insert succeeds. The check and the insert are separate statements
        /// on the given connection.
        /// </summary>
        public bool AddIfNotExist(ISQLExecutor conn, SelfServiceOrderHistory his)
        {
            bool falg = HasSelfOrder(conn, (int)his.UserId, his.OrderNo);
            if (falg)
            {
                return true;
            }
            else
                return AddServiceOrderHistory(conn, his);
        }

        /// <summary>
        /// 新增自助台订单
        /// </summary>
        /// <param name="selfServiceOrderHistory"></param>
        /// <returns></returns>
        public bool AddServiceOrderHistory(ISQLExecutor dbConnection, SelfServiceOrderHistory selfServiceOrderHistory)
        {
            try
            {

                // These cases return false without touching the database; any exception during the
                // insert is logged and also returns false.
                if (selfServiceOrderHistory == null || string.IsNullOrEmpty(selfServiceOrderHistory.OrderNo) || dbConnection == null)
                {
                    return false;
                }
                var now = DateTime.Now;
                // Both timestamps are written onto the passed object with the same local time, so
                // the caller holds the stored values afterwards.
                selfServiceOrderHistory.CreateTime = now;
                selfServiceOrderHistory.UpdateTime = now;
                var insertOrderSql = @"INSERT INTO selfServiceOrderHistory (userId, orderNo, deviceName, createTime, updateTime, updateBy, del) VALUES
                                                    (@userId, @orderNo, @deviceName, @createTime, @updateTime, @updateBy, @del);";

                return dbConnection.ExecuteNonQuery(insertOrderSql, CreateParametersForSelfServiceOrderHistory(selfServiceOrderHistory)) > 0;
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().Error("插入selfServiceOrderHistory失败!", e);
                return false;
            }
        }

        /// <summary>
        /// 新增自助台订单
        /// </summary>
        /// <param name="selfServiceOrderHistory"></param>
        /// <returns></returns>
        public bool AddServiceOrderHistory(SelfServiceOrderHistory selfServiceOrderHistory)
        {
            // The connection is opened from the record's user id, cast to int, and disposed after
            // the insert.
            if (selfServiceOrderHistory == null)
                return false;
            using
                (var conn = CreateHostConn((int)selfServiceOrderHistory.UserId))
            {
                return AddServiceOrderHistory(conn,selfServiceOrderHistory);
            }
        }

        /// <summary>
        /// Hard-deletes every row created at or before dateTime, for all users since there is no
        /// userId condition. It returns true whatever the number of deleted rows.
        /// </summary>
        public bool DeleteServiceOrderHistoryByDays(ISQLExecutor conn, DateTime dateTime)
        {

            var sql = @"DELETE FROM selfServiceOrderHistory WHERE createTime <= @dt";

            conn.ExecuteNonQuery(sql, CreateHostDbParameter("@dt", dateTime));
            return true;
        }

        public bool RemoveServiceOrderHistoryByOrderNos(ISQLExecutor conn, int userId, string updateBy, IEnumerable<string> orderNos)
        {

            // Only rows still at del=0 are marked, so rows deleted earlier keep their earlier
            // updateBy and updateTime. Returns true regardless of how many rows changed.
            var sql = @"UPDATE selfServiceOrderHistory SET del=1,updateTime=@updateTime,updateBy=@updateBy WHERE userId=@userId and orderNo in (@orderNos) and del=0";

            conn.ExecuteNonQuery(sql, CreateHostDbParameter("@userId", userId), CreateHostDbParameter("@orderNos", orderNos), CreateHostDbParameter("@updateBy", updateBy), CreateHostDbParameter("@updateTime", DateTime.Now));
            return true;
        }

        public IEnumerable<string> GetSelfServiceOrderNos(ISQLExecutor conn, int userId, DateTime? syncDateTime)
        {
            string sql;

            // Without a sync time, the 950 most recent order numbers by creation time are
            // returned. With one, all numbers created strictly after it are returned, with no
            // limit. Neither query filters on del, and @syncDateTime is bound in both cases.
            if (syncDateTime == null || syncDateTime == DateTime.MinValue)
            {
                sql = @"select orderNo from selfServiceOrderHistory where userId=@userId order by createTime desc limit 950";
            }
            else
            {
                sql = @"select orderNo from selfServiceOrderHistory where userId=@userId and createTime > @syncDateTime";
            }

            var dt = conn.GetDataTable(sql, CreateHostDbParameter("@userId", userId), CreateHostDbParameter("@syncDateTime", syncDateTime));
            return dt.ToObjects(i => i.GetValue<string>("orderNo"));
        }

        /// <summary>
        /// 订单的参数
        /// </summary>
        /// <param name="selfServiceOrderHistory"></param>
        /// <param name="suff">属性名的后缀</param>
        /// <returns></returns>
        private DbParameter[] CreateParametersForSelfServiceOrderHistory(SelfServiceOrderHistory selfServiceOrderHistory, string suff = "")
        {
            // The names match the INSERT in AddServiceOrderHistory, with suff appended to each.
            // This method is also handed to BatchAdd as the parameter factory in syncCluster.
            return new[]{
                CreateHostDbParameter("@userId" + suff, selfServiceOrderHistory.UserId),
                CreateHostDbParameter("@orderNo" + suff, selfServiceOrderHistory.OrderNo),
                CreateHostDbParameter("@deviceName" + suff, selfServiceOrderHistory.DeviceName),
                CreateHostDbParameter("@createTime" + suff, selfServiceOrderHistory.CreateTime),
                CreateHostDbParameter("@updateTime" + suff, selfServiceOrderHistory.UpdateTime),
                CreateHostDbParameter("@updateBy" + suff, selfServiceOrderHistory.UpdateBy),
                CreateHostDbParameter("@del" + suff, selfServiceOrderHistory.Del)
            };
        }

        /// <summary>
        /// Groups matching order numbers by user id across the users of one area. A user with no
        /// match gets no key. ToObjects serves only to visit each row; the user ids it returns are
        /// dropped.
        /// </summary>
        public Dictionary<int, List<string>> GetOrderNos(int areaId, List<int> userIds, List<string> orderNos)
        {
            using (var conn = CreateHostConnByArea(areaId))
            {
                  Dictionary<int, List<string>> result = new Dictionary<int, List<string>>();

                const string sql = @"SELECT userId,orderNo FROM selfServiceOrderHistory WHERE userId in (@userIds) and orderNo in (@orderNos) ";
                var dt = conn.GetDataTable(sql, CreateHostDbParameter("@userIds", userIds), CreateHostDbParameter("@orderNos", orderNos));
                    dt.ToObjects(row => {
                        var userId = row.GetValue<int>("userId");
                        var orderNo = row.GetValue<string>("orderNo");
                        List<string> temp;
                        if (!result.TryGetValue(userId,out temp)) {
                            temp = new List<string>();
                            result[userId] = temp;
                        }
                        temp.Add(orderNo);
                       return userId;
                    });
                return result;
            }
        }

        /// <summary>
        /// 查询门店订单详情
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="sourceOrderNo"></param>
        /// <returns></returns>
        internal SelfServiceOrderHistory GetServiceOrderHistory(ISQLExecutor conn, int userId, string sourceOrderNo)
        {
            // Returns the first row matching the user id and order number. It returns null when
            // none matches or when the query throws, and the error is logged.
            SelfServiceOrderHistory history = null;
            try
            {
                var queryOrderSql = @"SELECT * FROM selfServiceOrderHistory WHERE userId=@userId and orderNo=@orderNo ";
                var dt = conn.GetDataTable(queryOrderSql, CreateHostDbParameter("@userId", userId), CreateHostDbParameter("@orderNo", sourceOrderNo));
                if (dt != null)
                    history = dt.ToObjects<SelfServiceOrderHistory>().FirstOrDefault();
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().Error("查询selfServiceOrder失败!", e);
            }
            return history;
        }


        internal bool HasSelfOrder(int userId, string orderNo)
        {
            using
               (var conn = CreateHostConn(userId))
            {
                return HasSelfOrder(conn, userId, orderNo);
            }
        }

        internal bool HasSelfOrder(ISQLExecutor conn, int userId, string orderNo)
        {
            var hasSelfOrderSql = @"SELECT orderNo,updateBy FROM selfServiceOrderHistory WHERE userId=@userId and orderNo=@orderNo";
            var dt = conn.GetDataTable(hasSelfOrderSql, CreateHostDbParameter("@userId", userId), CreateHostDbParameter("@orderNo", orderNo));
            // True when any row exists for the pair, including soft-deleted ones.
            return dt != null && dt.Rows.Count > 0;
        }

        /// <summary>
        /// 根据同步时间获取数据
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="userId"></param>
        /// <param name="syncDateTime"></param>
        /// <returns></returns>
        public IEnumerable<SelfServiceOrderHistory> GetHistorysBySyncDateTime(ISQLExecutor conn, int userId, DateTime? syncDateTime,DateTime? endDateTime = null)
        {
            // Example: called at 10:00 with no sync time, it returns rows created after 10:00 two
            // days earlier. The lower bound is exclusive and the optional end bound inclusive.
            // @endDateTime is bound even when its clause is not added.
            if (syncDateTime == null || syncDateTime == DateTime.MinValue)
            {
                var now = DateTime.Now;
                syncDateTime = now.AddDays(-2);//上次同步时间为空时，拿两天的
            }

            var sql = @"select * from selfServiceOrderHistory where userId=@userId and createTime > @syncDateTime";
            if (endDateTime != null)
            {
                sql = sql + " and createTime <= @endDateTime";
            }


            var dt = conn.GetDataTable(sql, CreateHostDbParameter("@userId", userId), CreateHostDbParameter("@syncDateTime", syncDateTime), CreateHostDbParameter("@endDateTime", endDateTime));
            return dt.ToObjects<SelfServiceOrderHistory>();
        }

        public List<string> GetSelfServiceOrderNosWithDel(ISQLExecutor conn, int userId, IEnumerable<string> orderNos)
        {
            // Soft-deleted rows are included, so a removed order number still counts as present.
            var sql = @"SELECT distinct orderNo FROM selfServiceOrderHistory WHERE userId=@userId AND orderNo in (@orderNos)";

            var dt = conn.GetDataTable(sql, CreateHostDbParameter("@userId", userId), CreateHostDbParameter("@orderNos", orderNos));
            return dt.ToObjects(o => o.GetValue<string>("orderNo"));

        }

        /// <summary>
        /// Inserts in one transaction those records whose order numbers are not yet stored for the
        /// user. Empty input, or input whose order numbers all exist already (deleted ones
        /// included), returns true without writing.
        /// </summary>
        public bool syncCluster(int userId,IEnumerable<SelfServiceOrderHistory> historys)
        {

            if (historys == null || !historys.Any())
            {
                return true;
            }

            using (var conn = CreateHostConn(userId))
            {
                var hisIds = historys.Select(i => i.OrderNo);
                var hasOrderNos = GetSelfServiceOrderNosWithDel(conn, userId, hisIds);
                var canAddHistorys = historys.Where(i => !hasOrderNos.Contains(i.OrderNo)).ToList();
                if (!(canAddHistorys.Count > 0))
                {
                    return true;
                }
                using
              (var trans = conn.BeginTransaction())
                {
                    try
                    {
                        // The commit happens only when the batch insert reports success; otherwise
                        // the transaction is disposed uncommitted and false is returned.
                        if (BatchAdd(trans, "selfServiceOrderHistory", canAddHistorys, CreateParametersForSelfServiceOrderHistory))
                            trans.Commit();
                        else
                            return false;
                    }
                    catch (Exception e)
                    {
                        // Any exception is logged, rolls back the transaction and returns false.
                        LoggerFactory.GetLogger().Error("保存TableStatus列表失败！", e);
                        trans.Rollback();
                        return false;
                    }
                }
            }

            return true;
        }
    }
}
