/*
 * Changes existing held orders and sessions of one user: voids, dish states, payments and
 * settlement. Each method first makes its checks, then writes inside one transaction on a
 * connection opened for that userId, and after the commit reads the orders and sessions back into
 * the change dto. The private helpers share this work. ReplacePayments clears payments and inserts
 * new ones, either by order or by session. TouchOrders and TouchTableStatus stamp the updater and
 * time and add one to rowVersion. CreateOrderDto reads orders by uid. The helpers take an
 * ISQLExecutor, so they run on whatever transaction the caller passes in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.HostExtension.DataServices;
using PeltaLin.HostExtension.Objects;
using PeltaLin.Persistence;
using PendingOrder = PeltaLin.Domain.Objects.PendingOrder;
using PendingOrderItem = PeltaLin.Domain.Objects.PendingOrderItem;
using PendingOrderPayment = PeltaLin.Domain.Objects.PendingOrderPayment;
using TableStatus = PeltaLin.Domain.Objects.TableStatus;

namespace PeltaLin.HostExtension
{
    /// <summary>
    /// Payments, settlement, dish states and voids of the orders of joined tables, on the orders as
    /// the Domain's records: every changed order moves to its next version with the device as
    /// UpdatedBy, and the dto carries the orders and sessions as they are afterwards.
    /// </summary>
    partial class PendingOrderService
    {
        /// <summary>
        /// Used by InsertPayments for every row. The column and the parameter keep the spelling
        /// extenalOrderNo, matching the ExtenalOrderNo property.
        /// </summary>
        private const string InsertPaymentSql = "insert into pendingOrderPayment (userId, uid, pendingOrderUid, tableStatusUid, payMethodCode, payMethod, payMethodCaption, "
            + "localOrderNo, paymentId, extenalOrderNo, code, otherDatas, amount, changeAmount, createdDateTime, updatedDateTime) values (@userId, @uid, @pendingOrderUid, @tableStatusUid, "
            + "@payMethodCode, @payMethod, @payMethodCaption, @localOrderNo, @paymentId, @extenalOrderNo, @code, @otherDatas, @amount, @changeAmount, @createdDateTime, @updatedDateTime)";

        /// <summary>
        /// 作废订单 of joined tables: the orders are removed and their sessions freed of them.
        /// </summary>
        public bool DeletePendingOrders(int userId, string deviceId, IEnumerable<long> pendingOrderUids, IEnumerable<long> tableStatusUids, ChangeTableStatusAndPendingOrderSimpleDto simpleDto)
        {
            // Null lists count as empty, and non-positive and repeated uids are dropped. For
            // example, {0, 7, 7} becomes {7}. If no order uid is left, the method returns false
            // without touching the database.
            var orderUids = (pendingOrderUids ?? Enumerable.Empty<long>()).Where(i => i > 0).Distinct().ToList();
            var statusUids = (tableStatusUids ?? Enumerable.Empty<long>()).Where(i => i > 0).Distinct().ToList();
            if (!orderUids.Any())
            {
                return false;
            }
            using (var conn = CreateHostConn(userId))
            using (var tran = conn.BeginTransaction())
            {
                // The deviceId is used as the updater of the soft-deleted orders and of the freed
                // sessions.
                SoftDelete(tran, "pendingOrder", userId, deviceId, orderUids);
                if (statusUids.Any())
                {
                    // A session is freed only if it still points at one of these orders, so a
                    // session that has moved on to another order keeps it.
                    tran.ExecuteNonQuery("update tableStatus set pendingOrderUid = null, updatedBy = @updatedBy, rowVersion = rowVersion + 1, updatedDateTime = @updatedDateTime "
                        + "where userId = @userId and uid in (@uids) and pendingOrderUid in (@orderUids)",
                        CreateHostDbParameter("@updatedBy", deviceId), CreateHostDbParameter("@updatedDateTime", DateTime.Now), CreateHostDbParameter("@userId", userId),
                        CreateHostDbParameter("@uids", statusUids), CreateHostDbParameter("@orderUids", orderUids));
                }
                tran.Commit();
            }
            // The caller's dto instance is filled in place, and a null dto means nothing is read
            // back. The orders are not re-read because they are deleted; only their uids are
            // listed.
            if (simpleDto != null)
            {
                var statuses = new TableStatusService().GetTableStatusByUids(userId, statusUids).ToList();
                simpleDto.TableStatuses = statuses;
                simpleDto.TableUids = statuses.Select(i => i.TableUid).Distinct().ToList();
                simpleDto.DeletePendingOrderUIds = orderUids;
            }
            return true;
        }

        /// <summary>
        /// 上菜/起菜 of joined tables: the given lines of the orders take the dish state.
        /// </summary>
        public bool ModifyDishesStatus(int userId, string deviceId, List<long> pendingOrderUids, List<long> pendingOrderItemUids, DishesStatus dishesStatus,
            out string msg, out ChangeTableStatusAndPendingOrderSimpleDto simpleDto)
        {
            msg = null;
            simpleDto = null;
            // Null lists and duplicates are handled, but unlike DeletePendingOrders, zero uids are
            // kept.
            var orderUids = (pendingOrderUids ?? new List<long>()).Distinct().ToList();
            var itemUids = (pendingOrderItemUids ?? new List<long>()).Distinct().ToList();
            if (!orderUids.Any() || !itemUids.Any())
            {
                msg = "没有要修改的菜品！";
                return false;
            }
            using (var conn = CreateHostConn(userId))
            using (var tran = conn.BeginTransaction())
            {
                // Both filters must match, so an item uid that belongs to an order outside the
                // list is left unchanged.
                int count = tran.ExecuteNonQuery("update pendingOrderItem set dishesStatus = @dishesStatus, updatedDateTime = @updatedDateTime where userId = @userId and pendingOrderUid in (@orderUids) and uid in (@itemUids)",
                    CreateHostDbParameter("@dishesStatus", (short)dishesStatus), CreateHostDbParameter("@updatedDateTime", DateTime.Now), CreateHostDbParameter("@userId", userId),
                    CreateHostDbParameter("@orderUids", orderUids), CreateHostDbParameter("@itemUids", itemUids));
                // Zero rows means none of the given lines exist under these orders, so nothing has
                // been written and the orders are not touched. If only some of the lines match,
                // the call still succeeds.
                if (count <= 0)
                {
                    tran.Rollback();
                    msg = "菜品已不存在，请刷新后操作！";
                    return false;
                }
                // Every listed order gets a new rowVersion, even an order none of whose own lines
                // matched.
                TouchOrders(tran, userId, deviceId, orderUids);
                tran.Commit();
            }
            simpleDto = CreateOrderDto(userId, orderUids);
            return true;
        }

        /// <summary>
        /// Payments taken on a table: with an order they replace the order's payments, without
        /// one they replace the session's own payments (those of no order).
        /// </summary>
        public bool SavePayments(TableStatus tableStatus, PendingOrder order, IEnumerable<PendingOrderPayment> payments, out string msg, out ChangeTableStatusAndPendingOrderSimpleDto simpleDto)
        {
            msg = null;
            simpleDto = null;
            // For a null order, order?.UserId > 0 is false, so the session's userId is used.
            int userId = order?.UserId > 0 ? order.UserId : tableStatus.UserId;
            using (var conn = CreateHostConn(userId))
            {
                // The session is checked first and then the order, both before the transaction. A
                // failed check returns before any write.
                var stored = new TableStatusService().GetTableStatusVersion(conn, userId, tableStatus.Uid);
                if (stored == null || stored.Del)
                {
                    msg = "桌台已不存在，请刷新后操作！";
                    return false;
                }
                if (order != null && !hasPendingOrder(conn, userId, order.Uid))
                {
                    msg = "订单已不存在，请刷新后操作！";
                    return false;
                }
                // An order uid of 0 selects the session's own payments, which ReplacePayments
                // matches on pendingOrderUid 0.
                long orderUid = order?.Uid ?? 0;
                using (var tran = conn.BeginTransaction())
                {
                    ReplacePayments(tran, userId, orderUid, tableStatus.Uid, payments);
                    if (order != null)
                    {
                        // The order is stamped with order.UpdatedBy and the session with
                        // tableStatus.UpdatedBy.
                        TouchOrders(tran, userId, order.UpdatedBy, new List<long> { orderUid });
                    }
                    TouchTableStatus(tran, userId, tableStatus.UpdatedBy, tableStatus.Uid);
                    tran.Commit();
                }
                simpleDto = CreateOrderDto(userId, order == null ? new List<long>() : new List<long> { orderUid });
                var statuses = new TableStatusService().GetTableStatusByUids(userId, new[] { tableStatus.Uid }).ToList();
                simpleDto.TableStatuses = statuses;
                simpleDto.TableUids = statuses.Select(i => i.TableUid).ToList();
                // StatusPayments always lists the session's payments that belong to no order, even
                // when the payments just saved were an order's.
                simpleDto.StatusPayments = conn.GetDataTable("select * from pendingOrderPayment where userId = @userId and tableStatusUid = @tableStatusUid and pendingOrderUid = 0",
                    CreateHostDbParameter("@userId", userId), CreateHostDbParameter("@tableStatusUid", tableStatus.Uid)).ToObjects(PendingOrderPayment.Create);
                return true;
            }
        }

        /// <summary>
        /// 结算: the order takes the settled state and amounts, its lines their amounts, and its
        /// payments and coupons are replaced by the given ones. oldDto is the order as it was.
        /// </summary>
        public bool SavePaymentStatus(TableStatus tableStatus, PendingOrder order, IEnumerable<PendingOrderItem> orderItems, IEnumerable<PendingOrderPayment> orderPayments,
            List<OrderThirdCouponInfo> thirdCoupons, List<PendingOrderCouponCost> promotionCoupons, out string msg, out ChangeTableStatusAndPendingOrderSimpleDto simpleDto, out ChangeTableStatusAndPendingOrderSimpleDto oldDto)
        {
            msg = null;
            simpleDto = null;
            oldDto = null;
            // Unlike the other writers, the userId comes only from the order, and tableStatus may
            // be null.
            int userId = order.UserId;
            using (var conn = CreateHostConn(userId))
            {
                if (!hasPendingOrder(conn, userId, order.Uid))
                {
                    msg = "订单已不存在，请刷新后操作！";
                    return false;
                }
                // The order is read before any write, so oldDto holds its state from before
                // settlement.
                oldDto = CreateOrderDto(userId, new List<long> { order.Uid });
                using (var tran = conn.BeginTransaction())
                {
                    // rowVersion is increased here directly, so no TouchOrders call follows.
                    tran.ExecuteNonQuery("update pendingOrder set state = @state, wipeZero = @wipeZero, discount = @discount, promotionDiscount = @promotionDiscount, manualDiscount = @manualDiscount, "
                        + "serviceFee = @serviceFee, totalProfit = @totalProfit, totalAmount = @totalAmount, unpaidAmount = @unpaidAmount, taxAmount = @taxAmount, "
                        + "originalTotalAmount = @originalTotalAmount, receivedAmount = @receivedAmount, customerUid = @customerUid, remark = @remark, "
                        + "updatedBy = @updatedBy, rowVersion = rowVersion + 1, updatedDateTime = @updatedDateTime where userId = @userId and uid = @uid",
                        CreateHostDbParameter("@state", (short)order.State), CreateHostDbParameter("@wipeZero", order.WipeZero), CreateHostDbParameter("@discount", order.Discount),
                        CreateHostDbParameter("@promotionDiscount", order.PromotionDiscount), CreateHostDbParameter("@manualDiscount", order.ManualDiscount),
                        CreateHostDbParameter("@serviceFee", order.ServiceFee), CreateHostDbParameter("@totalProfit", order.TotalProfit), CreateHostDbParameter("@totalAmount", order.TotalAmount),
                        CreateHostDbParameter("@unpaidAmount", order.UnpaidAmount), CreateHostDbParameter("@taxAmount", order.TaxAmount),
                        CreateHostDbParameter("@originalTotalAmount", order.OriginalTotalAmount), CreateHostDbParameter("@receivedAmount", order.ReceivedAmount),
                        CreateHostDbParameter("@customerUid", order.CustomerUid), CreateHostDbParameter("@remark", order.Remark), CreateHostDbParameter("@updatedBy", order.UpdatedBy),
                        CreateHostDbParameter("@updatedDateTime", DateTime.Now), CreateHostDbParameter("@userId", userId), CreateHostDbParameter("@uid", order.Uid));
                    // Only the lines passed in are updated, each matched within this order. Other
                    // lines keep their amounts, and no lines are added or removed.
                    foreach (var item in orderItems ?? Enumerable.Empty<PendingOrderItem>())
                    {
                        tran.ExecuteNonQuery("update pendingOrderItem set sellPrice = @sellPrice, customerPrice = @customerPrice, customerDiscount = @customerDiscount, manualDiscount = @manualDiscount, "
                            + "promotionDiscount = @promotionDiscount, quantity = @quantity, subTotal = @subTotal, totalProfit = @totalProfit, discountDetails = @discountDetails, "
                            + "updatedDateTime = @updatedDateTime where userId = @userId and pendingOrderUid = @pendingOrderUid and uid = @uid",
                            CreateHostDbParameter("@sellPrice", item.SellPrice), CreateHostDbParameter("@customerPrice", item.CustomerPrice),
                            CreateHostDbParameter("@customerDiscount", item.CustomerDiscount), CreateHostDbParameter("@manualDiscount", item.ManualDiscount),
                            CreateHostDbParameter("@promotionDiscount", item.PromotionDiscount), CreateHostDbParameter("@quantity", item.Quantity),
                            CreateHostDbParameter("@subTotal", item.SubTotal), CreateHostDbParameter("@totalProfit", item.TotalProfit), CreateHostDbParameter("@discountDetails", item.DiscountDetails),
                            CreateHostDbParameter("@updatedDateTime", DateTime.Now), CreateHostDbParameter("@userId", userId), CreateHostDbParameter("@pendingOrderUid", order.Uid), CreateHostDbParameter("@uid", item.Uid));
                    }
                    // Payments are keyed by the order's own TableStatusUid rather than
                    // tableStatus, because tableStatus may be null.
                    ReplacePayments(tran, userId, order.Uid, order.TableStatusUid, orderPayments);
                    new OrderThirdCouponInfoService().DeleteInsert(tran, userId, order.Uid, thirdCoupons);
                    new PendingOrderCouponCostService().DeleteInsert(tran, userId, order.Uid, promotionCoupons);
                    if (tableStatus != null)
                    {
                        // del = 0 skips a session that is already soft-deleted. The session is
                        // stamped with the order's updater.
                        tran.ExecuteNonQuery("update tableStatus set status = @status, updatedBy = @updatedBy, rowVersion = rowVersion + 1, updatedDateTime = @updatedDateTime where userId = @userId and uid = @uid and del = 0",
                            CreateHostDbParameter("@status", (short)tableStatus.Status), CreateHostDbParameter("@updatedBy", order.UpdatedBy), CreateHostDbParameter("@updatedDateTime", DateTime.Now),
                            CreateHostDbParameter("@userId", userId), CreateHostDbParameter("@uid", tableStatus.Uid));
                    }
                    tran.Commit();
                }
            }
            simpleDto = CreateOrderDto(userId, new List<long> { order.Uid });
            // When tableStatus is null, TableUids from CreateOrderDto is kept. Otherwise it is
            // replaced by the session's table.
            if (tableStatus != null)
            {
                var statuses = new TableStatusService().GetTableStatusByUids(userId, new[] { tableStatus.Uid }).ToList();
                simpleDto.TableStatuses = statuses;
                simpleDto.TableUids = statuses.Select(i => i.TableUid).ToList();
            }
            return true;
        }

        /// <summary>
        /// Replaces rather than merges. With an order uid, all of that order's payments are removed
        /// whatever their session; with 0, only the session's payments that belong to no order. A
        /// null or empty list therefore just clears them.
        /// </summary>
        private void ReplacePayments(ISQLExecutor executor, int userId, long pendingOrderUid, long tableStatusUid, IEnumerable<PendingOrderPayment> payments)
        {
            if (pendingOrderUid > 0)
            {
                executor.ExecuteNonQuery("delete from pendingOrderPayment where userId = @userId and pendingOrderUid = @pendingOrderUid",
                    CreateHostDbParameter("@userId", userId), CreateHostDbParameter("@pendingOrderUid", pendingOrderUid));
            }
            else
            {
                executor.ExecuteNonQuery("delete from pendingOrderPayment where userId = @userId and tableStatusUid = @tableStatusUid and pendingOrderUid = 0",
                    CreateHostDbParameter("@userId", userId), CreateHostDbParameter("@tableStatusUid", tableStatusUid));
            }
            // The inserted rows take their order and session uids from the arguments, so they land
            // under exactly the key that was just cleared.
            InsertPayments(executor, userId, pendingOrderUid, tableStatusUid, payments);
        }

        private void InsertPayments(ISQLExecutor executor, int userId, long pendingOrderUid, long tableStatusUid, IEnumerable<PendingOrderPayment> payments)
        {
            // One timestamp serves the whole batch. A payment whose CreatedDateTime is
            // DateTime.MinValue takes it as its created time too, so for a new payment the created
            // and updated times are equal.
            var now = DateTime.Now;
            foreach (var p in payments ?? Enumerable.Empty<PendingOrderPayment>())
            {
                executor.ExecuteNonQuery(InsertPaymentSql,
                    CreateHostDbParameter("@userId", userId), CreateHostDbParameter("@uid", p.Uid), CreateHostDbParameter("@pendingOrderUid", pendingOrderUid),
                    CreateHostDbParameter("@tableStatusUid", tableStatusUid), CreateHostDbParameter("@payMethodCode", p.PayMethodCode), CreateHostDbParameter("@payMethod", p.PayMethod),
                    CreateHostDbParameter("@payMethodCaption", p.PayMethodCaption), CreateHostDbParameter("@localOrderNo", p.LocalOrderNo), CreateHostDbParameter("@paymentId", p.PaymentId),
                    CreateHostDbParameter("@extenalOrderNo", p.ExtenalOrderNo), CreateHostDbParameter("@code", p.Code), CreateHostDbParameter("@otherDatas", p.OtherDatas),
                    CreateHostDbParameter("@amount", p.Amount), CreateHostDbParameter("@changeAmount", p.ChangeAmount),
                    CreateHostDbParameter("@createdDateTime", p.CreatedDateTime == DateTime.MinValue ? now : p.CreatedDateTime), CreateHostDbParameter("@updatedDateTime", now));
            }
        }

        /// <summary>
        /// Marks the orders as changed without touching their content, so other devices can see a
        /// newer rowVersion and updater.
        /// </summary>
        private void TouchOrders(ISQLExecutor executor, int userId, string deviceId, List<long> orderUids)
        {
            executor.ExecuteNonQuery("update pendingOrder set updatedBy = @updatedBy, rowVersion = rowVersion + 1, updatedDateTime = @updatedDateTime where userId = @userId and uid in (@uids)",
                CreateHostDbParameter("@updatedBy", deviceId), CreateHostDbParameter("@updatedDateTime", DateTime.Now), CreateHostDbParameter("@userId", userId), CreateHostDbParameter("@uids", orderUids));
        }

        /// <summary>
        /// The single-session counterpart of TouchOrders, which callers use after changing payments
        /// that belong to the session.
        /// </summary>
        private void TouchTableStatus(ISQLExecutor executor, int userId, string deviceId, long tableStatusUid)
        {
            executor.ExecuteNonQuery("update tableStatus set updatedBy = @updatedBy, rowVersion = rowVersion + 1, updatedDateTime = @updatedDateTime where userId = @userId and uid = @uid",
                CreateHostDbParameter("@updatedBy", deviceId), CreateHostDbParameter("@updatedDateTime", DateTime.Now), CreateHostDbParameter("@userId", userId), CreateHostDbParameter("@uid", tableStatusUid));
        }

        /// <summary>
        /// Reads the stored orders through GetOrders. TableUids holds the distinct tables of the
        /// orders that were found.
        /// </summary>
        private ChangeTableStatusAndPendingOrderSimpleDto CreateOrderDto(int userId, List<long> orderUids)
        {
            var orders = GetOrders(userId, orderUids).ToList();
            return new ChangeTableStatusAndPendingOrderSimpleDto
            {
                OrderExtends = orders,
                TableUids = orders.Select(i => i.Order.TableUid).Distinct().ToList()
            };
        }
    }
}
