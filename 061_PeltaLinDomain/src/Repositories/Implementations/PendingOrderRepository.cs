/*
 * Reads pending orders and their item and payment rows from the POS SQLite database, and updates
 * an order's state or guider list. Each method opens its own connection from DBConnectionFactory,
 * runs its SQL, and maps each DataTable row to an object through ToObjects and the type's Create
 * factory. The "Extend" readers first load the matching pendingOrder headers. On the same open
 * connection they then run one pendingOrderItem query and one pendingOrderPayment query per
 * header. Most methods catch exceptions, log them, and return a default: an empty object or list,
 * false, or the value held before the failure. IsExistPendingOrderBySourceNumber has no catch, so
 * its exceptions reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Linq;
using Newtonsoft.Json;
using PeltaLin.Core.Json;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.SqlBuilder;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public partial class PendingOrderRepository : IPendingOrderRepository
    {
        #region IPendingOrderRepository Members

        /// <summary>
        /// 根据tableStatusUid获取PendinOrder
        /// </summary>
        public PendingOrderExtend GetPendinOrderByTableStatusUid(long tableStatusUid, bool isIncludeFinishState = false)
        {
            // The result starts as an empty PendingOrderExtend, so the caller gets a non-null
            // object even when no row matches or the query fails.
            var result = new PendingOrderExtend();
            string sql = "SELECT * FROM pendingOrder WHERE tableStatusUid= @tableStatusUid";
            // With the default false, rows whose state is 4 are left out; passing true lets a row
            // of any state be returned.
            if (isIncludeFinishState == false)
                sql += " AND state <> 4";
            try
            {
                using (var conn = DBConnectionFactory.Create(Databases.POS))
                {
                    var dt = conn.GetDataTable(sql, new SQLiteParameter("@tableStatusUid", tableStatusUid));
                    // Only the first matching row is used, and there is no ORDER BY, so if several
                    // pending orders share the tableStatusUid, SQLite's row order decides which
                    // one is kept.
                    var pendingOrder = dt.ToObjects<PendingOrder>(o => PendingOrder.Create(o)).FirstOrDefault();
                    if (pendingOrder != null)
                    {
                        // The child queries run on the connection that is still open inside the
                        // using block, so they must stay before it is disposed.
                        var sqlItem = "SELECT * FROM pendingOrderItem WHERE pendingOrderUid = @pendingOrderUid";
                        var sqlPayment = "SELECT * FROM pendingOrderPayment WHERE pendingOrderUid = @pendingOrderUid";
                        var itemDt = conn.GetDataTable(sqlItem, new SQLiteParameter("@pendingOrderUid", pendingOrder.Uid));
                        var paymentDt = conn.GetDataTable(sqlPayment, new SQLiteParameter("@pendingOrderUid", pendingOrder.Uid));
                        // Order, Items and Payments are set only when a header row was found;
                        // otherwise they keep the values from the PendingOrderExtend constructor.
                        result.Order = pendingOrder;
                        result.Items = itemDt.ToObjects<PendingOrderItem>(o => PendingOrderItem.Create(o));
                        result.Payments = paymentDt.ToObjects<PendingOrderPayment>(o => PendingOrderPayment.Create(o));
                    }
                }
            }
            catch (Exception ex)
            {
                // If mapping fails after Order was set, the exception is logged and the partly
                // filled result is still returned.
                LoggerFactory.GetLogger().ErrorAsync("根据tableStatusUid获取PendingOrderExtend信息时出错：" + ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// 根据tableStatusUid获取PendinOrder
        /// </summary>
        public List<PendingOrder> GetPendinOrderByTableStatusUids(List<long> tableStatusUids)
        {
            List<PendingOrder> result = new List<PendingOrder>();
            // A null or empty list returns an empty list without touching the database and without
            // building an "IN ()" clause.
            if (tableStatusUids == null || tableStatusUids.Count == 0)
            {
                return result;
            }
            // The uids are longs, so they join as plain decimal text; for example, [5, 9, 12]
            // becomes "5,9,12", and the query reads "tableStatusUid IN (5,9,12)".
            string strUids = string.Join(",", tableStatusUids.ToArray());
            string sql = "SELECT * FROM pendingOrder WHERE tableStatusUid IN (" + strUids + ")";
            try
            {
                using (var conn = DBConnectionFactory.Create(Databases.POS))
                {
                    var dt = conn.GetDataTable(sql);
                    // If the query throws, result keeps the empty list created above.
                    result = dt.ToObjects<PendingOrder>(o => PendingOrder.Create(o));
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据tableStatusUids获取PendinOrders时出错：" + ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// Matches orders whose tableStatus row belongs to any of the given groups, through a
        /// subquery on tableStatus.groupUid; a null or empty list returns an empty list at once.
        /// </summary>
        public List<PendingOrder> GetPendinOrderByTableStatusGroupUids(List<long> tableStatusGroupUids)
        {
            List<PendingOrder> result = new List<PendingOrder>();
            if (tableStatusGroupUids == null || tableStatusGroupUids.Count == 0)
            {
                return result;
            }
            // For example, group uids [2, 4] give "groupUid IN ( 2,4)" inside the subquery.
            string sql = "SELECT * FROM pendingOrder WHERE tableStatusUid IN (SELECT uid FROM tableStatus WHERE groupUid IN ( " + string.Join(",", tableStatusGroupUids.ToArray()) + "))";
            try
            {
                using (var conn = DBConnectionFactory.Create(Databases.POS))
                {
                    var dt = conn.GetDataTable(sql);
                    result = dt.ToObjects<PendingOrder>(o => PendingOrder.Create(o));
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据tableStatusGroupUids获取PendinOrders时出错：" + ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// Loads only the columns needed for table display, for every order on tables in the given
        /// groups.
        /// </summary>
        public List<PendingOrderForTableDisplay> GetPendingOrderForTableDisplayByTableStatusGroupUids(List<long> tableStatusGroupUids)
        {
            var result = new List<PendingOrderForTableDisplay>();
            // This method has no null guard, and this line is outside the try, so a null list
            // throws here to the caller instead of being logged.
            string sql = "SELECT uid,tableStatusUid,totalAmount FROM pendingOrder WHERE tableStatusUid IN (SELECT uid FROM tableStatus WHERE groupUid IN ( " + string.Join(",", tableStatusGroupUids.ToArray()) + "))";
            try
            {
                using (var conn = DBConnectionFactory.Create(Databases.POS))
                {
                    var dt = conn.GetDataTable(sql);
                    // Only uid, tableStatusUid and totalAmount are selected, so
                    // PendingOrderForTableDisplay.Create sees just those three columns.
                    result = dt.ToObjects(o => PendingOrderForTableDisplay.Create(o));
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据tableStatusGroupUids获取PendingOrderForTableDisplay列表时出错！", ex);
            }
            return result;
        }

        /// <summary>
        /// Builds a full PendingOrderExtend for each order on any table of one group; the group uid
        /// is bound as a parameter.
        /// </summary>
        public List<PendingOrderExtend> GetPendinOrderExtendByTableStatusGroupUid(long tableStatusGroupUid)
        {
            var result = new List<PendingOrderExtend>();
            string sql = "SELECT * FROM pendingOrder WHERE tableStatusUid IN (SELECT uid FROM tableStatus WHERE groupUid = @tableStatusGroupUid)";
            try
            {
                using (var conn = DBConnectionFactory.Create(Databases.POS))
                {
                    var dt = conn.GetDataTable(sql, new SQLiteParameter("@tableStatusGroupUid", tableStatusGroupUid));
                    var pendingOrders = dt.ToObjects<PendingOrder>(o => PendingOrder.Create(o));
                    // Each order costs two more queries; for example, three orders in the group
                    // mean 1 + 2×3 = 7 queries on one connection.
                    if (pendingOrders != null && pendingOrders.Count > 0)
                    {
                        var sqlItem = "SELECT * FROM pendingOrderItem WHERE pendingOrderUid = @pendingOrderUid";
                        var sqlPayment = "SELECT * FROM pendingOrderPayment WHERE pendingOrderUid = @pendingOrderUid";
                        foreach (var item in pendingOrders)
                        {
                            var itemDt = conn.GetDataTable(sqlItem, new SQLiteParameter("@pendingOrderUid", item.Uid));
                            var paymentDt = conn.GetDataTable(sqlPayment, new SQLiteParameter("@pendingOrderUid", item.Uid));
                            result.Add(new PendingOrderExtend
                            {
                                Order = item,
                                Items = itemDt.ToObjects<PendingOrderItem>(o => PendingOrderItem.Create(o)),
                                Payments = paymentDt.ToObjects<PendingOrderPayment>(o => PendingOrderPayment.Create(o))
                            });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("GetPendinOrderExtendByTableStatusGroupUids出错：" + ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// Same assembly as the group variant, but it selects orders directly by a list of table
        /// status uids.
        /// </summary>
        public List<PendingOrderExtend> GetPendinOrderExtendByTableStatusUids(IEnumerable<long> tableStatusUids)
        {
            var result = new List<PendingOrderExtend>();
            // If tableStatusUids is a lazy sequence, Count() enumerates it here and ToArray()
            // enumerates it again below.
            if (tableStatusUids == null || tableStatusUids.Count() == 0)
            {
                return result;
            }
            string strUids = string.Join(",", tableStatusUids.ToArray());
            string sql = "SELECT * FROM pendingOrder WHERE tableStatusUid IN (" + strUids + ")";
            try
            {
                using (var conn = DBConnectionFactory.Create(Databases.POS))
                {
                    var dt = conn.GetDataTable(sql);
                    var pendingOrders = dt.ToObjects<PendingOrder>(o => PendingOrder.Create(o));
                    // If an item or payment query throws partway through the loop, the orders
                    // already added stay in result, and that partial list is returned after
                    // logging.
                    if (pendingOrders != null && pendingOrders.Count > 0)
                    {
                        var sqlItem = "SELECT * FROM pendingOrderItem WHERE pendingOrderUid = @pendingOrderUid";
                        var sqlPayment = "SELECT * FROM pendingOrderPayment WHERE pendingOrderUid = @pendingOrderUid";
                        foreach (var item in pendingOrders)
                        {
                            var itemDt = conn.GetDataTable(sqlItem, new SQLiteParameter("@pendingOrderUid", item.Uid));
                            var paymentDt = conn.GetDataTable(sqlPayment, new SQLiteParameter("@pendingOrderUid", item.Uid));
                            result.Add(new PendingOrderExtend
                            {
                                Order = item,
                                Items = itemDt.ToObjects<PendingOrderItem>(o => PendingOrderItem.Create(o)),
                                Payments = paymentDt.ToObjects<PendingOrderPayment>(o => PendingOrderPayment.Create(o))
                            });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("GetPendinOrderExtendByTableStatusGroupUids出错：" + ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// 根据markNo获取联台单据
        /// </summary>
        public List<PendingOrderExtend> GetPendinOrdersBymarkNo(string markNo)
        {
            var result = new List<PendingOrderExtend>();
            // The implicit join links each order to its tableStatus row and filters on that row's
            // markNo. Selecting p.* keeps the column set of the other pendingOrder queries for
            // PendingOrder.Create.
            string sql = "SELECT p.* FROM pendingOrder p,tableStatus t WHERE p.tableStatusUid = t.uid AND t.markNo = @markNo";
            try
            {
                using (var conn = DBConnectionFactory.Create(Databases.POS))
                {
                    var dt = conn.GetDataTable(sql, new SQLiteParameter("@markNo", markNo));
                    var pendingOrders = dt.ToObjects<PendingOrder>(o => PendingOrder.Create(o));
                    if (pendingOrders != null && pendingOrders.Count > 0)
                    {
                        var sqlItem = "SELECT * FROM pendingOrderItem WHERE pendingOrderUid = @pendingOrderUid";
                        var sqlPayment = "SELECT * FROM pendingOrderPayment WHERE pendingOrderUid = @pendingOrderUid";
                        foreach (var item in pendingOrders)
                        {
                            var itemDt = conn.GetDataTable(sqlItem, new SQLiteParameter("@pendingOrderUid", item.Uid));
                            var paymentDt = conn.GetDataTable(sqlPayment, new SQLiteParameter("@pendingOrderUid", item.Uid));
                            result.Add(new PendingOrderExtend
                            {
                                Order = item,
                                Items = itemDt.ToObjects<PendingOrderItem>(o => PendingOrderItem.Create(o)),
                                Payments = paymentDt.ToObjects<PendingOrderPayment>(o => PendingOrderPayment.Create(o))
                            });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据markNo获取联台单据时出错：" + ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// 根据orderUid获取PendinOrder
        /// </summary>
        public PendingOrder GetPendinOrderByOrderUid(long orderUid)
        {
            // This starting value is replaced by FirstOrDefault, so no match returns null. Only an
            // exception thrown before that assignment leaves this empty PendingOrder to be
            // returned.
            var result = new PendingOrder();
            string sql = "SELECT * FROM pendingOrder WHERE uid = @orderUid";
            try
            {
                using (var conn = DBConnectionFactory.Create(Databases.POS))
                {
                    var dt = conn.GetDataTable(sql, new SQLiteParameter("@orderUid", orderUid));
                    result = dt.ToObjects<PendingOrder>(o => PendingOrder.Create(o)).FirstOrDefault();
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("GetPendinOrderByOrderUid 出错", ex);
            }
            return result;
        }

        /// <summary>
        /// 根据orderUid获取PendingOrderExtend
        /// </summary>
        public PendingOrderExtend GetPendinOrderByUid(long orderUid)
        {
            // Unlike GetPendinOrderByTableStatusUid, this lookup by primary uid has no state
            // filter, so an order of any state is returned.
            var result = new PendingOrderExtend();
            string sql = "SELECT * FROM pendingOrder WHERE uid = @orderUid";
            try
            {
                using (var conn = DBConnectionFactory.Create(Databases.POS))
                {
                    var dt = conn.GetDataTable(sql, new SQLiteParameter("@orderUid", orderUid));
                    var pendingOrder = dt.ToObjects<PendingOrder>(o => PendingOrder.Create(o)).FirstOrDefault();
                    if (pendingOrder != null)
                    {
                        var sqlItem = "SELECT * FROM pendingOrderItem WHERE pendingOrderUid = @pendingOrderUid";
                        var sqlPayment = "SELECT * FROM pendingOrderPayment WHERE pendingOrderUid = @pendingOrderUid";
                        var itemDt = conn.GetDataTable(sqlItem, new SQLiteParameter("@pendingOrderUid", pendingOrder.Uid));
                        var paymentDt = conn.GetDataTable(sqlPayment, new SQLiteParameter("@pendingOrderUid", pendingOrder.Uid));
                        result.Order = pendingOrder;
                        result.Items = itemDt.ToObjects<PendingOrderItem>(o => PendingOrderItem.Create(o));
                        result.Payments = paymentDt.ToObjects<PendingOrderPayment>(o => PendingOrderPayment.Create(o));
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据orderUid获取PendingOrderExtend信息时出错：" + ex.ToString());
            }
            return result;
        }



        /// <summary>
        /// 查询存在未结的反结账单据
        /// </summary>
        public bool IsPendingOrderLocked(long orderUid)
        {
            // A row counts only when it has both the given uid and lock = 1.
            string sql = "SELECT * FROM pendingOrder WHERE lock = 1 AND uid = @orderUid";
            try
            {
                using (var conn = DBConnectionFactory.Create(Databases.POS))
                {
                    var dt = conn.GetDataTable(sql, new SQLiteParameter("@orderUid", orderUid));
                    // If dt is null, or Rows is null, the check gives false; with a null Rows,
                    // null > 0 is a lifted comparison that evaluates to false.
                    return dt != null && dt.Rows?.Count > 0;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据tableStatusUids获取PendinOrders时出错：" + ex.ToString());
                // A query failure returns false, the same answer as "not locked", so callers
                // cannot tell the two apart.
                return false;
            }
        }

        /// <summary>
        /// 获取所有来自预约的挂单AppointmentUid（对应PendingOrder的SourceUid）
        /// </summary>
        public List<long> GetAppointmentUids()
        {
            List<long> appointmentUids = new List<long>();
            // Only SourceUid is selected, so PendingOrder.Create builds objects from a row holding
            // that one column.
            string sql = "SELECT SourceUid FROM pendingOrder WHERE sourceType = 2";
            try
            {
                using (var conn = DBConnectionFactory.Create(Databases.POS))
                {
                    var dt = conn.GetDataTable(sql);
                    // The null-conditional covers the whole Select and ToList chain, so if
                    // ToObjects returns null, appointmentUids becomes null and the method returns
                    // null, not an empty list.
                    appointmentUids = dt.ToObjects(o => PendingOrder.Create(o))?.Select(T => T.SourceUid).ToList();
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取来自预约的挂单SourceUid（对应AppointmentUid）时出错：" + ex.ToString());
            }
            return appointmentUids;
        }

        public IEnumerable<long> GetPendingOrderUids()
        {
            List<long> uids = new List<long>();
            string sql = "SELECT uid FROM pendingOrder";
            try
            {
                using (var conn = DBConnectionFactory.Create(Databases.POS))
                {
                    var dt = conn.GetDataTable(sql);
                    // As with the appointment uids, a null result from ToObjects makes the method
                    // return null instead of the empty list.
                    uids = dt.ToObjects(o => PendingOrder.Create(o))?.Select(T => T.Uid).ToList();
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取挂单Uid时出错!", ex);
            }
            return uids;
        }

        /// <summary>
        /// 根据sourceNumber判断挂单是否存在
        /// </summary>
        public bool IsExistPendingOrderBySourceNumber(string sourceNumber)
        {
            // The pattern matches sourceNumber anywhere in the column; for example, "A12" matches
            // "XA123". Any % or _ inside the argument also acts as a LIKE wildcard.
            string sql = "select uid from pendingOrder where sourceType = 1 and sourceNumber like '%'||@sourceNumber||'%'";
            using (var conn = DBConnectionFactory.Create(Databases.POS))
            {
                var dt = conn.GetDataTable(sql, new SQLiteParameter("@sourceNumber", sourceNumber));
                // With no try/catch, connection and query errors reach the caller instead of being
                // logged.
                return dt.Rows.Count > 0;
            }
        }

        /// <summary>
        /// 根据groupUid获取PendinOrder
        /// </summary>
        public List<PendingOrderExtend> GetPendinOrderByGroupUid(long groupUid)
        {
            List<PendingOrderExtend> result = new List<PendingOrderExtend>();
            // A groupUid of 0 is treated as "no group" and returns an empty list without a query.
            if (groupUid == 0)
            {
                return result;
            }
            // "@groupUid = groupUid" compares the same way as "groupUid = @groupUid"; only the
            // operand order differs.
            string sql = "SELECT * FROM pendingOrder WHERE @groupUid = groupUid";
            try
            {
                using (var conn = DBConnectionFactory.Create(Databases.POS))
                {
                    var dt = conn.GetDataTable(sql, new SQLiteParameter("@groupUid", groupUid));
                    var pendingOrders = dt.ToObjects<PendingOrder>(o => PendingOrder.Create(o));
                    if (pendingOrders != null && pendingOrders.Count > 0)
                    {
                        var sqlItem = "SELECT * FROM pendingOrderItem WHERE pendingOrderUid = @pendingOrderUid";
                        var sqlPayment = "SELECT * FROM pendingOrderPayment WHERE pendingOrderUid = @pendingOrderUid";
                        foreach (var item in pendingOrders)
                        {
                            var itemDt = conn.GetDataTable(sqlItem, new SQLiteParameter("@pendingOrderUid", item.Uid));
                            var paymentDt = conn.GetDataTable(sqlPayment, new SQLiteParameter("@pendingOrderUid", item.Uid));
                            result.Add(new PendingOrderExtend
                            {
                                Order = item,
                                Items = itemDt.ToObjects<PendingOrderItem>(o => PendingOrderItem.Create(o)),
                                Payments = paymentDt.ToObjects<PendingOrderPayment>(o => PendingOrderPayment.Create(o))
                            });
                        }
                    }


                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据groupUid获取单据时出错：" + ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// 更新挂单的状态
        /// </summary>
        public bool UpdatePendinOrderState(List<long> uids, PendingOrderState state)
        {
            // An empty or null list is logged as an error and returns false without touching the
            // database.
            if (uids == null || uids.Count == 0)
            {
                LoggerFactory.GetLogger().ErrorAsync("UpdatePendinOrderState失败，uids参数为空！");
                return false;
            }

            // 所有要更新的uid的集合
            string strUids = string.Join(",", uids.ToArray());
            // For example, uids [3, 7] give "WHERE uid IN (3,7)". The state is bound as its
            // integer value through the (int) cast below.
            string sql = "UPDATE PendingOrder SET state=@state WHERE uid IN (" + strUids + ")";
            try
            {
                using (var conn = DBConnectionFactory.Create(Databases.POS))
                {
                    // True means at least one row changed; if only 2 of 3 given uids exist, it
                    // still returns true.
                    return conn.ExecuteNonQuery(sql, new SQLiteParameter("@state", (int)state)) > 0;
                }

            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("UpdatePendinOrderState失败，ex：" + ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// 更新挂单的导购
        /// </summary>
        public bool UpdatePendinOrderSaleGuider(long orderUid, List<SaleGuider> saleGuiderList)
        {
            // Every path overwrites this initial true, either with the update outcome or with
            // false in the catch.
            var flag = true;
            string sql = "UPDATE PendingOrder SET Guiders=@saleGuiderList WHERE uid=@orderUid";
            try
            {
                using (var conn = DBConnectionFactory.Create(Databases.POS))
                {
                    // The whole guider list is serialized to JSON with the infrastructure
                    // JsonHelper and replaces the Guiders column of the one order matched by uid.
                    flag = conn.ExecuteNonQuery(sql, new SQLiteParameter("@orderUid", orderUid), new SQLiteParameter("@saleGuiderList", PeltaLin.Infrastructure.Data.JsonHelper.ToJson(saleGuiderList)))
                                > 0;
                }

            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("UpdatePendinOrderSaleGuider失败，ex：" + ex.ToString());
                flag = false;
            }
            return flag;
        }

        /// <summary>
        /// 根据挂单uids查询支付方式
        /// </summary>
        public IEnumerable<PendingOrderPaymentForTableDisplay> GetPendingOrderPaymentsByPendingOrerUids(IEnumerable<long> pendingOrderUids)
        {
            // A null or empty argument returns null, not an empty list, so callers must check for
            // null here, unlike most readers in this class.
            if (pendingOrderUids == null || !pendingOrderUids.Any())
                return null;

            // This empty list is what callers get if the query or the mapping throws.
            IEnumerable<PendingOrderPaymentForTableDisplay> payments = new List<PendingOrderPaymentForTableDisplay>();
             // The statement is built with the SqlStatements builder, and the uids are joined
             // straight into the IN list; for example, {10, 11} gives "PendingOrderUid IN
             // (10,11)".
             var sql = SqlStatements
                .Select("uid,pendingOrderUid,amount")
                .From("PendingOrderPayment")
                .Where($"PendingOrderUid IN ({ string.Join(",",pendingOrderUids)})", false);
            try
            {
                using (var conn = DBConnectionFactory.Create(Databases.POS))
                {
                    // GetDataTable receives the builder's result directly rather than a SQL
                    // string, so the statement text comes from that object.
                    var dt = conn.GetDataTable(sql);
                    // Only uid, pendingOrderUid and amount are selected, so
                    // PendingOrderPaymentForTableDisplay.Create works from those three columns.
                    payments = dt.ToObjects(o => PendingOrderPaymentForTableDisplay.Create(o));
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("GetPendingOrderPaymentsByPendingOrerUids失败！", ex);
            }
            return payments;

        }

        #endregion
    }
}
