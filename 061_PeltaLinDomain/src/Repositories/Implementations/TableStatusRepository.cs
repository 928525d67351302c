/*
 * Reads and updates TableStatus rows in a SQLite database and turns them into TableStatus,
 * PaidTableStatus, uid lists and status/count dictionaries. Each method opens its own
 * DBThreadConnection from DBConnectionFactory inside a using block and runs its query there;
 * GetStatusCount runs two queries on the same connection. Rows are mapped with ToObjects or
 * ToDictionary after the connection is released. Failures are logged through LoggerFactory and
 * replaced by a fallback that differs per method (empty array, empty dictionary, null, false or an
 * empty list), and several methods catch only SQLiteException. GetRanges and GetStatusCount share
 * an in-memory step that groups rows by group uid and tests the last row of each group.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data.SqlBuilder;
using PeltaLin.Infrastructure.Data.SqlBuilder.Select;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Repositories.Implementations
{
    /// <summary>
    /// Holds no fields, so every call builds its own SQL and connection and calls can be made in
    /// any order.
    /// </summary>
    public class TableStatusRepository : ITableStatusRepository
    {
        /// <summary>
        /// Returns every row unfiltered; an exception yields an empty array, never null.
        /// </summary>
        public IEnumerable<TableStatus> GetAll()
        {
            const string sql = @"SELECT * FROM TableStatus";

            try
            {
                DataTable table;
                // The DataTable is filled inside the using block and mapped after it, so the
                // connection is closed before row mapping runs.
                using (DBThreadConnection conn = DBConnectionFactory.Create())
                {
                    table = conn.GetDataTable(sql);
                }
                return table.ToObjects(TableStatus.Create);
            }
            catch (Exception ex)
            {

                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());

                return new TableStatus[0];
            }
        }

        public IEnumerable<PaidTableStatus> GetPaidTableStatuses(long? areaUid)
        {
            // Reads only three columns, for rows with status 3.
            string sql = @"SELECT uid,groupUid,pendingOrderUid FROM TableStatus Where status = 3";
            // The area filter is appended only when an area is given; without it, rows from all
            // areas are returned.
            if (areaUid.HasValue)
            {
                sql += " and RegionUid =@areaUid";
            }
            try
            {
                DataTable table;
                using (DBThreadConnection conn = DBConnectionFactory.Create())
                {
                    // @areaUid is bound in both cases, holding null when no area was given; the
                    // SQL refers to it only when the filter was appended.
                    table = conn.GetDataTable(sql, new SQLiteParameter("@areaUid", areaUid));
                }
                return table.ToObjects(PaidTableStatus.Create);
            }
            catch (Exception ex)
            {

                LoggerFactory.GetLogger().ErrorAsync(@"获取已支付桌台uids异常！", ex);


                // On failure callers get an empty array rather than null.
                return new PaidTableStatus[0];
            }
        }
        public IEnumerable<TableStatus> GetRanges(long? areaUid, TableInStatus status)
        {
            // The `@status=@allStatus` term makes the status test pass for every row when the
            // caller asks for AllStatus. The second condition keeps only rows whose uid equals
            // groupUid or whose groupUid is null.
            string sql = @"SELECT * FROM TableStatus Where (status =@status or @status=@allStatus) AND (uid = groupUid OR groupUid IS NULL)";
            // WaitingConsumption swaps in a query for status 2, 3 or 5 that drops the group
            // condition, because grouping is done in memory below.
            if (status == TableInStatus.WaitingConsumption)
                sql = @"SELECT * FROM TableStatus Where status IN (2,3,5)";
            if (areaUid.HasValue)
            {
                // Appended to whichever query was chosen; both end in a plain condition, so it
                // joins with AND.
                sql += " and RegionUid =@areaUid";
            }

            try
            {
                DataTable table;
                using (DBThreadConnection conn = DBConnectionFactory.Create())
                {
                    // All three parameters are bound for every query shape, even those the chosen
                    // SQL does not mention.
                    table = conn.GetDataTable(sql, new SQLiteParameter("@status", status), new SQLiteParameter("@allStatus", TableInStatus.AllStatus), new SQLiteParameter("@areaUid", areaUid));
                }
                if (status == TableInStatus.WaitingConsumption)
                {
                    List<TableStatus> ret = new List<TableStatus>();
                    var entities = table.ToObjects(TableStatus.Create);
                    if (entities != null && entities.Count() > 0)
                    {
                        // Rows with a 0 GroupUid (null reads as 0) each form their own group here.
                        var entityGroups = entities.GroupBy(T => T.GroupUid == 0 ? T.Uid : T.GroupUid);
                        foreach (var entityGroup in entityGroups)
                        {
                            // A group qualifies when its last row after ordering by
                            // CreatedDateTime reports GetIsPrintPreOrderTicket; earlier rows are
                            // not checked. Example: rows uid 10 and 11 with groupUid 10 form one
                            // group, and only the later-created of the two decides.
                            if (entityGroup.OrderBy(T => T.CreatedDateTime).LastOrDefault().GetIsPrintPreOrderTicket())
                            {
                                // The representative is the main table, with uid equal to groupUid
                                // or groupUid 0. If no member matches, the first member is added.
                                ret.Add(entityGroup.FirstOrDefault(T => T.GroupUid == 0 || T.GroupUid == T.Uid) ?? entityGroup.First());
                            }
                        }
                    }
                    // Holds at most one row per group, so it can be shorter than the rows read.
                    return ret;
                }
                else
                {
                    // Other statuses return the rows as the query produced them, without grouping.
                    return table.ToObjects(TableStatus.Create);
                }

            }
            catch (Exception ex)
            {

                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());


                // Any failure, including one in the grouping step, gives an empty array.
                return new TableStatus[0];
            }
        }

        public IDictionary<short, int> GetStatusCount(long? areaUid, int tableType = 0)
        {
            // Builds status/count pairs from three unioned parts. The first counts main or
            // ungrouped rows per status, excluding status 6. The row keyed 0 counts enabled tables
            // of the given type with no such status row. The row keyed 999 counts the left-joined
            // rows for all enabled tables of that type. ifnull(tableType,0) lets tables with a
            // null type match tableType 0, and `@areaUid is null` turns off the area filter when
            // no area is given.
            string sql = @"select status,count(*) statusCount from tablestatus where (regionuid=@areaUid or @areaUid is null) and status !=  6  AND (uid = groupUid OR groupUid IS NULL) group by status

                                union all
                                select 0 status,count(*) statusCount from restaurantTable  where uid not in (select tableuid FROM TableStatus where status !=  6  AND (uid = groupUid OR groupUid IS NULL)) and (RestaurantAreaUId =@areaUid  or @areaUid is null) and ifnull(tableType,0)=@tableType and enable =1 

                                union all 
                                select 999 status,count(*) statusCount  from restaurantTable t left join tablestatus s on t.uid = s.tableuid   and s.status !=  6  AND (s.uid = s.groupUid OR s.groupUid IS NULL)
                                    where ifnull(tableType,0)=@tableType
                                and (restaurantAreaUId =@areaUid  or @areaUid is null)
                                and enable =1";

            // Second query for the waiting count: rows with status 2, 3 or 5 in the area, with no
            // group condition, since grouping happens in memory.
            string sqlForStatus = @"select uid, groupUid, additionalInfo from tablestatus where (regionuid=@areaUid or @areaUid is null) and status IN (2,3,5)";

            IEnumerable<TableStatus> tableStatusList = null;
            try
            {
                DataTable table;
                using (DBThreadConnection conn = DBConnectionFactory.Create())
                {
                    table = conn.GetDataTable(sql, new SQLiteParameter("@areaUid", areaUid), new SQLiteParameter("@tableType", tableType));
                    // Runs on the same connection as the first query, before the connection is
                    // disposed.
                    DataTable tableForStatus = conn.GetDataTable(sqlForStatus, new SQLiteParameter("@areaUid", areaUid));
                    tableStatusList = tableForStatus.ToObjects(TableStatus.Create); ;
                }
                // Keys are the status values from the union; GetValue is given 0 as the default
                // for both columns.
                IDictionary<short, int> result = table.ToDictionary(o => o.GetValue<short>("status", 0), o => o.GetValue("statusCount", 0));
                if (tableStatusList != null && tableStatusList.Count() > 0)
                {
                    int count = 0;
                    // The grouping key is groupUid, or the row's own uid when groupUid is 0, as in
                    // GetRanges.
                    var entityGroups = tableStatusList.GroupBy(T => T.GroupUid == 0 ? T.Uid : T.GroupUid);
                    foreach (var entityGroup in entityGroups)
                    {
                        // Counts groups, not rows: a group adds one when its last row by
                        // CreatedDateTime reports GetIsPrintPreOrderTicket.
                        if (entityGroup.OrderBy(T => T.CreatedDateTime).LastOrDefault().GetIsPrintPreOrderTicket())
                            count++;
                    }
                    // Added only when the second query returned rows; otherwise the
                    // WaitingConsumption key is absent rather than 0, so callers must handle a
                    // missing key.
                    result.Add((short)TableInStatus.WaitingConsumption, count);
                }

                return result;
            }
            catch (Exception ex)
            {

                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());


                // On failure an empty dictionary is returned, so every status key is missing.
                return new Dictionary<short, int>();
            }
        }


        /// <summary>
        /// Takes the first matching row when several share the table uid; returns null both when
        /// none match and on failure.
        /// </summary>
        public TableStatus GetTableStatusByTableUid(long tableUid)
        {
            const string sql = @"SELECT * FROM TableStatus Where tableUid = @tableUid";

            try
            {
                DataTable table;
                using (DBThreadConnection conn = DBConnectionFactory.Create())
                {
                    table = conn.GetDataTable(sql, new SQLiteParameter("@tableUid", tableUid)); ;
                }
                return table.ToObjects(TableStatus.Create)?.FirstOrDefault();
            }
            catch (Exception ex)
            {

                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());


                return null;
            }
        }

        /// <summary>
        /// Returns every row for the table; unlike GetAll, failure returns null, so callers must
        /// check for it.
        /// </summary>
        public IEnumerable<TableStatus> GetTableStatusesByTableUid(long tableUid)
        {
            const string sql = @"SELECT * FROM TableStatus Where tableUid = @tableUid";

            try
            {
                DataTable table;
                using (DBThreadConnection conn = DBConnectionFactory.Create())
                {
                    table = conn.GetDataTable(sql, new SQLiteParameter("@tableUid", tableUid)); ;
                }
                return table.ToObjects(TableStatus.Create);
            }
            catch (Exception ex)
            {

                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());


                return null;
            }
        }

        public IEnumerable<TableStatus> GetTableStatusByGroupUid(long groupUid)
        {
            const string sql = @"SELECT * FROM TableStatus Where groupUid = @groupUid";

            try
            {
                DataTable table;
                using (DBThreadConnection conn = DBConnectionFactory.Create())
                {
                    table = conn.GetDataTable(sql, new SQLiteParameter("@groupUid", groupUid));
                }
                return table.ToObjects(TableStatus.Create);
            }
            catch (Exception ex)
            {

                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());


                return null;
            }
        }

        /// <summary>
        /// Returns null both when no row has the uid and on failure.
        /// </summary>
        public TableStatus GetTableStatusByUid(long uid)
        {
            const string sql = @"SELECT * FROM TableStatus Where uid = @uid";

            try
            {
                DataTable table;
                using (DBThreadConnection conn = DBConnectionFactory.Create())
                {
                    table = conn.GetDataTable(sql, new SQLiteParameter("@uid", uid));
                }
                return table.ToObjects(TableStatus.Create)?.FirstOrDefault();
            }
            catch (Exception ex)
            {

                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());

                return null;
            }
        }

        /// <summary>
        /// Returns the first row holding the deposit uid, or null when none does or the query
        /// fails.
        /// </summary>
        public TableStatus GetTableStatusByDepositUid(long depositUid)
        {
            const string sql = @"SELECT * FROM TableStatus Where depositUid = @depositUid";

            try
            {
                DataTable table;
                using (DBThreadConnection conn = DBConnectionFactory.Create())
                {
                    table = conn.GetDataTable(sql, new SQLiteParameter("@depositUid", depositUid));
                }
                return table.ToObjects(TableStatus.Create)?.FirstOrDefault();
            }
            catch (Exception ex)
            {

                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());

                return null;
            }
        }

        /// <summary>
        /// If several rows share the pending order uid, the one returned depends on database row
        /// order, since the SQL has no ORDER BY; otherwise null when none match.
        /// </summary>
        public TableStatus GetTableStatusByPendingOrderUid(long pendingOrderUid)
        {
            const string sql = @"SELECT * FROM TableStatus Where pendingOrderUid = @pendingOrderUid";

            try
            {
                DataTable table;
                using (DBThreadConnection conn = DBConnectionFactory.Create())
                {
                    table = conn.GetDataTable(sql, new SQLiteParameter("@pendingOrderUid", pendingOrderUid));
                }
                return table.ToObjects(TableStatus.Create)?.FirstOrDefault();
            }
            catch (Exception ex)
            {

                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());

                return null;
            }
        }

        /// <summary>
        /// 根据markNo获取桌台状态
        /// </summary>
        /// <param name="markNo"></param>
        /// <returns></returns>
        public IEnumerable<TableStatus> GetTableStatusByMarkNo(string markNo)
        {
            // A null markNo binds NULL, and `markNo = NULL` matches nothing in SQL, so it yields
            // an empty result rather than unmarked rows.
            const string sql = @"SELECT * FROM TableStatus WHERE markNo = @markNo";

            try
            {
                DataTable table;
                using (DBThreadConnection conn = DBConnectionFactory.Create())
                {
                    table = conn.GetDataTable(sql, new SQLiteParameter("@markNo", markNo));
                }
                return table.ToObjects(TableStatus.Create);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据markNo获取桌台状态失败，ex：" + ex);

                return null;
            }
        }

        public IEnumerable<string> GetTitlesByMarkNo(string markNo)
        {
            // SQLite's || yields NULL when either name is missing from the left joins, so such
            // rows give a null title rather than a partial one. Titles are ordered by area uid;
            // order within one area is not fixed.
            const string sql = @"SELECT ra.name || rt.name AS title FROM tableStatus t
                            LEFT JOIN restaurantArea ra ON t.regionUid = ra.uId
                            LEFT JOIN restaurantTable rt ON t.tableUid = rt.uId
                            WHERE t.markNo = @markNo
                            ORDER BY ra.uId asc";
            try
            {
                DataTable table;
                using (DBThreadConnection conn = DBConnectionFactory.Create())
                {
                    table = conn.GetDataTable(sql, new SQLiteParameter("@markNo", markNo));
                }
                return table.ToObjects(o => o.GetValue<string>("title"));
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据markNo获取桌台标题信息失败，ex：" + ex);
                return null;
            }
        }


        /// <summary>
        /// Unlike GetStatusCount, counts every status including 6 and every row whatever its
        /// groupUid. Rows with no markNo are kept alongside those with the given markNo.
        /// </summary>
        public IDictionary<short, int> GetStatusCountForLorroDor(long? areaUid, int tableType = 0, string markNo = "")
        {
            // Here the key-0 part counts enabled tables that have no TableStatus row of any status
            // at all.
            string sql = @"select status,count(*) statusCount from tablestatus where (regionuid=@areaUid or @areaUid is null) and (markNo is null or markNo = @markNo) group by status
                                union all
                                select 0 status,count(*) statusCount from restaurantTable  where uid not in (select tableuid FROM TableStatus) and (RestaurantAreaUId =@areaUid  or @areaUid is null) and ifnull(tableType,0)=@tableType and enable =1 
                                union all 
                                select 999 status,count(*) statusCount  from restaurantTable t left join tablestatus s on t.uid = s.tableuid where ifnull(tableType,0)=@tableType
                                and (restaurantAreaUId =@areaUid  or @areaUid is null)
                                and (markNo is null or markNo = @markNo)
                                and enable =1";
            try
            {
                DataTable table;
                using (DBThreadConnection conn = DBConnectionFactory.Create())
                {
                    table = conn.GetDataTable(sql, new SQLiteParameter("@areaUid", areaUid), new SQLiteParameter("@tableType", tableType), new SQLiteParameter("@markNo", markNo));
                }
                // No waiting-consumption count is added here, unlike GetStatusCount.
                return table.ToDictionary(o => o.GetValue<short>("status", 0), o => o.GetValue("statusCount", 0));
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                return new Dictionary<short, int>();
            }
        }
        /// <summary>
        /// Returns rows with status 6 whose updatedDateTime is at or after startDateTime, or null
        /// on failure.
        /// </summary>
        public List<TableStatus> GetTableStatusByPaidUnload(DateTime startDateTime)
        {
            const string sql = @"SELECT * FROM TableStatus WHERE status=@status and updatedDateTime>=@startDateTime";

            try
            {
                DataTable table;
                using (DBThreadConnection conn = DBConnectionFactory.Create())
                {
                    table = conn.GetDataTable(sql, new SQLiteParameter("@status", 6), new SQLiteParameter("@startDateTime", startDateTime));
                }
                return table.ToObjects(TableStatus.Create);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("GetTableStatusByPaidUnload失败，ex：" + ex);

                return null;
            }
        }

        public List<TableStatus> GetTableStatusByPendingOrderUids(List<long> pendingOrderUids)
        {
            // The uids are written into the SQL text as comma-separated numbers, so no parameters
            // are bound; for 5 and 9 the clause becomes IN (5,9).
            string sql = @"SELECT * FROM TableStatus WHERE pendingOrderUid IN (" + String.Join(",", pendingOrderUids.ToArray()) + ")";

            try
            {
                DataTable table;
                using (DBThreadConnection conn = DBConnectionFactory.Create())
                {
                    table = conn.GetDataTable(sql, new SQLiteParameter[] { });
                }
                return table.ToObjects(TableStatus.Create);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("GetTableStatusByPendingOrderUids失败，ex：" + ex);

                return null;
            }
        }

        /// <summary>
        /// Sets one status on all listed rows in a single statement. Returns true when at least one
        /// row changed, so false covers both no matching uid and a failure.
        /// </summary>
        public bool UpdateTableStatusState(List<long> uids, TableInStatus status)
        {
            string sql = @"UPDATE TableStatus SET status=@status WHERE uid IN (" + String.Join(",", uids.ToArray()) + ")";

            try
            {
                using (DBThreadConnection conn = DBConnectionFactory.Create())
                {
                    // The enum is cast to int so the column receives its numeric value.
                    int result = conn.ExecuteNonQuery(sql, new SQLiteParameter[] { new SQLiteParameter("@status", (int)status) });
                    return result > 0;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("UpdateTableStatusState失败，ex：" + ex);
                return false;
            }
        }

        public IEnumerable<long> GetUrgentProductionTableStatusUids(double timeout)
        {
            IEnumerable<long> result = new List<long>();
            try
            {
                // A table qualifies when more than timeout seconds have passed since its
                // CreatedDateTime, or when an item has DishesStatus 2. In both cases the joined
                // item must not have DishesStatus 4 and must not be one of two fixed product uids.
                // strftime('%s') gives Unix seconds, so for a table created at 12:00:00 with now
                // 12:20:00 the difference is 1200, which exceeds a timeout of 900. Because the
                // item conditions sit in WHERE, tables without items are not returned.
                const string sql = @"SELECT DISTINCT t.* FROM tableStatus t
    LEFT JOIN pendingOrder p ON t.Uid = p.TableStatusUid
    LEFT JOIN pendingOrderItem i ON p.Uid = i.PendingOrderUid
    WHERE (strftime('%s', datetime('now', 'localtime')) - strftime('%s', t.CreatedDateTime) > @timeout 
    OR i.DishesStatus = 2) AND i.DishesStatus <> 4 AND i.productUid <> 999912388869479999 AND i.productUid <> 88881238886947888";
                DataTable table;
                using (DBThreadConnection conn = DBConnectionFactory.Create())
                {
                    table = conn.GetDataTable(sql, new SQLiteParameter("@timeout", timeout));
                }
                // DISTINCT t.* removes the duplicates produced when one row matches through
                // several items, leaving one uid per row.
                result = table.ToObjects(TableStatus.Create)?.Select(T => T.Uid).ToList();
            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取需要催菜的桌台uids出错：" + ex);
            }

            // Only SQLiteException is caught; that case returns the empty list created at the
            // start, while other exceptions propagate.
            return result;
        }

        public IEnumerable<long> GetAllServedTableStatusUids()
        {
            IEnumerable<long> result = new List<long>();
            try
            {
                // Keeps rows whose pending order has no item other than DishesStatus 4, ignoring
                // the same two product uids. A row with no pending order, or an order with no
                // items, also qualifies, because the subquery then matches nothing and NOT EXISTS
                // is true.
                const string sql = @"SELECT DISTINCT t.* FROM tableStatus t
    LEFT JOIN pendingOrder p ON t.Uid = p.TableStatusUid
    LEFT JOIN pendingOrderItem i ON p.Uid = i.PendingOrderUid
    WHERE NOT EXISTS (SELECT 1 FROM pendingOrderItem i WHERE i.DishesStatus <> 4 AND i.productUid <> 999912388869479999 AND i.productUid <> 88881238886947888 AND i.pendingOrderUid = p.Uid)";
                DataTable table;
                using (DBThreadConnection conn = DBConnectionFactory.Create())
                {
                    table = conn.GetDataTable(sql);
                }
                // DISTINCT collapses the join fan-out before uids are taken.
                result = table.ToObjects(TableStatus.Create)?.Select(T => T.Uid).ToList();
            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取已上齐的桌台uids出错：" + ex);
            }

            // Still the empty list when a SQLiteException occurred.
            return result;
        }
        /// <summary>
        /// 查询在后台已上几道菜
        /// </summary>
        /// <param name="pendingOrderUids"></param>
        /// <returns></returns>
        public IEnumerable<ServeOfFoodCount> GetServeOfFoodCount(IEnumerable<long> pendingOrderUids)
        {
            IEnumerable<ServeOfFoodCount> result = new List<ServeOfFoodCount>();
            // Returns without touching the database for null or empty input.
            if (pendingOrderUids == null || pendingOrderUids.Count() == 0)
                return result;
            try
            {
                /* 联台的情况开始点菜时，会以主桌建立待下单数据，后来加入的台还是沿用主桌的pendingOrderUid保存菜单信息，
                 *所以以pendingOrderUid分组为包厢单位
                 */
                string sql = @"SELECT p.pendingOrderUid, COUNT(p.uid) AS totalCount, COUNT(CASE WHEN p.dishesStatus = 4 THEN 1 END) AS count FROM pendingOrderItem p 
                                WHERE pendingOrderUid IN (" + String.Join(",", pendingOrderUids) + ") AND  p.productUid <> 999912388869479999 AND p.productUid <> 88881238886947888 GROUP BY p.pendingOrderUid";
                // Per pending order, totalCount counts every item and count counts only those with
                // dishesStatus 4, since COUNT skips the NULL the CASE yields otherwise. For 5
                // items with 3 at status 4 the row is (5, 3). Orders with no qualifying items
                // produce no row.
                DataTable table;
                using (DBThreadConnection conn = DBConnectionFactory.Create())
                {
                    table = conn.GetDataTable(sql);
                }
                // Stays the initial empty list if the query fails with SQLiteException.
                result = table.ToObjects(ServeOfFoodCount.Create)?.ToList();
            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取上菜数量信息出错：" + ex);
            }

            return result;
        }

        /// <summary>
        /// True when any row in the group has status 5; false when none do or the query fails.
        /// </summary>
        public bool IsExistPrePayTableStatus(long groupUid)
        {
            bool result = false;
            const string sql = @"SELECT * FROM TableStatus WHERE groupUid=@groupUid AND status = 5";
            try
            {
                DataTable table;
                using (DBThreadConnection conn = DBConnectionFactory.Create())
                {
                    table = conn.GetDataTable(sql, new SQLiteParameter("@groupUid", groupUid));
                }
                result = (table.Rows.Count > 0);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("IsExistPrePayTableStatus失败", ex);
            }
            return result;
        }

        /// <summary>
        /// Rows with a non-null markNo; an empty list on failure.
        /// </summary>
        public IEnumerable<TableStatus> GetLorroDorTableStatuses()
        {
            List<TableStatus> ret = new List<TableStatus>();
            const string sql = @"SELECT * FROM TableStatus WHERE markNo IS NOT NULL ";
            try
            {
                DataTable table;
                using (DBThreadConnection conn = DBConnectionFactory.Create())
                {
                    table = conn.GetDataTable(sql);
                }
                ret = table.ToObjects(TableStatus.Create);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取联台桌台状态失败，ex：" + ex);
            }
            return ret;
        }

        public Dictionary<long, decimal> GetOrderedProductCount(long groupUid)
        {
            Dictionary<long, decimal> result = new Dictionary<long, decimal>();
            try
            {
                // Sums quantity per productUid over items whose pending order is referenced by a
                // TableStatus row in the group, skipping the two fixed product uids. The groupUid
                // and IS NOT NULL conditions drop items with no matching status row, so only
                // matched rows of the left outer join remain.
                SelectStatement sql = SqlStatements.Select("p.productUid, SUM(p.quantity) AS quantity")
                    .From("pendingOrderItem p")
                    .LeftOuterJoin("tableStatus ts", "ts.pendingOrderUid = p.pendingOrderUid")
                    .Where("p.productUid <> 999912388869479999 AND p.productUid <> 88881238886947888", false)
                    .Where("ts.groupUid = @groupUid", false)
                    .Where("ts.pendingOrderUid IS NOT NULL", false)
                    .GroupBy("p.productUid");

                DataTable table;
                using (var conn = DBConnectionFactory.Create())
                {
                    table = conn.GetDataTable(sql, new SQLiteParameter("@groupUid", groupUid));
                }
                // GROUP BY returns each productUid once, so ToDictionary sees no duplicate keys.
                result = table.ToDictionary(row => row.GetValue<long>("productUid"), row => row.GetValue<decimal>("quantity"));
            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取已点商品数量失败！", ex);
            }

            // An empty dictionary when a SQLiteException occurs or no items match.
            return result;
        }
    }
}
