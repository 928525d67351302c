/*
 * Stores the third-party coupons attached to pending orders in the thirdCouponInfo table, scoped
 * by userId, and keeps them in step across a cluster. Rows are soft-deleted by setting del=1 and
 * stamping the update time, and DeleteByDel later purges them for real. Add, Update and
 * AddOrUpdate take an ISQLExecutor from the caller, so several calls can share one connection or
 * transaction. DeleteInsert replaces a pending order's coupon set from a new list.
 * GetListBySyncDateTime and syncCluster are the two ends of syncing rows between nodes.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data;
using System.Linq;
using PeltaLin.Persistence;
using PeltaLin.Domain.Objects;
using PeltaLin.HostExtension.Common;
namespace PeltaLin.HostExtension.DataServices
{
    public class OrderThirdCouponInfoService : BaseDataService
    {
        public DbParameter[] CreateParameters(OrderThirdCouponInfo data, string suff = "")
        {
            return new DbParameter[]
            {
                CreateHostDbParameter("@uid" + suff,data.Uid),
                CreateHostDbParameter("@userId" + suff,data.UserId),
                CreateHostDbParameter("@caption" + suff,data.Caption),
                CreateHostDbParameter("@code" + suff,data.Code),
                CreateHostDbParameter("@maxConsume" + suff,data.MaxConsume),
                CreateHostDbParameter("@minConsume" + suff,data.MinConsume),
                CreateHostDbParameter("@paymethodCode" + suff,data.PaymethodCode),
                CreateHostDbParameter("@promotionGroupUid" + suff,data.PromotionGroupUid),
                CreateHostDbParameter("@commonCouponItem" + suff,data.CommonCouponItem),
                CreateHostDbParameter("@consumeDate" + suff,data.ConsumeDate),
                CreateHostDbParameter("@cashierUid" + suff,data.CashierUid),
                CreateHostDbParameter("@useScanAndConsumeMode" + suff,data.UseScanAndConsumeMode),
                CreateHostDbParameter("@pendingOrderUid" + suff,data.PendingOrderUid),
                CreateHostDbParameter("@createdDateTime" + suff,data.CreatedDateTime),
                CreateHostDbParameter("@updatedDateTime" + suff,data.UpdatedDateTime),
                CreateHostDbParameter("@del" + suff,data.Del),
            };
        }
        /// <summary>
        /// Empty or null input counts as success and touches no rows.
        /// </summary>
        public bool Add(ISQLExecutor conn, IEnumerable<OrderThirdCouponInfo> thirdCoupons, bool updateDateTime = true)
        {
            if (thirdCoupons == null || !thirdCoupons.Any()) return true;
            if (updateDateTime)
            {
                // One timestamp is read once and shared, so every row in the batch gets identical
                // created and updated times. The caller's objects are changed in place.
                DateTime now = DateTime.Now;
                foreach (OrderThirdCouponInfo info in thirdCoupons)
                {
                    info.CreatedDateTime = now;
                    info.UpdatedDateTime = now;
                }
            }
            return BatchAdd(conn, "thirdCouponInfo", thirdCoupons, CreateParameters);
        }
        public bool Add(ISQLExecutor conn, OrderThirdCouponInfo data, bool updateDateTime = true)
        {
            // Passing false keeps the times already on the object, which syncCluster needs to copy
            // rows from another node unchanged.
            if (updateDateTime)
            {
                DateTime now = DateTime.Now;
                data.CreatedDateTime = now;
                data.UpdatedDateTime = now;
            }
            string sql =
              @"INSERT INTO thirdCouponInfo (uid,userId,caption,code,maxConsume,minConsume,paymethodCode,promotionGroupUid,commonCouponItem,consumeDate,cashierUid,useScanAndConsumeMode,pendingOrderUid,createdDateTime,updatedDateTime,del)
                                  VALUES (@uid,@userId,@caption,@code,@maxConsume,@minConsume,@paymethodCode,@promotionGroupUid,@commonCouponItem,@consumeDate,@cashierUid,@useScanAndConsumeMode,@pendingOrderUid,@createdDateTime,@updatedDateTime,@del);";

            return conn.ExecuteNonQuery(sql, CreateParameters(data)) > 0;
        }
        /// <summary>
        /// Returns false when no row matches userId and uid, whether or not that row is
        /// soft-deleted. AddOrUpdate relies on this false result to decide that it must insert.
        /// </summary>
        public bool Update(ISQLExecutor conn, OrderThirdCouponInfo data, bool updateDateTime = true)
        {
            if (updateDateTime)
            {
                data.UpdatedDateTime = DateTime.Now;
            }
            // The update only ever sets del, never clears it, and leaves createdDateTime alone, so
            // it never restores a soft-deleted coupon and keeps the first creation time.
            string sql =
              @"UPDATE thirdCouponInfo SET caption=@caption,code=@code,maxConsume=@maxConsume,minConsume=@minConsume,paymethodCode=@paymethodCode,promotionGroupUid=@promotionGroupUid,commonCouponItem=@commonCouponItem,
                   consumeDate=@consumeDate,cashierUid=@cashierUid,useScanAndConsumeMode=@useScanAndConsumeMode,pendingOrderUid=@pendingOrderUid,updatedDateTime=@updatedDateTime,del=CASE WHEN @del=1 THEN 1 ELSE del END WHERE userId=@userId AND uid=@uid ";
            return conn.ExecuteNonQuery(sql, CreateParameters(data)) > 0;
        }
        /// <summary>
        /// The del=0 filter makes this return false both for a missing row and for one that is
        /// already removed, so its update time is not bumped a second time.
        /// </summary>
        public bool Remove(ISQLExecutor conn, int userId, long uid)
        {
            string sql = "UPDATE thirdCouponInfo SET del=1,updatedDateTime=@updatedDateTime WHERE userId=@userId AND uid=@uid AND del=0 ";
            return conn.ExecuteNonQuery(sql,
                 CreateHostDbParameter("@userId", userId),
                 CreateHostDbParameter("@uid", uid),
                 CreateHostDbParameter("@updatedDateTime", DateTime.Now)
            ) > 0;
        }
        public bool Remove(ISQLExecutor conn, int userId, IEnumerable<long> uids)
        {
            // An empty list returns true without sending any SQL.
            if (uids == null || !uids.Any()) return true;
            string sql = "UPDATE thirdCouponInfo SET del=1,updatedDateTime=@updatedDateTime WHERE userId=@userId AND uid in (@uids) and del=0 ";
            return conn.ExecuteNonQuery(sql,
                 CreateHostDbParameter("@userId", userId),
                 CreateHostDbParameter("@uids", uids),
                 CreateHostDbParameter("@updatedDateTime", DateTime.Now)
            ) > 0;
        }
        public bool RemoveByPendingOrderUid(ISQLExecutor conn, int userId, long pendingOrderUid)
        {
            string sql = "UPDATE thirdCouponInfo SET del=1,updatedDateTime=@updatedDateTime WHERE userId=@userId AND pendingOrderUid=@pendingOrderUid AND del=0 ";
            return conn.ExecuteNonQuery(sql,
                 CreateHostDbParameter("@userId", userId),
                 CreateHostDbParameter("@pendingOrderUid", pendingOrderUid),
                 CreateHostDbParameter("@updatedDateTime", DateTime.Now)
            ) > 0;
        }
        public bool RemoveByPendingOrderUids(ISQLExecutor conn, int userId, IEnumerable<long> pendingOrderUids)
        {
            string sql = "UPDATE thirdCouponInfo SET del=1,updatedDateTime=@updatedDateTime WHERE userId=@userId AND pendingOrderUid in (@pendingOrderUids) AND del=0 ";
            return conn.ExecuteNonQuery(sql,
                 CreateHostDbParameter("@userId", userId),
                 CreateHostDbParameter("@pendingOrderUids", pendingOrderUids),
                 CreateHostDbParameter("@updatedDateTime", DateTime.Now)
            ) > 0;
        }
        /// <summary>
        /// Physically removes soft-deleted rows whose last update is at or before the cutoff,
        /// leaving recent deletions in place for sync. It returns false when nothing qualified.
        /// </summary>
        public bool DeleteByDel(ISQLExecutor conn, DateTime updatedDateTime)
        {
            string sql = "DELETE FROM thirdCouponInfo WHERE del=1 and updatedDateTime<=@updatedDateTime ";
            return conn.ExecuteNonQuery(sql,
                 CreateHostDbParameter("@updatedDateTime", updatedDateTime)
            ) > 0;
        }
        /// <summary>
        /// Replaces the coupon set of one pending order with the given list. It soft-deletes rows
        /// that are not in the list, hard-deletes rows whose uid is in the list, and then inserts
        /// the whole list with fresh timestamps. Example: stored uids {1,2,3} and a new list {2,4}
        /// leave uid 1 and uid 3 marked del=1, then delete uid 2, then insert uids 2 and 4. Only
        /// the result of the final insert is returned.
        /// </summary>
        public bool DeleteInsert(ISQLExecutor conn, int userId, long pendingOrderUid, IEnumerable<OrderThirdCouponInfo> thirdCoupons)
        {
            if (thirdCoupons == null)
            {
                thirdCoupons = new List<OrderThirdCouponInfo>();
            }
            // The Select is lazy, so it is evaluated again at each use against the same list.
            var uids = thirdCoupons.Select(i => i.Uid);
            // With an empty list there are no uids to exclude, so every live row of the order is
            // soft-deleted.
            DeleteByPendingOrderUid(conn, userId, pendingOrderUid, excludeUids: uids);
            if (thirdCoupons.Any())
            {
                // Hard-deleting the matching uids first stops the following insert from colliding
                // with existing rows that have the same uid.
                DeleteByPendingOrderUid(conn, userId, pendingOrderUid, false, includeUids: uids);
                return Add(conn, thirdCoupons);
            }
            return true;
        }
        /// <summary>
        /// Soft-delete mode uses excludeUids and hard-delete mode uses includeUids; each mode
        /// ignores the other list. With no uid list, either mode acts on every row of the pending
        /// order.
        /// </summary>
        internal bool DeleteByPendingOrderUid(ISQLExecutor conn, int userId, long pendingOrderUid, bool isLogicDel = true, IEnumerable<long> excludeUids = null, IEnumerable<long> includeUids = null)
        {
            // Only rows with del=0 are touched, so rows that were already soft-deleted keep their
            // earlier update time.
            if (isLogicDel)
            {
                string sql = "update thirdCouponInfo set del=1,updatedDateTime=@updatedDateTime where userId=@userId and pendingOrderUid= @pendingOrderUid and del=0 ";
                var list = new List<DbParameter>()
                {
                    CreateHostDbParameter("@userId",userId),
	                CreateHostDbParameter("@pendingOrderUid",pendingOrderUid),
                    CreateHostDbParameter("@updatedDateTime",DateTime.Now)
                };
                if (excludeUids != null && excludeUids.Any())
                {
                    sql += "and uid not in (@uids)";
                    list.Add(CreateHostDbParameter("@uids", excludeUids));
                }
                return conn.ExecuteNonQuery(sql, list.ToArray()) > 0;
            }
            else
            {
                string sql = "delete from thirdCouponInfo where userId=@userId and pendingOrderUid= @pendingOrderUid ";
                var list = new List<DbParameter>()
                {
                    CreateHostDbParameter("@userId",userId),
	                CreateHostDbParameter("@pendingOrderUid",pendingOrderUid) 
                };
                // Without this filter the hard delete would remove every row of the pending order,
                // including soft-deleted ones.
                if (includeUids != null && includeUids.Any())
                {
                    sql += "and uid in (@uids)";
                    list.Add(CreateHostDbParameter("@uids", includeUids));
                }
                return conn.ExecuteNonQuery(sql, list.ToArray()) > 0;
            }
        }
        /// <summary>
        /// Only live rows match, so a soft-deleted coupon reads as absent.
        /// </summary>
        public OrderThirdCouponInfo Get(ISQLExecutor conn, int userId, long uid)
        {
            string sql = "SELECT * FROM thirdCouponInfo WHERE userId=@userId AND uid=@uid AND del=0 ";
            DataTable dt = conn.GetDataTable(sql, CreateHostDbParameter("@userId", userId), CreateHostDbParameter("@uid", uid));
            return dt.FirstOrDefault(o => OrderThirdCouponInfo.Create(o));
        }
        /// <summary>
        /// Opens and disposes its own connection for this user and returns soft-deleted rows as
        /// well. Null or empty input yields an empty list without a query.
        /// </summary>
        public IEnumerable<OrderThirdCouponInfo> GetByUidsWithDel(int userId, IEnumerable<long> uids)
        {
            if (uids == null || uids.Count() == 0) return new List<OrderThirdCouponInfo>();
            using (var conn = CreateHostConn(userId))
            {
                string sql = "select * from thirdCouponInfo where uid in (@uids) and userId=@userId";
                DataTable dt = conn.GetDataTable(sql, CreateHostDbParameter("@userId", userId), CreateHostDbParameter("@uids", uids));
                return dt?.ToObjects(o => OrderThirdCouponInfo.Create(o));
            }
        }
        /// <summary>
        /// Includes soft-deleted rows, unlike GetUidsByPendingOrder.
        /// </summary>
        public IEnumerable<OrderThirdCouponInfo> GetByPendingOrderWithDel(ISQLExecutor conn, int userId, long pendingOrderUid)
        {
            string sql = "select * from thirdCouponInfo where pendingOrderUid=@pendingOrderUid and userId=@userId";
            DataTable dt = conn.GetDataTable(sql, CreateHostDbParameter("@userId", userId), CreateHostDbParameter("@pendingOrderUid", pendingOrderUid));
            return dt?.ToObjects(o => OrderThirdCouponInfo.Create(o));
        }
        public List<long> GetUidsByPendingOrder(ISQLExecutor conn, int userId, long pendingOrderUid)
        {
            string sql = "SELECT uid FROM thirdCouponInfo WHERE userId=@userId AND pendingOrderUid=@pendingOrderUid and del=0 ";
            DataTable dt = conn.GetDataTable(sql, CreateHostDbParameter("@userId", userId), CreateHostDbParameter("@pendingOrderUid", pendingOrderUid));
            return dt.ToObjects(o => o.GetValue<long>("uid"));
        }
        public List<long> GetUidsByPendingOrders(ISQLExecutor conn, int userId, IEnumerable<long> pendingOrderUids)
        {
            if (pendingOrderUids == null || !pendingOrderUids.Any())
            {
                return new List<long>();
            }
            string sql = "SELECT uid FROM thirdCouponInfo WHERE userId=@userId AND pendingOrderUid in (@pendingOrderUids) and del=0 ";
            DataTable dt = conn.GetDataTable(sql, CreateHostDbParameter("@userId", userId), CreateHostDbParameter("@pendingOrderUids", pendingOrderUids));
            return dt.ToObjects(o => o.GetValue<long>("uid"));
        }
        /// <summary>
        /// Stops at the first failure. Rows already written stay in place unless the caller's
        /// transaction is rolled back.
        /// </summary>
        public bool AddOrUpdate(ISQLExecutor conn, IEnumerable<OrderThirdCouponInfo> datas, bool updateDateTime = true)
        {
            foreach (var item in datas)
            {
                if (!AddOrUpdate(conn, item, updateDateTime))
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Tries Update first and inserts only when no row matched. Because Update ignores del, a
        /// soft-deleted row with the same uid is updated rather than inserted again.
        /// </summary>
        public bool AddOrUpdate(ISQLExecutor conn, OrderThirdCouponInfo config, bool updateDateTime = true)
        {
            if (!Update(conn, config, updateDateTime))
            {
                return Add(conn, config, updateDateTime);
            }
            return true;
        }
        public List<OrderThirdCouponInfo> GetListBySyncDateTime(ISQLExecutor conn, int userId, DateTime? syncDateTime, DateTime? endDateTime = null)
        {
            string sql;
            // With no sync point, the method returns a full snapshot of live rows only.
            if (syncDateTime == null || syncDateTime == DateTime.MinValue)
            {
                sql = "select * from thirdCouponInfo where userId=@userId and del=0";
            }
            else
            {
                // An incremental sync applies no del filter, so rows deleted since the last sync
                // are sent too and the receiver learns about the removal.
                sql = "select * from thirdCouponInfo where userId=@userId and updatedDateTime > @syncDateTime";
            }
            if (endDateTime != null)
            {
                // This caps the window at both ends. Example: a sync time of 10:00 and an end time
                // of 10:05 select rows updated after 10:00 and up to 10:05.
                sql += " and updatedDateTime <= @endDateTime";
            }
            // Both time parameters are always passed, even when the chosen SQL does not use
            // @syncDateTime or @endDateTime.
            DataTable dt = conn.GetDataTable(sql,
                 CreateHostDbParameter("@userId", userId),
                 CreateHostDbParameter("@syncDateTime", syncDateTime),
                 CreateHostDbParameter("@endDateTime", endDateTime));
            return dt.ToObjects(o => OrderThirdCouponInfo.Create(o));
        }

        /// <summary>
        /// 集群同步时调用
        /// </summary>
        public bool syncCluster(int userId, IEnumerable<OrderThirdCouponInfo> thirdCouponInfos)
        {
            // Applies incoming rows all-or-nothing inside one transaction on a connection this
            // method opens for the user.
            if (thirdCouponInfos == null || !thirdCouponInfos.Any())
            {
                return true;
            }
            using (var conn = CreateHostConn(userId))
            {
                using (var tran = conn.BeginTransaction())
                {
                    try
                    {
                        foreach (var info in thirdCouponInfos)
                        {
                            // Passing false keeps the incoming timestamps, so a later incremental
                            // sync compares the same times on every node.
                            if (!AddOrUpdate(tran, info, false))
                            {
                                // A row that can be neither updated nor inserted undoes every row
                                // applied so far in this call.
                                tran.Rollback();
                                return false;
                            }
                        }
                        tran.Commit();
                    }
                    catch (Exception ex)
                    {
                        // Any exception is logged, the transaction is rolled back, and false is
                        // returned instead of the exception propagating.
                        LoggerFactory.GetLogger().Error("保存列表失败！", ex);
                        tran.Rollback();
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
