/*
 * Reads orders, items, payments and sessions for one userId on a connection the caller already
 * holds, mapping rows into the Domain's records. Order and session reads keep only rows with del =
 * 0; item and payment reads have no such filter. The list reads go through an in-clause with a
 * list parameter. An empty or null list either returns no rows or skips the query.
 */
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Persistence;
using PendingOrder = PeltaLin.Domain.Objects.PendingOrder;
using PendingOrderExtend = PeltaLin.Domain.Objects.PendingOrderExtend;
using PendingOrderItem = PeltaLin.Domain.Objects.PendingOrderItem;
using PendingOrderPayment = PeltaLin.Domain.Objects.PendingOrderPayment;
using TableStatus = PeltaLin.Domain.Objects.TableStatus;

namespace PeltaLin.HostExtension
{
    /// <summary>
    /// The live rows (not soft-deleted) the sync dto builder (ChangeTableStatusAndPendingOrderSimpleService)
    /// reads on its open connection, as the Domain's records.
    /// </summary>
    partial class PendingOrderService
    {
        public PendingOrder GetPendingOrderByUid(ISQLExecutor conn, int userId, long pendingOrderUid)
        {
            return conn.GetDataTable("select * from pendingOrder where userId = @userId and uid = @uid and del = 0",
                CreateHostDbParameter("@userId", userId), CreateHostDbParameter("@uid", pendingOrderUid)).FirstOrDefault(PendingOrder.Create);
        }

        public List<PendingOrder> GetPendingOrderByUids(ISQLExecutor conn, int userId, IEnumerable<long> pendingOrderUids)
        {
            // Duplicate uids are removed by SelectIn, and a null or empty list yields an empty
            // result.
            return SelectIn(conn, "pendingOrder", "uid", userId, pendingOrderUids, " and del = 0").ToObjects(PendingOrder.Create).ToList();
        }

        public PendingOrder GetPendingOrderByTableStatusUid(ISQLExecutor conn, int userId, long tableStatusUid)
        {
            return conn.GetDataTable("select * from pendingOrder where userId = @userId and tableStatusUid = @tableStatusUid and del = 0",
                CreateHostDbParameter("@userId", userId), CreateHostDbParameter("@tableStatusUid", tableStatusUid)).FirstOrDefault(PendingOrder.Create);
        }

        public List<PendingOrder> GetPendingOrderByTableStatusUids(ISQLExecutor conn, int userId, IEnumerable<long> tableStatusUids)
        {
            return SelectIn(conn, "pendingOrder", "tableStatusUid", userId, tableStatusUids, " and del = 0").ToObjects(PendingOrder.Create).ToList();
        }

        public PendingOrderExtend GetOrderExtendByTableStatusUid(ISQLExecutor conn, int userId, long tableStatusUid)
        {
            return GetOrderExtends(conn, userId, "tableStatusUid = @tableStatusUid", CreateHostDbParameter("@tableStatusUid", tableStatusUid)).FirstOrDefault();
        }

        public List<PendingOrderExtend> GetOrderExtendByTableStatusUids(ISQLExecutor conn, int userId, IEnumerable<long> tableStatusUids)
        {
            // An empty or null list returns at once, with no query.
            if (tableStatusUids == null || !tableStatusUids.Any())
            {
                return new List<PendingOrderExtend>();
            }
            return GetOrderExtends(conn, userId, "tableStatusUid in (@tableStatusUids)", CreateHostDbParameter("@tableStatusUids", tableStatusUids.Distinct().ToList()));
        }

        /// <summary>
        /// The live order with its items and payments, or null.
        /// </summary>
        public PendingOrderExtend GetOrder(ISQLExecutor conn, int userId, long pendingOrderUid)
        {
            return GetOrderExtends(conn, userId, "uid = @uid", CreateHostDbParameter("@uid", pendingOrderUid)).FirstOrDefault();
        }

        /// <summary>
        /// No del filter is applied, so deleted lines come back too.
        /// </summary>
        public List<PendingOrderItem> GetOrderItemsByUids(ISQLExecutor conn, int userId, IEnumerable<long> pendingOrderItemUids)
        {
            return SelectIn(conn, "pendingOrderItem", "uid", userId, pendingOrderItemUids, "").ToObjects(PendingOrderItem.Create).ToList();
        }

        public List<PendingOrderPayment> GetOrderPaymemtsByPendingOrderUid(ISQLExecutor conn, int userId, long pendingOrderUid)
        {
            return SelectIn(conn, "pendingOrderPayment", "pendingOrderUid", userId, new[] { pendingOrderUid }, "").ToObjects(PendingOrderPayment.Create).ToList();
        }

        /// <summary>
        /// The payments taken on the sessions themselves (those of no order).
        /// </summary>
        public List<PendingOrderPayment> GetOrderPaymemtsByStatusUids(ISQLExecutor conn, int userId, IEnumerable<long> tableStatusUids)
        {
            // Only payments with pendingOrderUid 0 are kept, which leaves the ones belonging to a
            // session but to no order.
            return SelectIn(conn, "pendingOrderPayment", "tableStatusUid", userId, tableStatusUids, " and pendingOrderUid = 0").ToObjects(PendingOrderPayment.Create).ToList();
        }

        /// <summary>
        /// andWhere is appended to the SQL as is, so it must begin with " and" or be empty.
        /// </summary>
        private System.Data.DataTable SelectIn(ISQLExecutor conn, string table, string column, int userId, IEnumerable<long> uids, string andWhere)
        {
            var list = uids == null ? new List<long>() : uids.Distinct().ToList();
            if (list.Count == 0)
            {
                // An empty list becomes the single value -1, so the in-clause is never empty and
                // the query is still run.
                list.Add(-1);
            }
            return conn.GetDataTable("select * from " + table + " where userId = @userId and " + column + " in (@uids)" + andWhere,
                CreateHostDbParameter("@userId", userId), CreateHostDbParameter("@uids", list));
        }
    }

    public partial class TableStatusService
    {
        public TableStatus GetTableStatusByUid(ISQLExecutor conn, int userId, long tableStatusUid)
        {
            return conn.GetDataTable("select * from tableStatus where userId = @userId and uid = @uid and del = 0",
                CreateHostDbParameter("@userId", userId), CreateHostDbParameter("@uid", tableStatusUid)).FirstOrDefault(TableStatus.Create);
        }

        public List<TableStatus> GetTableStatusByUids(ISQLExecutor conn, int userId, IEnumerable<long> tableStatusUids)
        {
            var list = tableStatusUids == null ? new List<long>() : tableStatusUids.Distinct().ToList();
            // Unlike SelectIn, an empty list returns an empty result here without querying.
            if (list.Count == 0)
            {
                return new List<TableStatus>();
            }
            return conn.GetDataTable("select * from tableStatus where userId = @userId and uid in (@uids) and del = 0",
                CreateHostDbParameter("@userId", userId), CreateHostDbParameter("@uids", list)).ToObjects(TableStatus.Create).ToList();
        }

        public List<TableStatus> GetTableStatusByGroupUid(ISQLExecutor conn, int userId, long groupUid)
        {
            return conn.GetDataTable("select * from tableStatus where userId = @userId and groupUid = @groupUid and del = 0",
                CreateHostDbParameter("@userId", userId), CreateHostDbParameter("@groupUid", groupUid)).ToObjects(TableStatus.Create).ToList();
        }
    }
}
