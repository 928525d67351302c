/*
 * Writes table sessions and held orders for one user, using one database transaction per call,
 * then reads the stored rows back into the change dto. Each writer first settles the userId and
 * links the session and the order to each other: PendingOrderUid goes on the session and
 * TableStatusUid on the order. It then saves the session, then the order with its lines and
 * payments through SaveOrderExtend, and commits. The dto is built only after the commit, from a
 * fresh read, so it carries the stored values rather than the caller's objects. The two has-checks
 * open their own connection for callers that test before writing.
 */
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.HostExtension.Objects;
using PendingOrder = PeltaLin.Domain.Objects.PendingOrder;
using PendingOrderExtend = PeltaLin.Domain.Objects.PendingOrderExtend;
using PendingOrderItem = PeltaLin.Domain.Objects.PendingOrderItem;
using PendingOrderPayment = PeltaLin.Domain.Objects.PendingOrderPayment;
using TableStatus = PeltaLin.Domain.Objects.TableStatus;

namespace PeltaLin.HostExtension
{
    /// <summary>
    /// 点单并收银 (DianDanAndShouYinAction): the table session and its settled order (lines and
    /// payments) are stored in one transaction; with isClearTable the order is finished and both
    /// are removed at once, as the paid table is cleared.
    /// </summary>
    partial class PendingOrderService
    {
        public bool DianDanAndShouYin(TableStatus tableStatus, PendingOrder order, IEnumerable<PendingOrderItem> orderItems, IEnumerable<PendingOrderPayment> payments,
            bool isClearTable, out string msg, out ChangeTableStatusAndPendingOrderSimpleDto simpleDto)
        {
            msg = null;
            simpleDto = null;
            // The order's userId is used when it is positive, and the session's otherwise. For
            // example, order.UserId 0 and tableStatus.UserId 12 gives 12. The records and the
            // connection all use that one value.
            int userId = order.UserId > 0 ? order.UserId : tableStatus.UserId;
            // The links must be set before saving, so that the stored session points at this order
            // and the order points back at the session.
            tableStatus.UserId = userId;
            tableStatus.PendingOrderUid = order.Uid;
            order.TableStatusUid = tableStatus.Uid;
            using (var conn = CreateHostConn(userId))
            {
                using (var tran = conn.BeginTransaction())
                {
                    // Nothing is committed until tran.Commit, so an exception in any step leaves
                    // the commit undone.
                    SaveTableStatus(tran, tableStatus);
                    SaveOrderExtend(tran, userId, new PendingOrderExtend { Order = order, Items = orderItems, Payments = payments });
                    if (isClearTable)
                    {
                        // The order is first marked Finish and then soft-deleted, so the removed
                        // row still carries the Finish state.
                        tran.ExecuteNonQuery("update pendingOrder set state = @finish where userId = @userId and uid = @uid",
                            CreateHostDbParameter("@finish", (short)PendingOrderState.Finish), CreateHostDbParameter("@userId", userId), CreateHostDbParameter("@uid", order.Uid));
                        // Each soft delete is stamped with the updater of its own record:
                        // order.UpdatedBy for the order and tableStatus.UpdatedBy for the session.
                        SoftDelete(tran, "pendingOrder", userId, order.UpdatedBy, new List<long> { order.Uid });
                        SoftDelete(tran, "tableStatus", userId, tableStatus.UpdatedBy, new List<long> { tableStatus.Uid });
                    }
                    tran.Commit();
                }
            }
            // After clearing, nothing is read back because both rows are deleted. The dto lists
            // only the table and the removed uids.
            if (isClearTable)
            {
                simpleDto = new ChangeTableStatusAndPendingOrderSimpleDto
                {
                    TableUids = new[] { tableStatus.TableUid },
                    DeletePendingOrderUIds = new[] { order.Uid },
                    DeleteTableStatusUIds = new[] { tableStatus.Uid }
                };
                return true;
            }
            // TableUids from CreateOrderDto is overwritten below by the tables of the sessions
            // that were read. If the session cannot be read, the list ends up empty.
            simpleDto = CreateOrderDto(userId, new List<long> { order.Uid });
            var statuses = new TableStatusService().GetTableStatusByUids(userId, new[] { tableStatus.Uid }).ToList();
            simpleDto.TableStatuses = statuses;
            simpleDto.TableUids = statuses.Select(i => i.TableUid).ToList();
            return true;
        }
    }

    public partial class TableStatusService
    {
        /// <summary>
        /// True when the table has a live session of another group than the given one (another
        /// device opened it).
        /// </summary>
        public bool hasTableStatus(int userId, long tableUid, long groupUid)
        {
            using (var conn = CreateHostConn(userId))
            {
                // Delegates to the overload that takes a connection. The connection is disposed as
                // soon as that overload returns.
                return hasTableStatus(conn, userId, tableUid, groupUid);
            }
        }
    }
}

namespace PeltaLin.HostExtension
{
    /// <summary>
    /// The newer held-order writes on the orders as the Domain's records (ThirdCoupon, joined tables).
    /// </summary>
    partial class PendingOrderService
    {
        /// <summary>
        /// True when the session or the order already holds an order (another device ordered first).
        /// </summary>
        public bool hasPendingOrder(int userId, long tableStatusUid, long pendingOrderUid)
        {
            using (var conn = CreateHostConn(userId))
            {
                // Delegates to the overload that takes a connection, then disposes the connection.
                return hasPendingOrder(conn, userId, tableStatusUid, pendingOrderUid);
            }
        }

        /// <summary>
        /// 团购券下单: the coupon order's own table session, the order with its lines and payments,
        /// and its coupons, in one transaction.
        /// </summary>
        public bool AddByThirdCoupon(TableStatus tableStatus, PendingOrder order, IEnumerable<PendingOrderItem> orderItems, IEnumerable<PendingOrderPayment> orderPayments,
            List<OrderThirdCouponInfo> thirdCoupons, List<PendingOrderCouponCost> promotionCoupons, out string msg, out ChangeTableStatusAndPendingOrderSimpleDto simpleDto)
        {
            msg = null;
            // The userId is settled and the records linked the same way as in DianDanAndShouYin.
            int userId = order.UserId > 0 ? order.UserId : tableStatus.UserId;
            tableStatus.UserId = userId;
            tableStatus.PendingOrderUid = order.Uid;
            order.TableStatusUid = tableStatus.Uid;
            using (var conn = CreateHostConn(userId))
            {
                using (var tran = conn.BeginTransaction())
                {
                    SaveTableStatus(tran, tableStatus);
                    SaveOrderExtend(tran, userId, new PendingOrderExtend { Order = order, Items = orderItems, Payments = orderPayments });
                    // DeleteInsert replaces the coupon rows of this order. Both coupon lists are
                    // written on the same tran, so they commit together with the session and the
                    // order.
                    new DataServices.OrderThirdCouponInfoService().DeleteInsert(tran, userId, order.Uid, thirdCoupons);
                    new DataServices.PendingOrderCouponCostService().DeleteInsert(tran, userId, order.Uid, promotionCoupons);
                    tran.Commit();
                }
            }
            simpleDto = CreateStatusAndOrderDto(userId, new[] { tableStatus.Uid }, new List<long> { order.Uid });
            return true;
        }

        /// <summary>
        /// 团购券改单: the coupon order (with its session and coupons) is removed, then the new coupon
        /// order, when there is one, is stored; the dto carries both (a session or order stored again
        /// under its uid is not listed as deleted).
        /// </summary>
        public bool DeleteAddByThirdCoupon(int userId, string deviceId, long pendingOrderUid, long tableStatusUid, ThirdCouponPendingOrderRequestModel addModel,
            out string msg, out ChangeTableStatusAndPendingOrderSimpleDto simpleDto)
        {
            msg = null;
            ChangeTableStatusAndPendingOrderSimpleDto deleteDto;
            // AddByThirdCoupon below opens its own connection and transaction, so it is not part
            // of whatever this removal wrote.
            if (!DeleteByThirdCoupon(userId, deviceId, pendingOrderUid, tableStatusUid, out deleteDto))
            {
                msg = "订单已不存在，请刷新后操作！";
                simpleDto = null;
                return false;
            }
            // A null addModel means removal only, and the removal's dto is returned as it is.
            if (addModel == null)
            {
                simpleDto = deleteDto;
                return true;
            }
            // The order and its lines are read through the
            // IProductStockOccupateableWithPendingOrder view of the model. The session, payments
            // and coupons are read from the model itself.
            IProductStockOccupateableWithPendingOrder request = addModel;
            if (!AddByThirdCoupon(addModel.TableStatus, request.Order, request.OrderItems, addModel.OrderPayments, addModel.ThirdCoupons, addModel.PromotionCoupons, out msg, out simpleDto))
            {
                return false;
            }
            // Merges the two dtos: tables from both, and deletions minus anything stored again.
            // For example, deleted orders {5, 9} with a new order uid of 9 leave
            // DeletePendingOrderUIds as {5}, so receivers do not drop the order that was just
            // added back.
            simpleDto.TableUids = simpleDto.TableUids.Union(deleteDto.TableUids).ToList();
            simpleDto.DeletePendingOrderUIds = deleteDto.DeletePendingOrderUIds.Where(i => i != request.Order.Uid).ToList();
            simpleDto.DeleteTableStatusUIds = deleteDto.DeleteTableStatusUIds.Where(i => i != addModel.TableStatus.Uid).ToList();
            var addedCouponUids = (addModel.ThirdCoupons ?? new List<OrderThirdCouponInfo>()).Select(i => i.Uid).ToList();
            var addedCouponCostUids = (addModel.PromotionCoupons ?? new List<PendingOrderCouponCost>()).Select(i => i.Uid).ToList();
            // The ?. keeps a null list null instead of turning it into an empty one. Coupons
            // stored again under the same uid are taken out of the deleted lists.
            simpleDto.DeleteThirdCouponInfoUids = deleteDto.DeleteThirdCouponInfoUids?.Where(i => !addedCouponUids.Contains(i)).ToList();
            simpleDto.DeleteCouponCostUids = deleteDto.DeleteCouponCostUids?.Where(i => !addedCouponCostUids.Contains(i)).ToList();
            return true;
        }

        /// <summary>
        /// 组合落单: the coupon orders (each on its own new session of the table's group, with its coupons) and
        /// the normal order (the table's own session and order) in one transaction.
        /// </summary>
        public bool AddByCouponAndNormal(int userId, List<ThirdCouponPendingOrderRequestModel> couponOrders, List<AddPendingOrderRequestModel> normalOrders,
            out string msg, out ChangeTableStatusAndPendingOrderSimpleDto simpleDto)
        {
            msg = null;
            // Uids are collected across both loops, so a single dto covers every session and order
            // written.
            var statusUids = new List<long>();
            var orderUids = new List<long>();
            using (var conn = CreateHostConn(userId))
            {
                using (var tran = conn.BeginTransaction())
                {
                    // Each coupon order sets the userId and the links exactly as AddByThirdCoupon
                    // does, but all coupon orders share the one transaction.
                    foreach (var couponOrder in couponOrders)
                    {
                        IProductStockOccupateableWithPendingOrder request = couponOrder;
                        var order = request.Order;
                        couponOrder.TableStatus.UserId = userId;
                        couponOrder.TableStatus.PendingOrderUid = order.Uid;
                        order.TableStatusUid = couponOrder.TableStatus.Uid;
                        SaveTableStatus(tran, couponOrder.TableStatus);
                        SaveOrderExtend(tran, userId, new PendingOrderExtend { Order = order, Items = request.OrderItems, Payments = couponOrder.OrderPayments });
                        new DataServices.OrderThirdCouponInfoService().DeleteInsert(tran, userId, order.Uid, couponOrder.ThirdCoupons);
                        new DataServices.PendingOrderCouponCostService().DeleteInsert(tran, userId, order.Uid, couponOrder.PromotionCoupons);
                        statusUids.Add(couponOrder.TableStatus.Uid);
                        orderUids.Add(order.Uid);
                    }
                    // Normal orders are saved after all the coupon orders. Unlike the loop above,
                    // this loop sets no userId or links before saving.
                    foreach (var normalOrder in normalOrders)
                    {
                        IProductStockOccupateableWithPendingOrder request = normalOrder;
                        var order = request.Order;
                        // The order's currently stored version is read on conn and passed to
                        // SaveModel, together with the session, the order, its lines and its
                        // payments.
                        SaveModel(tran, userId, normalOrder.TableStatus, order, request.OrderItems, normalOrder.OrderPayments, GetPendingOrderVersion(conn, userId, order.Uid));
                        statusUids.Add(normalOrder.TableStatus.Uid);
                        orderUids.Add(order.Uid);
                    }
                    tran.Commit();
                }
            }
            simpleDto = CreateStatusAndOrderDto(userId, statusUids, orderUids);
            return true;
        }

        /// <summary>
        /// 联台开台点单: each joined table's session and its order (when it has one), in one transaction.
        /// </summary>
        public bool Add(int userId, List<AddPendingOrderRequestModel> models, out string msg, out ChangeTableStatusAndPendingOrderSimpleDto simpleDto)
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
                        model.TableStatus.UserId = userId;
                        // A model may carry only a session. That session is still saved, but it
                        // gets no order link and adds no order uid.
                        if (order != null)
                        {
                            model.TableStatus.PendingOrderUid = order.Uid;
                            order.TableStatusUid = model.TableStatus.Uid;
                        }
                        SaveTableStatus(tran, model.TableStatus);
                        if (order != null)
                        {
                            SaveOrderExtend(tran, userId, new PendingOrderExtend { Order = order, Items = request.OrderItems, Payments = model.OrderPayments });
                            orderUids.Add(order.Uid);
                        }
                    }
                    tran.Commit();
                }
            }
            // Every model's session is read back, including sessions without an order.
            simpleDto = CreateStatusAndOrderDto(userId, models.Select(i => i.TableStatus.Uid), orderUids);
            return true;
        }

        /// <summary>
        /// Builds the dto from stored data: orders through CreateOrderDto, then sessions by uid
        /// with duplicates removed. TableUids is then replaced by the sessions' tables. For
        /// example, orders on tables 3 and 4 with a session only on table 3 gives {3}.
        /// </summary>
        private ChangeTableStatusAndPendingOrderSimpleDto CreateStatusAndOrderDto(int userId, IEnumerable<long> tableStatusUids, List<long> orderUids)
        {
            var dto = CreateOrderDto(userId, orderUids);
            var statuses = new TableStatusService().GetTableStatusByUids(userId, tableStatusUids.Distinct().ToList()).ToList();
            dto.TableStatuses = statuses;
            // Distinct is needed because several sessions can belong to the same table.
            dto.TableUids = statuses.Select(i => i.TableUid).Distinct().ToList();
            return dto;
        }
    }
}
