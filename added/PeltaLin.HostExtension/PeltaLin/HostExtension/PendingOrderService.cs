using System.Collections.Generic;
using System.Linq;
using PeltaLin.Persistence;
using PendingOrder = PeltaLin.Domain.Objects.PendingOrder;
using PendingOrderItem = PeltaLin.Domain.Objects.PendingOrderItem;
using PendingOrderExtend = PeltaLin.Domain.Objects.PendingOrderExtend;
using PendingOrderPayment = PeltaLin.Domain.Objects.PendingOrderPayment;

namespace PeltaLin.HostExtension
{
    /// <summary>
    /// Orders and items by uid, as the Domain's order records (with their row versions and
    /// soft-delete flag), for the operation log; deleted orders (del = 1) only where asked.
    /// </summary>
    partial class PendingOrderService
    {
        public IEnumerable<PendingOrder> GetPendingOrderByUids(int userId, IEnumerable<long> pendingOrderUids)
        {
            return GetPendingOrderByUids(userId, pendingOrderUids, false);
        }

        public IEnumerable<PendingOrder> GetPendingOrderByUidsWithDel(int userId, IEnumerable<long> pendingOrderUids)
        {
            return GetPendingOrderByUids(userId, pendingOrderUids, true);
        }

        private IEnumerable<PendingOrder> GetPendingOrderByUids(int userId, IEnumerable<long> pendingOrderUids, bool withDel)
        {
            if (pendingOrderUids == null || !pendingOrderUids.Any())
            {
                return new List<PendingOrder>();
            }
            string sql = "select * from pendingOrder where userId = @userId and uid in (@uids)" + (withDel ? "" : " and del = 0");
            using (var conn = CreateHostConn(userId))
            {
                return conn.GetDataTable(sql, CreateHostDbParameter("@userId", userId), CreateHostDbParameter("@uids", pendingOrderUids.Distinct().ToList()))
                    .ToObjects(PendingOrder.Create);
            }
        }

        public IEnumerable<PendingOrderItem> GetOrderItemsByPendingOrderUids(ISQLExecutor conn, int userId, IEnumerable<long> pendingOrderUids)
        {
            if (pendingOrderUids == null || !pendingOrderUids.Any())
            {
                return new List<PendingOrderItem>();
            }
            string sql = "select * from pendingOrderItem where userId = @userId and pendingOrderUid in (@uids)";
            return conn.GetDataTable(sql, CreateHostDbParameter("@userId", userId), CreateHostDbParameter("@uids", pendingOrderUids.Distinct().ToList()))
                .ToObjects(PendingOrderItem.Create);
        }
    
        /// <summary>
        /// The order's row (with its version and soft-delete flag), or null when it is not stored.
        /// </summary>
        public PendingOrder GetPendingOrderVersion(ISQLExecutor conn, int userId, long pendingOrderUid)
        {
            string sql = "select * from pendingOrder where userId = @userId and uid = @uid";
            return conn.GetDataTable(sql, CreateHostDbParameter("@userId", userId), CreateHostDbParameter("@uid", pendingOrderUid))
                .FirstOrDefault(PendingOrder.Create);
        }

        /// <summary>
        /// True when the orders of the table sessions were paid with more than one pay method.
        /// </summary>
        public bool hasMultiPayment(ISQLExecutor conn, int userId, IEnumerable<long> tableStatusUids)
        {
            string sql = @"select count(distinct p.payMethodCode) from pendingOrderPayment p
 inner join pendingOrder o on o.uid = p.pendingOrderUid
 where o.userId = @userId and o.tableStatusUid in (@uids) and o.del = 0";
            var count = conn.ExecuteScalar(sql, CreateHostDbParameter("@userId", userId), CreateHostDbParameter("@uids", tableStatusUids.Distinct().ToList()));
            return System.Convert.ToInt64(count ?? 0) > 1;
        }

        /// <summary>
        /// True when one of the orders came from scan-code (self-service) ordering.
        /// </summary>
        public bool hasScanCouponOrder(ISQLExecutor conn, int userId, IEnumerable<long> pendingOrderUids)
        {
            string sql = "select count(1) from pendingOrder where userId = @userId and uid in (@uids) and sourceType in (@sourceTypes) and del = 0";
            var sourceTypes = new List<int> { (int)PendingOrderSourceType.SelfServiceOrder, (int)PendingOrderSourceType.SelfServicePrePayOrder };
            var count = conn.ExecuteScalar(sql, CreateHostDbParameter("@userId", userId), CreateHostDbParameter("@uids", pendingOrderUids.Distinct().ToList()), CreateHostDbParameter("@sourceTypes", sourceTypes));
            return System.Convert.ToInt64(count ?? 0) > 0;
        }
    
        /// <summary>
        /// The tables of the orders, deleted ones included.
        /// </summary>
        public IEnumerable<long> GetTableUidsWithDel(int userId, IEnumerable<long> pendingOrderUids)
        {
            if (pendingOrderUids == null || !pendingOrderUids.Any())
            {
                return new List<long>();
            }
            string sql = "select distinct tableUid from pendingOrder where userId = @userId and uid in (@uids)";
            using (var conn = CreateHostConn(userId))
            {
                return conn.GetDataTable(sql, CreateHostDbParameter("@userId", userId), CreateHostDbParameter("@uids", pendingOrderUids.Distinct().ToList()))
                    .ToObjects(row => row.GetValue<long>("tableUid"));
            }
        }
    
        /// <summary>
        /// The live orders with their items and payments, as the Domain's records.
        /// </summary>
        public IEnumerable<PendingOrderExtend> GetOrders(int userId, IEnumerable<long> pendingOrderUids)
        {
            if (pendingOrderUids == null || !pendingOrderUids.Any())
            {
                return new List<PendingOrderExtend>();
            }
            using (var conn = CreateHostConn(userId))
            {
                return GetOrderExtends(conn, userId, "uid in (@uids)", CreateHostDbParameter("@uids", pendingOrderUids.Distinct().ToList()));
            }
        }

        /// <summary>
        /// The live orders of a table.
        /// </summary>
        public IEnumerable<PendingOrderExtend> GetOrders(int userId, long tableUid)
        {
            using (var conn = CreateHostConn(userId))
            {
                return GetOrderExtends(conn, userId, "tableUid = @tableUid", CreateHostDbParameter("@tableUid", tableUid));
            }
        }

        /// <summary>
        /// The live order of a table session, or null.
        /// </summary>
        public PendingOrderExtend GetOrderExtendByTableStatusUid(int userId, long tableStatusUid)
        {
            using (var conn = CreateHostConn(userId))
            {
                return GetOrderExtends(conn, userId, "tableStatusUid = @tableStatusUid", CreateHostDbParameter("@tableStatusUid", tableStatusUid)).FirstOrDefault();
            }
        }

        /// <summary>
        /// The order (deleted or not) with its items and payments, or null.
        /// </summary>
        public PendingOrderExtend GetOrderByPendingOrderUid(int userId, long pendingOrderUid)
        {
            using (var conn = CreateHostConn(userId))
            {
                return GetOrderExtends(conn, userId, "uid = @uid", CreateHostDbParameter("@uid", pendingOrderUid), true).FirstOrDefault();
            }
        }

        private List<PendingOrderExtend> GetOrderExtends(ISQLExecutor conn, int userId, string where, System.Data.Common.DbParameter parameter, bool withDel = false)
        {
            string orderWhere = "userId = @userId and " + where + (withDel ? "" : " and del = 0");
            var userParameter = CreateHostDbParameter("@userId", userId);
            var orders = conn.GetDataTable("select * from pendingOrder where " + orderWhere, userParameter, parameter).ToObjects(PendingOrder.Create);
            var items = conn.GetDataTable("select * from pendingOrderItem where pendingOrderUid in (select uid from pendingOrder where " + orderWhere + ")", userParameter, parameter).ToObjects(PendingOrderItem.Create);
            var payments = conn.GetDataTable("select * from pendingOrderPayment where pendingOrderUid in (select uid from pendingOrder where " + orderWhere + ")", userParameter, parameter).ToObjects(PendingOrderPayment.Create);
            return orders.Select(order => new PendingOrderExtend
            {
                Order = order,
                Items = items.Where(i => i.PendingOrderUid == order.Uid).ToList(),
                Payments = payments.Where(i => i.PendingOrderUid == order.Uid).ToList()
            }).ToList();
        }

        /// <summary>
        /// True when the table session still has the live order.
        /// </summary>
        public bool hasPendingOrder(ISQLExecutor conn, int userId, long tableStatusUid, long pendingOrderUid)
        {
            var count = conn.ExecuteScalar("select count(1) from pendingOrder where userId = @userId and tableStatusUid = @tableStatusUid and uid = @uid and del = 0",
                CreateHostDbParameter("@userId", userId), CreateHostDbParameter("@tableStatusUid", tableStatusUid), CreateHostDbParameter("@uid", pendingOrderUid));
            return System.Convert.ToInt64(count ?? 0) > 0;
        }

        /// <summary>
        /// True when the order is stored and not deleted.
        /// </summary>
        public bool hasPendingOrder(ISQLExecutor conn, int userId, long pendingOrderUid)
        {
            var count = conn.ExecuteScalar("select count(1) from pendingOrder where userId = @userId and uid = @uid and del = 0",
                CreateHostDbParameter("@userId", userId), CreateHostDbParameter("@uid", pendingOrderUid));
            return System.Convert.ToInt64(count ?? 0) > 0;
        }

        /// <summary>
        /// The highest order number given on the day of createDateTime (0 when none).
        /// </summary>
        public int GetMaxOrderNo(ISQLExecutor conn, int userId, System.DateTime createDateTime)
        {
            var count = conn.ExecuteScalar("select max(orderNo) from pendingOrder where userId = @userId and createdDateTime >= @dayStart and createdDateTime < @dayEnd",
                CreateHostDbParameter("@userId", userId), CreateHostDbParameter("@dayStart", createDateTime.Date), CreateHostDbParameter("@dayEnd", createDateTime.Date.AddDays(1)));
            return count == null || count is System.DBNull ? 0 : System.Convert.ToInt32(count);
        }
    
        /// <summary>
        /// Removes orders (with their items and payments) that were finished or never confirmed
        /// and were last changed before the date: state Finish, or a soft-deleted row.
        /// </summary>
        public bool DeleteDirtyData(ISQLExecutor conn, System.DateTime updatedBefore)
        {
            const string orders = "select uid from pendingOrder where updatedDateTime < @updatedBefore and (state = @finish or del = 1)";
            var before = CreateHostDbParameter("@updatedBefore", updatedBefore);
            var finish = CreateHostDbParameter("@finish", (short)PendingOrderState.Finish);
            conn.ExecuteNonQuery("delete from pendingOrderItem where pendingOrderUid in (" + orders + ")", before, finish);
            conn.ExecuteNonQuery("delete from pendingOrderPayment where pendingOrderUid in (" + orders + ")", before, finish);
            return conn.ExecuteNonQuery("delete from pendingOrder where updatedDateTime < @updatedBefore and (state = @finish or del = 1)", before, finish) >= 0;
        }

        /// <summary>
        /// Removes the soft-deleted orders (with their items and payments) last changed before the
        /// date.
        /// </summary>
        public bool DeletePendingOrderByDel(ISQLExecutor conn, System.DateTime updatedBefore)
        {
            const string orders = "select uid from pendingOrder where del = 1 and updatedDateTime < @updatedBefore";
            var before = CreateHostDbParameter("@updatedBefore", updatedBefore);
            conn.ExecuteNonQuery("delete from pendingOrderItem where pendingOrderUid in (" + orders + ")", before);
            conn.ExecuteNonQuery("delete from pendingOrderPayment where pendingOrderUid in (" + orders + ")", before);
            return conn.ExecuteNonQuery("delete from pendingOrder where del = 1 and updatedDateTime < @updatedBefore", before) >= 0;
        }

        /// <summary>
        /// Removes refund records last synced (updated) before the date.
        /// </summary>
        public bool DeletePendingOrderRefundItemsBySyncDateTime(ISQLExecutor conn, System.DateTime syncedBefore)
        {
            return conn.ExecuteNonQuery("delete from pendingOrderRefundItem where updatedDateTime < @syncedBefore", CreateHostDbParameter("@syncedBefore", syncedBefore)) >= 0;
        }
    
        /// <summary>
        /// The open amount of each table session: the total of its live orders not yet finished
        /// (those changed since updatedSince when it is given), keyed by the session's uid.
        /// </summary>
        public Dictionary<long, decimal> GetTotalAmountByUserId(int userId, System.DateTime? updatedSince)
        {
            var parameters = new List<System.Data.Common.DbParameter>
            {
                CreateHostDbParameter("@userId", userId),
                CreateHostDbParameter("@finish", (short)PendingOrderState.Finish)
            };
            string sql = "select tableStatusUid, sum(totalAmount) as totalAmount from pendingOrder where userId = @userId and state <> @finish and del = 0 and tableStatusUid > 0";
            if (updatedSince.HasValue)
            {
                sql += " and updatedDateTime >= @updatedSince";
                parameters.Add(CreateHostDbParameter("@updatedSince", updatedSince.Value));
            }
            sql += " group by tableStatusUid";
            using (var conn = CreateHostConn(userId))
            {
                var result = new Dictionary<long, decimal>();
                foreach (System.Data.DataRow row in conn.GetDataTable(sql, parameters.ToArray()).Rows)
                {
                    result[row.GetValue<long>("tableStatusUid")] = row.GetValue<decimal>("totalAmount");
                }
                return result;
            }
        }
    }
}
