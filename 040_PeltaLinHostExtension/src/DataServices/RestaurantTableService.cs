/*
 * Copies table summaries from the host database into the restauranttable table on the Peltalin
 * connection, which feeds the mini-app. UpdateToMinAppBySimpleDto gathers table uids from a change
 * DTO and reads the aggregates per table from tableStatus/pendingOrder. Then, in one Peltalin
 * transaction, it writes those values, or zeroes tables that no longer have a live status. Both
 * public write methods return silently when the Peltalin connection wrapper failed to initialise,
 * and they log and roll back on any exception instead of throwing. getTableName reads table names
 * for a list of uids.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.HostExtension.Common;
using PeltaLin.HostExtension.Objects;
using PeltaLin.Persistence;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace PeltaLin.HostExtension.DataServices
{
    /// <summary>
    /// 餐厅桌台
    /// </summary>
    class RestaurantTableService : BaseDataService
    {
        public void UpdateToMinAppBySimpleDto(ChangeTableStatusAndPendingOrderSimpleDto simpleDto,int userId)
        {
            if (simpleDto == null || !peltaLinDBConnectionWrapper.SuccessInit)
            {
                return;
            }

            // All table updates share this transaction, so a failure part way rolls back the whole
            // batch.
            using (ConnectionWrapper hostConn = this.CreatePeltalinConn(userId))
            {
                using (TransactionWrapper conn = hostConn.BeginTransaction())
                {
                    IEnumerable<RestaurantTable_Host> restaurantTables = null;
                    List<Int64> tableUids = null;
                    try
                    {
                        // The uid lookups and the aggregate read use other services and
                        // connections, outside this transaction.
                        tableUids = this.getTableUids(userId, simpleDto);
                        // With nothing to sync it returns before Commit.
                        if (tableUids.Count <= 0)
                        {
                            return;
                        }

                        restaurantTables = this.GetRestaurantTables(userId, tableUids);
                        this.UpdateToMinApp(conn, userId, tableUids, restaurantTables);
                        conn.Commit();
                        LoggerFactory.GetLogger().Info(string.Format("{0}批量同步小程序桌台数据成功，请求数据：{1}", userId, JsonHelper.ToJson(new { tableUids, restaurantTables })));
                    }
                    catch (Exception ex)
                    {
                        // tableUids or restaurantTables may still be null here if the failure came
                        // early. The exception is not rethrown.
                        LoggerFactory.GetLogger().Error(string.Format("{0}批量同步小程序桌台数据失败，请求数据：{1}", userId, JsonHelper.ToJson(new { tableUids, restaurantTables })), ex);
                        conn.Rollback();
                    }
                }
            }
        }
        /// <summary>
        /// 获取所有的tableUid，请求Dto中的tableUid，DeletePendingOrderUIds,DeleteTableStatusUIds
        /// </summary>
        /// <param name="simpleDto"></param>
        /// <returns></returns>
        private List<Int64> getTableUids(int userId,ChangeTableStatusAndPendingOrderSimpleDto simpleDto)
        {
            // Collects uids from five sources and removes duplicates at the end. Example: status
            // for table 5, an order on table 5 and TableUids [7] gives [5, 7].
            List<Int64> tableUids = new List<Int64>();
            if (simpleDto.TableStatuses != null && simpleDto.TableStatuses.Any()) {
                tableUids.AddRange(simpleDto.TableStatuses.Select(i => i.TableUid));
            }
            if (simpleDto.OrderExtends != null && simpleDto.OrderExtends.Any())
            {
                // Order extends without an Order are skipped.
                tableUids.AddRange(simpleDto.OrderExtends.Where(i=>i.Order!=null).Select(i => i.Order.TableUid));
            }
            if (simpleDto.DeleteTableStatusUIds != null && simpleDto.DeleteTableStatusUIds.Any())
            {
                var tableStatusService = new TableStatusService();
                // Deleted status uids are turned into table uids, so tables that lost a status are
                // refreshed too.
                tableUids.AddRange(tableStatusService.GetTableUidsWithDel(userId, simpleDto.DeleteTableStatusUIds));
            }
            if (simpleDto.DeletePendingOrderUIds != null && simpleDto.DeletePendingOrderUIds.Any())
            {
                var pendingOrderService = new PendingOrderService();
                tableUids.AddRange(pendingOrderService.GetTableUidsWithDel(userId, simpleDto.DeletePendingOrderUIds));
            }
            if (simpleDto.TableUids != null && simpleDto.TableUids.Any())
            {
                tableUids.AddRange(simpleDto.TableUids);
            }

            return tableUids.Distinct().ToList();
        }
        /// <summary>
        /// 获取桌台的人数、最小的状态、金额
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="tableUids"></param>
        /// <returns></returns>
        private IEnumerable<RestaurantTable_Host> GetRestaurantTables(int userId, IEnumerable<long> tableUids)
        {
            using (ConnectionWrapper hostConn = CreateHostConn(userId))
            {
                // One row per table: the largest peopleCount over its live statuses, the lowest
                // status, and the sum of totalAmount of live pending orders joined to those
                // statuses. The left join keeps tables that have statuses but no orders. Tables
                // with no live status return no row at all.
                string sql = "select t.tableUid,max(t.peopleCount) as peopleCount,min(t.`status`) as tableState,sum(p.totalAmount) as totalAmount ";
                sql += "from tableStatus t left join pendingOrder p on t.userId = p.userId and t.uid = p.tableStatusUid and p.del=0 ";
                sql += "where t.userId=@userId and t.tableUid in (@tableUids) and t.del=0 ";
                sql += "group by t.tableUid ";
                DataTable dt = hostConn.GetDataTable(sql, CreateHostDbParameter("@userId", userId),CreateHostDbParameter("@tableUids", tableUids));
                return dt.ToObjects(o => RestaurantTable_Host.Create(o));
            }
        }
        /// <summary>
        /// 批量更新
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="restaurantTables"></param>
        /// <returns></returns>
        private void UpdateToMinApp(ISQLExecutor conn,int userId, List<long> tableUids, IEnumerable<RestaurantTable_Host> restaurantTables)
        {
            // Each table that has aggregates is removed from tableUids. This list is the caller's
            // own, so afterwards it holds only the tables to clear, and the caller's success log
            // shows that remainder.
            foreach (RestaurantTable_Host c in restaurantTables)
            {
                tableUids.Remove(c.TableUid);
                this.UpdateToMinApp(conn, userId, c.TableUid, c.PeopleCount, c.TableState, c.TotalAmount);
            }

            // Uids left over had no live status and are reset. Example: [5, 7] with a result row
            // only for 5 updates 5 and clears 7.
            if (tableUids.Count > 0)
            {
                ClearTableToMinApp(conn, userId, tableUids.ToArray());
            }
        }
        /// <summary>
        /// 根据桌台人数、状态、金额修改小程序桌台表
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="tableUid"></param>
        /// <param name="peopleCount"></param>
        /// <param name="tableState"></param>
        /// <param name="totalAmount"></param>
        private void UpdateToMinApp(ISQLExecutor conn,int userId, long tableUid, int peopleCount, int tableState, decimal totalAmount)
        {
            // The affected-row count is ignored, so a table with no restauranttable row is not an
            // error.
            string sql = "update restauranttable set tableState=@tableState,peopleCount=@peopleCount,totalAmount=@totalAmount where userId=@userId and uid=@tableUid";
            conn.ExecuteNonQuery(sql, CreatePeltalinDbParameter("@userId", userId), CreatePeltalinDbParameter("@tableUid", tableUid),
                CreatePeltalinDbParameter("@peopleCount", peopleCount), CreatePeltalinDbParameter("@tableState", tableState),
                CreatePeltalinDbParameter("@totalAmount", totalAmount));
        }
        /// <summary>
        /// 清空小程序桌台数据
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="tableUids"></param>
        public void ClearTableToMinApp(int userId, params long[] tableUids)
        {
            // Public entry point that wraps the clear in its own transaction. Failures are logged
            // and rolled back.
            if (!peltaLinDBConnectionWrapper.SuccessInit)
            {
                return;
            }

            using (ConnectionWrapper hostConn = this.CreatePeltalinConn(userId))
            {
                using (TransactionWrapper conn = hostConn.BeginTransaction())
                {
                    try
                    {
                        ClearTableToMinApp(conn, userId, tableUids);
                        conn.Commit();
                    }
                    catch (Exception ex)
                    {
                        LoggerFactory.GetLogger().Error("更新小程序桌台状态失败!", ex);
                        conn.Rollback();
                    }
                }
            }
        }
        /// <summary>
        /// 清空小程序桌台数据
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="tableUids"></param>
        private void ClearTableToMinApp(ISQLExecutor conn,int userId, params long[] tableUids)
        {
            // Resets amount, state and people count to zero for all given tables in one statement.
            string sql = "update restauranttable set totalAmount=0,tableState=0,peopleCount=0 where userId=@userId and uid in(@tableUids)";
            conn.ExecuteNonQuery(sql,CreatePeltalinDbParameter("@userId", userId), CreatePeltalinDbParameter("@tableUids", tableUids));
        }
        /// <summary>
        /// 根据桌台uid,获取桌台名称
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="tableUids"></param>
        /// <returns></returns>
        public virtual Dictionary<long,string> getTableName(int userId,List<Int64> tableUids)
        {
            // Keyed by uid. Uids with no restauranttable row are simply missing from the result.
            Dictionary<long, string> result = new Dictionary<long, string>();
            using (ConnectionWrapper hostConn = this.CreatePeltalinConn(userId))
            {
                string sql = "select r.uid,r.name from restauranttable r where r.userId = @userId and r.uid in (@uids) ";
                DataTable dt = hostConn.GetDataTable(sql, CreateHostDbParameter("@userId", userId), CreateHostDbParameter("@uids", tableUids));
                // ToObjects is used only to walk the rows; the lambda fills result and its return
                // value is not used. A repeated uid overwrites the earlier name.
                dt.ToObjects<long>(row =>
                {
                    long uid = row.GetValue<long>("uid");
                    string tableName = row.GetValue<string>("name");
                    result[uid] = tableName;
                    return uid;
                });
                return result;
            }
        }
    }
}
