/*
 * Writes the orders that self-service terminals put on tables. Opening a table writes the session
 * and its order together, linked both ways. Adding to an open table writes the order and points
 * the stored session at it. Modifying rewrites an existing order at the next stored version and
 * keeps its stored payments when none are sent. A later section handles edits made at the register
 * and on joined tables through SaveModel, which always writes the session and then the order.
 * Every path reads and checks on the connection, does its writes in one transaction and builds the
 * sync dto after the commit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.HostExtension.Objects;
using PeltaLin.Persistence;
using PendingOrder = PeltaLin.Domain.Objects.PendingOrder;
using PendingOrderExtend = PeltaLin.Domain.Objects.PendingOrderExtend;
using PendingOrderItem = PeltaLin.Domain.Objects.PendingOrderItem;
using PendingOrderPayment = PeltaLin.Domain.Objects.PendingOrderPayment;
using TableStatus = PeltaLin.Domain.Objects.TableStatus;

namespace PeltaLin.HostExtension
{
    /// <summary>
    /// The self-service (mobile) orders as the Domain's records: put on an empty table (the session is
    /// opened with the order), on an open table (the session takes the order), or appended to the
    /// table's order (the order moves to the next version of the stored one; payments not given stay).
    /// </summary>
    partial class PendingOrderService
    {
        /// <summary>
        /// Same as the overload below with null payments, which ReplacePayments receives as they
        /// are.
        /// </summary>
        public bool KaiTaiAndAddPendingOrder(TableStatus tableStatus, PendingOrder order, IEnumerable<PendingOrderItem> orderItems,
            out string msg, out ChangeTableStatusAndPendingOrderSimpleDto simpleDto)
        {
            return KaiTaiAndAddPendingOrder(tableStatus, order, orderItems, null, out msg, out simpleDto);
        }

        /// <summary>
        /// The session opened with the order and the payments already taken (先支付: paid before it is
        /// put on the table).
        /// </summary>
        public bool KaiTaiAndAddPendingOrder(TableStatus tableStatus, PendingOrder order, IEnumerable<PendingOrderItem> orderItems, IEnumerable<PendingOrderPayment> payments,
            out string msg, out ChangeTableStatusAndPendingOrderSimpleDto simpleDto)
        {
            msg = null;
            // The order's userId wins when it is positive; otherwise the session's is used. For
            // example, order 0 and session 88 gives 88. Both records are then written under that
            // one id.
            int userId = order.UserId > 0 ? order.UserId : tableStatus.UserId;
            tableStatus.UserId = userId;
            // Both links are set before anything is saved, so the session row and the order row
            // refer to each other when written.
            tableStatus.PendingOrderUid = order.Uid;
            order.TableStatusUid = tableStatus.Uid;
            using (var conn = CreateHostConn(userId))
            {
                using (var tran = conn.BeginTransaction())
                {
                    // No existence check is made: SaveTableStatus deletes any row of this uid and
                    // inserts the sent session, so opening a table also overwrites a stored
                    // session.
                    SaveTableStatus(tran, tableStatus);
                    SaveOrderExtend(tran, userId, new PendingOrderExtend { Order = order, Items = orderItems, Payments = payments });
                    tran.Commit();
                }
            }
            // Built after the commit from the session uid and the order uid.
            simpleDto = CreateStatusAndOrderDto(userId, new[] { tableStatus.Uid }, new List<long> { order.Uid });
            return true;
        }

        /// <summary>
        /// Puts a new order on a session that must already exist and not be deleted. The order is
        /// written at the version the request carries plus one, not reloaded from storage.
        /// </summary>
        public bool Add(TableStatus tableStatus, PendingOrder order, IEnumerable<PendingOrderItem> orderItems, IEnumerable<PendingOrderPayment> payments,
            out string msg, out ChangeTableStatusAndPendingOrderSimpleDto simpleDto)
        {
            msg = null;
            simpleDto = null;
            int userId = order.UserId;
            using (var conn = CreateHostConn(userId))
            {
                // Only the session's stored version and del flag are read here; a missing or
                // deleted session ends the call with a message and simpleDto null.
                var stored = new TableStatusService().GetTableStatusVersion(conn, userId, tableStatus.Uid);
                if (stored == null || stored.Del)
                {
                    msg = "桌台已不存在，请刷新后操作！";
                    return false;
                }
                order.TableStatusUid = tableStatus.Uid;
                using (var tran = conn.BeginTransaction())
                {
                    SaveOrderExtend(tran, userId, new PendingOrderExtend { Order = order, Items = orderItems, Payments = payments });
                    // Rather than being rewritten, the session is updated in place. It takes the
                    // new order uid, the request's status and the order's UpdatedBy, and its
                    // stored version goes up by one in SQL. The del = 0 condition limits the
                    // update to a live row.
                    tran.ExecuteNonQuery("update tableStatus set pendingOrderUid = @pendingOrderUid, status = @status, updatedBy = @updatedBy, rowVersion = rowVersion + 1, updatedDateTime = @updatedDateTime where userId = @userId and uid = @uid and del = 0",
                        P("@pendingOrderUid", order.Uid), P("@status", (short)tableStatus.Status), P("@updatedBy", order.UpdatedBy), P("@updatedDateTime", DateTime.Now),
                        P("@userId", userId), P("@uid", tableStatus.Uid));
                    tran.Commit();
                }
            }
            simpleDto = CreateStatusAndOrderDto(userId, new[] { tableStatus.Uid }, new List<long> { order.Uid });
            return true;
        }

        /// <summary>
        /// Rewrites an order that must already be stored and live. oldDto returns the order as it
        /// was before the change, and simpleDto returns it after.
        /// </summary>
        public bool Modify(TableStatus tableStatus, PendingOrder order, IEnumerable<PendingOrderItem> orderItems, IEnumerable<PendingOrderPayment> payments,
            out string msg, out ChangeTableStatusAndPendingOrderSimpleDto simpleDto, out ChangeTableStatusAndPendingOrderSimpleDto oldDto)
        {
            msg = null;
            simpleDto = null;
            oldDto = null;
            int userId = order.UserId;
            using (var conn = CreateHostConn(userId))
            {
                var stored = GetPendingOrderVersion(conn, userId, order.Uid);
                if (stored == null || stored.Del)
                {
                    msg = "订单已不存在，请刷新后操作！";
                    return false;
                }
                // Read before any write, so it holds the pre-change order and also serves as the
                // source of the stored payments.
                oldDto = CreateOrderDto(userId, new List<long> { order.Uid });
                // The stored version replaces whatever the terminal sent: stored 7 is written as
                // 8, even if the request said 5.
                order.RowVersion = stored.RowVersion;
                if (payments == null)
                {
                    // When no payments are sent, the stored ones are written back. If oldDto has
                    // no order extend, this stays null.
                    payments = oldDto.OrderExtends.FirstOrDefault()?.Payments;
                }
                // With no session given, the order keeps the TableStatusUid it came with, no
                // session is touched and the dto covers the order alone.
                if (tableStatus != null)
                {
                    order.TableStatusUid = tableStatus.Uid;
                }
                using (var tran = conn.BeginTransaction())
                {
                    SaveOrderExtend(tran, userId, new PendingOrderExtend { Order = order, Items = orderItems, Payments = payments });
                    if (tableStatus != null)
                    {
                        // Runs in the same transaction, after the order is written.
                        TouchTableStatus(tran, userId, order.UpdatedBy, tableStatus.Uid);
                    }
                    tran.Commit();
                }
            }
            simpleDto = tableStatus == null
                ? CreateOrderDto(userId, new List<long> { order.Uid })
                : CreateStatusAndOrderDto(userId, new[] { tableStatus.Uid }, new List<long> { order.Uid });
            return true;
        }
    }
}

namespace PeltaLin.HostExtension
{
    /// <summary>
    /// Changes of a table's order (修改挂单及桌台状态) and of the joined tables' orders (联台修改) as the
    /// Domain's records: the session is stored as sent (next version of the one the terminal saw), the
    /// order moves to the next version of the stored one and keeps its stored payments unless the
    /// request carries payments; an order not yet stored is added.
    /// </summary>
    partial class PendingOrderService
    {
        /// <summary>
        /// The register edit of one table. The order must be stored and live. The session is
        /// written as sent, the order at the next stored version, and the stored payments always go
        /// back on the order. tableStatus must not be null: both SaveModel and the dto read it.
        /// </summary>
        public bool Modify(TableStatus tableStatus, PendingOrder order, IEnumerable<PendingOrderItem> orderItems, IEnumerable<OrderThirdCouponInfo> thirdCoupons,
            IEnumerable<PendingOrderCouponCost> promotionCoupons, out string msg, out ChangeTableStatusAndPendingOrderSimpleDto simpleDto)
        {
            msg = null;
            simpleDto = null;
            int userId = order.UserId;
            using (var conn = CreateHostConn(userId))
            {
                var stored = GetPendingOrderVersion(conn, userId, order.Uid);
                if (stored == null || stored.Del)
                {
                    msg = "订单已不存在，请刷新后操作！";
                    return false;
                }
                // Read on the connection before the transaction opens, only to carry the stored
                // payments over.
                var storedExtend = GetOrder(conn, userId, order.Uid);
                using (var tran = conn.BeginTransaction())
                {
                    SaveModel(tran, userId, tableStatus, order, orderItems, storedExtend?.Payments, stored);
                    // Null coupon lists leave the stored coupons untouched. A non-null list, even
                    // an empty one, goes to DeleteInsert for this order.
                    if (thirdCoupons != null)
                    {
                        new DataServices.OrderThirdCouponInfoService().DeleteInsert(tran, userId, order.Uid, thirdCoupons);
                    }
                    if (promotionCoupons != null)
                    {
                        new DataServices.PendingOrderCouponCostService().DeleteInsert(tran, userId, order.Uid, promotionCoupons);
                    }
                    tran.Commit();
                }
            }
            simpleDto = CreateStatusAndOrderDto(userId, new[] { tableStatus.Uid }, new List<long> { order.Uid });
            return true;
        }

        /// <summary>
        /// Writes the sessions and orders of joined tables in one transaction. A model with no
        /// order writes only its session; an order with no stored row is inserted at the version it
        /// carries plus one, and an existing one moves to the stored version plus one.
        /// </summary>
        public bool Modify(int userId, List<AddPendingOrderRequestModel> models, out string msg, out ChangeTableStatusAndPendingOrderSimpleDto simpleDto)
        {
            msg = null;
            var orderUids = new List<long>();
            using (var conn = CreateHostConn(userId))
            {
                using (var tran = conn.BeginTransaction())
                {
                    foreach (var model in models)
                    {
                        IProductStockOccupateableWithPendingOrder request = model;
                        var order = request.Order;
                        PendingOrder stored = null;
                        IEnumerable<PendingOrderPayment> payments = null;
                        if (order != null)
                        {
                            stored = GetPendingOrderVersion(conn, userId, order.Uid);
                            // When the model's Payments is non-null, its OrderPayments are
                            // written; otherwise the stored order's payments are kept, or null
                            // when the order is new.
                            payments = model.Payments != null ? model.OrderPayments : GetOrder(conn, userId, order.Uid)?.Payments;
                            orderUids.Add(order.Uid);
                        }
                        // Every model writes its session, whether or not it has an order.
                        SaveModel(tran, userId, model.TableStatus, order, request.OrderItems, payments, stored);
                    }
                    tran.Commit();
                }
            }
            // The dto takes every model's session uid, so each model must have a TableStatus, but
            // only the order uids collected above.
            simpleDto = CreateStatusAndOrderDto(userId, models.Select(i => i.TableStatus.Uid), orderUids);
            return true;
        }

        /// <summary>
        /// Writes a session and its optional order on the given executor, session first. With an
        /// order, the two are linked both ways. With a stored copy, the stored version replaces the
        /// sent one, so the order is written at stored + 1.
        /// </summary>
        private void SaveModel(ISQLExecutor executor, int userId, TableStatus tableStatus, PendingOrder order, IEnumerable<PendingOrderItem> orderItems,
            IEnumerable<PendingOrderPayment> payments, PendingOrder stored)
        {
            tableStatus.UserId = userId;
            if (order != null)
            {
                tableStatus.PendingOrderUid = order.Uid;
                order.TableStatusUid = tableStatus.Uid;
                if (stored != null)
                {
                    order.RowVersion = stored.RowVersion;
                }
            }
            // The session is written at its own sent version plus one, never reloaded.
            SaveTableStatus(executor, tableStatus);
            if (order != null)
            {
                SaveOrderExtend(executor, userId, new PendingOrderExtend { Order = order, Items = orderItems, Payments = payments });
            }
        }
    }
}
