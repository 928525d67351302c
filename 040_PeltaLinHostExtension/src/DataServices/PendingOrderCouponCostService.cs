/*
 * Reads and writes pendingOrderCouponCost rows, almost always scoped by userId, on an ISQLExecutor
 * the caller passes in; syncCluster and GetByUidsWithDel instead open their own connection.
 * Removal is mostly soft: del is set to 1 and updatedDateTime is restamped, and most reads filter
 * on del=0. The incremental read in GetListBySyncDateTime and GetByUidsWithDel also return flagged
 * rows, so deletions can travel with a sync. DeleteByDel and the hard branch of
 * DeleteByPendingOrderUid remove rows physically. AddOrUpdate tries an UPDATE first and INSERTs
 * only when no row matched.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.HostExtension.Common;
using PeltaLin.Persistence;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;

namespace PeltaLin.HostExtension.DataServices
{
    public class PendingOrderCouponCostService : BaseDataService
    {
        public DbParameter[] CreateParameters(PendingOrderCouponCost data, String suff = "")
        {
            return new DbParameter[]{ CreateHostDbParameter("@uid" + suff,data.Uid,false),
			CreateHostDbParameter("@userId" + suff,data.UserId,false),
			CreateHostDbParameter("@promotionCoupon" + suff,data.PromotionCouponStr),
			CreateHostDbParameter("@consumeDate" + suff,data.ConsumeDate,false),
			CreateHostDbParameter("@cashierUid" + suff,data.CashierUid,false),
			CreateHostDbParameter("@pendingOrderUid" + suff,data.PendingOrderUid,false),
			CreateHostDbParameter("@tableUid" + suff,data.TableUid,false),
			CreateHostDbParameter("@consumeBatchId" + suff,data.ConsumeBatchId,false),
			CreateHostDbParameter("@unpaidAmount" + suff,data.UnpaidAmount,false),
			CreateHostDbParameter("@paidAmount" + suff,data.PaidAmount,false),
			CreateHostDbParameter("@createdDateTime" + suff,data.CreatedDateTime,false),
			CreateHostDbParameter("@updatedDateTime" + suff,data.UpdatedDateTime,false),
			CreateHostDbParameter("@del" + suff,data.Del,false),
			CreateHostDbParameter("@sourceType" + suff,data.SourceType,false)
			};
        }

        /// <summary>
        /// A null or empty list returns true without any database call.
        /// </summary>
        public Boolean Add(ISQLExecutor conn, IEnumerable<PendingOrderCouponCost> couponCosts, Boolean updateDateTime = true)
        {
            if (couponCosts == null || !couponCosts.Any())
            {
                return true;
            }
            if (updateDateTime)
            {
                // All rows get the same timestamp, and it is written onto the caller's objects
                // before the insert.
                var now = DateTime.Now;
                foreach (var i in couponCosts)
                {
                    i.CreatedDateTime = now;
                    i.UpdatedDateTime = now;
                }
            }
            return BatchAdd(conn, "pendingOrderCouponCost", couponCosts, CreateParameters);
        }

        /// <summary>
        /// Returns true when the INSERT affected at least one row.
        /// </summary>
        public Boolean Add(ISQLExecutor conn, PendingOrderCouponCost data, Boolean updateDateTime = true)
        {
            if (updateDateTime)
            {
                var now = DateTime.Now;
                data.CreatedDateTime = now;
                data.UpdatedDateTime = now;
            }
            String sql = @"INSERT INTO pendingOrderCouponCost (uid,userId,promotionCoupon,consumeDate,cashierUid,pendingOrderUid,tableUid,consumeBatchId,unpaidAmount,paidAmount,createdDateTime,updatedDateTime,del,sourceType)
                                  VALUES (@uid,@userId,@promotionCoupon,@consumeDate,@cashierUid,@pendingOrderUid,@tableUid,@consumeBatchId,@unpaidAmount,@paidAmount,@createdDateTime,@updatedDateTime,@del,@sourceType);";

            var i = conn.ExecuteNonQuery(sql, CreateParameters(data));

            return i > 0;
        }

        /// <summary>
        /// The update does not touch createdDateTime. It can set del=1 but never clears it, so a row
        /// already marked del=1 keeps that flag while its other columns are overwritten.
        /// </summary>
        public Boolean Update(ISQLExecutor conn, PendingOrderCouponCost data, Boolean updateDateTime = true)
        {
            if (updateDateTime)
            {
                // Set on the object before CreateParameters runs, so the stored updatedDateTime
                // matches the caller's object.
                data.UpdatedDateTime = DateTime.Now;
            }
            // The WHERE has no del condition, so a soft-deleted row still matches and is updated
            // here; AddOrUpdate then treats it as found and inserts nothing.
            String sql = @"UPDATE pendingOrderCouponCost SET promotionCoupon=@promotionCoupon,consumeDate=@consumeDate,cashierUid=@cashierUid,pendingOrderUid=@pendingOrderUid,del=CASE WHEN @del=1 THEN 1 ELSE del END
                            ,tableUid=@tableUid,consumeBatchId=@consumeBatchId,unpaidAmount=@unpaidAmount,paidAmount=@paidAmount,updatedDateTime=@updatedDateTime,sourceType=@sourceType 
                            WHERE userId=@userId AND uid=@uid ";

            var i = conn.ExecuteNonQuery(sql, CreateParameters(data));

            return i > 0;
        }

        /// <summary>
        /// The del=0 condition makes this return false when the row is missing or already flagged.
        /// </summary>
        public Boolean Remove(ISQLExecutor conn, Int32 userId, long uid)
        {
            String sql = @"UPDATE pendingOrderCouponCost SET del=1,updatedDateTime=@updatedDateTime WHERE userId=@userId AND uid=@uid AND del=0 ";

            return conn.ExecuteNonQuery(sql, CreateHostDbParameter("@userId", userId), CreateHostDbParameter("@uid", uid), CreateHostDbParameter("@updatedDateTime", DateTime.Now)) > 0;
        }

        /// <summary>
        /// A null or empty uid list returns true without touching the table.
        /// </summary>
        public Boolean Remove(ISQLExecutor conn, Int32 userId, IEnumerable<long> uids)
        {
            if (uids == null || !uids.Any())
            {
                return true;
            }
            String sql = @"UPDATE pendingOrderCouponCost SET del=1,updatedDateTime=@updatedDateTime WHERE userId=@userId AND uid in (@uids) and del=0 ";

            return conn.ExecuteNonQuery(sql, CreateHostDbParameter("@userId", userId), CreateHostDbParameter("@uids", uids), CreateHostDbParameter("@updatedDateTime", DateTime.Now)) > 0;
        }

        /// <summary>
        /// Flags every live coupon-cost row of one pending order.
        /// </summary>
        public Boolean RemoveByPendingOrderUid(ISQLExecutor conn, Int32 userId, long pendingOrderUid)
        {
            String sql = @"UPDATE pendingOrderCouponCost SET del=1,updatedDateTime=@updatedDateTime WHERE userId=@userId AND pendingOrderUid=@pendingOrderUid AND del=0 ";

            return conn.ExecuteNonQuery(sql, CreateHostDbParameter("@userId", userId), CreateHostDbParameter("@pendingOrderUid", pendingOrderUid), CreateHostDbParameter("@updatedDateTime", DateTime.Now)) > 0;
        }

        public Boolean RemoveByPendingOrderUids(ISQLExecutor conn, Int32 userId, IEnumerable<long> pendingOrderUids)
        {
            String sql = @"UPDATE pendingOrderCouponCost SET del=1,updatedDateTime=@updatedDateTime WHERE userId=@userId AND pendingOrderUid in (@pendingOrderUids) AND del=0 ";

            return conn.ExecuteNonQuery(sql, CreateHostDbParameter("@userId", userId), CreateHostDbParameter("@pendingOrderUids", pendingOrderUids), CreateHostDbParameter("@updatedDateTime", DateTime.Now)) > 0;
        }

        /// <summary>
        /// 传入的 updatedDateTime 值应该是同步上来的 querystring 中的syncDateTime
        /// </summary>
        public Boolean DeleteByDel(ISQLExecutor conn, DateTime updatedDateTime)
        {
            // Not scoped by userId: it purges flagged rows of every user stamped at or before the
            // given time. Rows flagged later survive until a later purge.
            String sql = @"DELETE FROM pendingOrderCouponCost WHERE del=1 and updatedDateTime<=@updatedDateTime ";

            return conn.ExecuteNonQuery(sql, CreateHostDbParameter("@updatedDateTime", updatedDateTime)) > 0;
        }


        /// <param name="couponCosts">传入list去除，表示删除所有该pendingOrderUid的记录</param>
        public Boolean DeleteInsert(ISQLExecutor conn, Int32 userId, long pendingOrderUid, IEnumerable<PendingOrderCouponCost> couponCosts)
        {
            //删除已同步到服务器的id， 并传入新的insert
            if (couponCosts == null)
            {
                // A null list is treated as empty, so only the soft delete of all the order's live
                // rows runs.
                couponCosts = new List<PendingOrderCouponCost>();
            }
            // A deferred Select, evaluated again by each call that reads it.
            var includeUids = couponCosts.Select(i => i.Uid);
            // Passed in the excludeUids slot: soft-deletes the order's live rows whose uid is not
            // in the new list. Example: stored {1,2,3}, new {2,4} flags 1 and 3.
            DeleteByPendingOrderUid(conn, userId, pendingOrderUid, true, includeUids, null);
            if (couponCosts.Any())
            {
                // Passed in the includeUids slot: hard-deletes rows whose uid is in the new list,
                // so the Add below can insert them again. In the example it removes 2, then
                // inserts 2 and 4. Only Add's result is returned; both delete results are ignored.
                DeleteByPendingOrderUid(conn, userId, pendingOrderUid, false, null, includeUids);
                return Add(conn, couponCosts, true);
            }
            return true;
        }

        /// <summary>
        /// isLogicDel picks soft or hard delete. excludeUids is read only by the soft branch, and
        /// includeUids only by the hard branch.
        /// </summary>
        internal Boolean DeleteByPendingOrderUid(ISQLExecutor conn, Int32 userId, long pendingOrderUid, Boolean isLogicDel = true, IEnumerable<long> excludeUids = null, IEnumerable<long> includeUids = null)
        {
            //每次修改都增加了一个logdel，导致重复删除。增加del=0的条件。
            if (isLogicDel)
            {
                String sql = @"update pendingOrderCouponCost set del=1,updatedDateTime=@updatedDateTime where userId=@userId and pendingOrderUid= @pendingOrderUid and del=0 ";
                var list = new List<DbParameter>() { CreateHostDbParameter("@userId", userId), CreateHostDbParameter("@pendingOrderUid", pendingOrderUid), CreateHostDbParameter("@updatedDateTime", DateTime.Now) };
                // With no exclusions, every live row of the order is flagged.
                if (excludeUids != null && excludeUids.Any())
                {
                    // The trailing space in the base SQL keeps this appended clause valid.
                    sql += "and uid not in (@uids)";
                    list.Add(CreateHostDbParameter("@uids", excludeUids));
                }
                return conn.ExecuteNonQuery(sql, list.ToArray()) > 0;
            }
            else
            {
                var sql = "delete from pendingOrderCouponCost where userId=@userId and pendingOrderUid= @pendingOrderUid ";
                var list = new List<DbParameter>() { CreateHostDbParameter("@userId", userId), CreateHostDbParameter("@pendingOrderUid", pendingOrderUid) };
                // With no inclusions, every row of the order is hard-deleted, including flagged
                // ones.
                if (includeUids != null && includeUids.Any())
                {
                    sql += "and uid in (@uids)";
                    list.Add(CreateHostDbParameter("@uids", includeUids));
                }
                return conn.ExecuteNonQuery(sql, list.ToArray()) > 0;
            }
        }

        /// <summary>
        /// Moves the live rows of the given pending orders to another table. Restamping
        /// updatedDateTime makes them show up in the next GetListBySyncDateTime after that time.
        /// </summary>
        public Boolean UpdateByHuanTai(ISQLExecutor conn, Int32 userId, String updatedBy, List<long> pendingOrderUids, long tableUid)
        {
            String sql = @"update pendingOrderCouponCost set tableUid=@tableUid,updatedDateTime=@updatedDateTime where userId=@userId and pendingOrderUid in (@pendingOrderUids) and del=0 ";
            var parameters = new DbParameter[]{CreateHostDbParameter("@pendingOrderUids",pendingOrderUids),CreateHostDbParameter("@tableUid",tableUid),CreateHostDbParameter("@userId",userId),
			CreateHostDbParameter("@updatedDateTime", DateTime.Now)};
            var result = conn.ExecuteNonQuery(sql, parameters) > 0;
            return result;
        }

        /// <summary>
        /// Only a non-deleted row is returned; the first row of the result is mapped.
        /// </summary>
        public PendingOrderCouponCost Get(ISQLExecutor conn, Int32 userId, long uid)
        {
            String sql = @"SELECT * FROM pendingOrderCouponCost WHERE userId=@userId AND uid=@uid AND del=0 ";

            var dt = conn.GetDataTable(sql, CreateHostDbParameter("@userId", userId), CreateHostDbParameter("@uid", uid));

            return dt.FirstOrDefault(o => PendingOrderCouponCost.Create(o));
        }

        /// <summary>
        /// Includes flagged rows. A null or empty list returns an empty list without opening a
        /// connection.
        /// </summary>
        public IEnumerable<PendingOrderCouponCost> GetByUidsWithDel(Int32 userId, IEnumerable<long> uids)
        {
            if (uids == null || uids.Count() == 0) return new List<PendingOrderCouponCost>();
            using (var conn = CreateHostConn(userId))
            {
                String sql = @"select * from pendingOrderCouponCost where uid in (@uids) and userId=@userId";

                var dt = conn.GetDataTable(sql, CreateHostDbParameter("@userId", userId), CreateHostDbParameter("@uids", uids));

                // ToObjects yields a List, as GetByPendingOrders' return type shows, so rows are
                // mapped before the using block disposes the connection.
                return dt?.ToObjects(o => PendingOrderCouponCost.Create(o));
            }
        }

        public List<PendingOrderCouponCost> GetByPendingOrders(ISQLExecutor conn, Int32 userId, IEnumerable<long> pendingOrderUids)
        {
            String sql = @"SELECT * FROM pendingOrderCouponCost WHERE userId=@userId AND pendingOrderUid in (@pendingOrderUids) and del=0 ";

            var dt = conn.GetDataTable(sql, CreateHostDbParameter("@userId", userId), CreateHostDbParameter("@pendingOrderUids", pendingOrderUids));

            return dt.ToObjects(o => PendingOrderCouponCost.Create(o));
        }

        /// <summary>
        /// Returns only the uids of non-deleted rows of one pending order.
        /// </summary>
        public List<long> GetUidsByPendingOrder(ISQLExecutor conn, Int32 userId, long pendingOrderUid)
        {
            String sql = @"SELECT uid FROM pendingOrderCouponCost WHERE userId=@userId AND pendingOrderUid=@pendingOrderUid and del=0 ";

            var dt = conn.GetDataTable(sql, CreateHostDbParameter("@userId", userId), CreateHostDbParameter("@pendingOrderUid", pendingOrderUid));

            return dt.ToObjects(o => o.GetValue<long>("uid"));
        }

        public List<long> GetUidsByPendingOrders(ISQLExecutor conn, Int32 userId, IEnumerable<long> pendingOrderUids)
        {
            // Empty input short-circuits before the database call.
            if (pendingOrderUids == null || !pendingOrderUids.Any())
            {
                return new List<long>();
            }
            String sql = @"SELECT uid FROM pendingOrderCouponCost WHERE userId=@userId AND pendingOrderUid in (@pendingOrderUids) and del=0 ";

            var dt = conn.GetDataTable(sql, CreateHostDbParameter("@userId", userId), CreateHostDbParameter("@pendingOrderUids", pendingOrderUids));

            return dt.ToObjects(o => o.GetValue<long>("uid"));
        }

        /// <summary>
        /// Stops at the first failed row. Rows already written stay unless the caller's executor is
        /// a transaction that it rolls back.
        /// </summary>
        public Boolean AddOrUpdate(ISQLExecutor conn, IEnumerable<PendingOrderCouponCost> datas, Boolean updateDateTime = true)
        {
            foreach (var psn in datas)
            {
                if (!AddOrUpdate(conn, psn, updateDateTime))
                {
                    return false;
                }
            }
            return true;
        }

        public Boolean AddOrUpdate(ISQLExecutor conn, PendingOrderCouponCost data, Boolean updateDateTime = true)
        {
            // Update reports false only when no row with that userId and uid exists; only then is
            // an insert attempted.
            return Update(conn, data, updateDateTime) ? true : Add(conn, data, updateDateTime);
        }

        public List<PendingOrderCouponCost> GetListBySyncDateTime(ISQLExecutor conn, Int32 userId, DateTime? syncDateTime, DateTime? endDateTime = null)
        {
            String sql = null;
            // No prior sync (null or MinValue) gives a full snapshot of live rows only.
            if ((syncDateTime == null) || syncDateTime == DateTime.MinValue)
            {
                sql = @"select * from pendingOrderCouponCost where userId=@userId and del=0";
            }
            else
            {
                // Incremental mode also returns rows with del=1, so the receiver learns about
                // deletions.
                sql = @"select * from pendingOrderCouponCost where userId=@userId and updatedDateTime > @syncDateTime";
            }
            if (endDateTime != null)
            {
                // Caps the window. Example: sync 10:00 and end 10:05 select rows with 10:00 <
                // updatedDateTime ≤ 10:05.
                sql += " and updatedDateTime <= @endDateTime";
            }
            // All three parameters are always supplied, even when the SQL does not reference one.
            var dt = conn.GetDataTable(sql, CreateHostDbParameter("@userId", userId), CreateHostDbParameter("@syncDateTime", syncDateTime), CreateHostDbParameter("@endDateTime", endDateTime));

            return dt.ToObjects(o => PendingOrderCouponCost.Create(o));
        }

        /// <summary>
        /// Applies incoming rows in one transaction on its own connection. Passing false keeps the
        /// timestamps the rows arrived with.
        /// </summary>
        public bool syncCluster(Int32 userId, IEnumerable<PendingOrderCouponCost> couponCosts)
        {
            if (couponCosts == null || !couponCosts.Any())
            {
                return true;
            }
            using (var conn = CreateHostConn(userId))
            {
                using (var transaction = conn.BeginTransaction())
                {
                    try
                    {
                        foreach (var pocc in couponCosts)
                        {
                            // A single row failing to update or insert rolls back every row of
                            // this batch.
                            if (!AddOrUpdate(transaction, pocc, false))
                            {
                                transaction.Rollback();
                                return false;
                            }
                        }

                        transaction.Commit();
                    }
                    catch (Exception ex)
                    {
                        LoggerFactory.GetLogger().Error("保存列表失败！", ex);

                        // An exception also rolls back the whole batch and is reported as false.
                        transaction.Rollback();
                        return false;
                    }
                }
            }

            return true;
        }
    }
}
