/*
 * Sends paid pending orders from this terminal to the host, and turns a finished ticket plus its
 * payments into a pending order that is submitted to the host. The submit path has a fixed order.
 * SubmitOrders first marks the table statuses and pending orders as PaidUnUpload and locks
 * editing. It then calls HandleUploadOrders, which loads the orders and calls
 * ConfirmPendingOrders. ConfirmPendingOrders recalculates received amounts through
 * BuildPendingOrdersForConfirm and sends action 2007. UploadPaidOrder reuses HandleUploadOrders to
 * retry statuses left in PaidUnUpload. BuildAndSubmitOrders picks or creates a table status, sends
 * action 2016, and on success records stock occupation in a background task.
 */
using Newtonsoft.Json;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PosTouch.ViewModels.ChineseFoodPage;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using PeltaLin.Domain.Objects;
using System.Threading.Tasks;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using TableStatus = PeltaLin.Domain.Objects.TableStatus;
using PendingOrder = PeltaLin.Domain.Objects.PendingOrder;
using PendingOrderExtend = PeltaLin.Domain.Objects.PendingOrderExtend;
using PendingOrderItem = PeltaLin.Domain.Objects.PendingOrderItem;
using PendingOrderPayment = PeltaLin.Domain.Objects.PendingOrderPayment;

namespace PosTouch
{
    /// <summary>
    /// Singleton with no per-instance state; every method gets its repositories and services from
    /// ObjectsContainer at call time.
    /// </summary>
    public class PendingManager
    {
        /// <summary>
        /// The single shared instance, assigned once by the static constructor and never replaced.
        /// </summary>
        private static PendingManager instance;

        /// <summary>
        /// The runtime runs a static constructor once, thread-safely, before Instance is first
        /// read, so no locking is needed here.
        /// </summary>
        static PendingManager()
        {
            instance = new PendingManager();
        }

        /// <summary>
        /// Private so the only instance is the one created by the static constructor.
        /// </summary>
        private PendingManager()
        {
        }

        public static PendingManager Instance
        {
            get
            {
                return instance;
            }
        }
        /// <summary>
        /// 提交已收银挂单至主机
        /// </summary>
        /// <param name="pendingOrderUids"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public bool SubmitOrders(List<long> pendingOrderUids, out string msg)
        {
            msg = string.Empty;
            // A null or empty list counts as success with nothing to do, so callers get true and
            // an empty message.
            if (pendingOrderUids == null || !pendingOrderUids.Any())
            {
                LoggerFactory.GetLogger()
                    .Info("【主分机】提交已收银挂单时pendingOrderUids为空，本次无需处理");
                return true;
            }
            LoggerFactory.GetLogger()
                .InfoFormat("{0}{1}",
                            "【主分机】准备提交已收银挂单至主机，pendingOrderUids:",
                            JsonHelper.ToJson(pendingOrderUids));
            var tableStatusRepo = ObjectsContainer.GetObject<ITableStatusRepository>();
            // Table statuses are looked up by pending order uid, and from here on the statuses
            // drive the work, not the uids passed in.
            var tableStatusList = tableStatusRepo.GetTableStatusByPendingOrderUids(pendingOrderUids);
            // With no matching table status, nothing is marked, locked or sent, and the call still
            // reports success.
            if (tableStatusList == null || !tableStatusList.Any())
            {
                LoggerFactory.GetLogger()
                    .InfoFormat("{0}{1}",
                                "【主分机】提交已收银挂单时未找到桌台状态，本次无需处理，pendingOrderUids:",
                                JsonHelper.ToJson(pendingOrderUids));
                return true;
            }
            var tableStatusUids = tableStatusList.Select(i => i.Uid).ToList();
            //标记为待上传 用于 如果此时保存 返回数据过程发生异常 则此单作为待上传状态 可以每半小时重试一次
            LoggerFactory.GetLogger()
                .InfoFormat("【主分机】提交前标记桌台为PaidUnUpload，tableStatusUids:{0},pendingOrderUids:{1}",
                            JsonHelper.ToJson(tableStatusUids), JsonHelper.ToJson(pendingOrderUids)
                           );
            // Both updates happen before the send, table statuses first and then pending orders.
            // If the host call or its response fails later, the rows are already in PaidUnUpload
            // for UploadPaidOrder to find.
            tableStatusRepo.UpdateTableStatusState(tableStatusUids, TableInStatus.PaidUnUpload);//付款待上传
            ObjectsContainer.GetObject<IPendingOrderRepository>().UpdatePendinOrderState(pendingOrderUids, PendingOrderState.PaidUnUpload);
            //设置菜品为原单加菜不可取消
            OrderEditLockService.SetDisableUnlock(tableStatusList);

            // When the method gets this far, the success flag and message come entirely from
            // HandleUploadOrders. The empty message set above is only what the early returns
            // report.
            return HandleUploadOrders(tableStatusList, out msg);
        }

        /// <summary>
        /// 主动上传未上传成功的已收银订单
        /// </summary>
        public void UploadPaidOrder()
        {
            // The start time is 30 minutes before the local clock. For example, a run at 12:00
            // passes 11:30 to the repository query.
            var startTime = DateTime.Now.AddMinutes(-30);
            var tableStatusList = ObjectsContainer.GetObject<ITableStatusRepository>()
                                                  .GetTableStatusByPaidUnload(startTime);
            if (tableStatusList == null || !tableStatusList.Any())
            {
                return;
            }
            string strErrMsg = string.Empty;
            // The result and message are dropped here, because ConfirmPendingOrders already logs
            // both success and failure.
            HandleUploadOrders(tableStatusList,out strErrMsg);
        }

        /// <summary>
        /// Shared by SubmitOrders and UploadPaidOrder. It loads the pending orders attached to the
        /// given table statuses and sends them as one batch.
        /// </summary>
        private bool HandleUploadOrders(List<TableStatus> statusList, out string msg)
        {
            var orders = ObjectsContainer.GetObject<IPendingOrderRepository>()
                                                        .GetPendinOrderByTableStatusUids(statusList.Select(i => i.Uid)
                                                                                                   .ToList());

            // With no orders found it returns false and a message, and the edit lock set by
            // SubmitOrders stays in place.
            if (orders == null || !orders.Any())
            {
                msg = "未找到需要提交的挂单数据";
                LoggerFactory.GetLogger()
                                 .ErrorFormat("【主分机】提交已收银挂单至主机失败：未找到挂单数据，tableStatusUids:{0}",
                                              JsonHelper.ToJson(statusList.Select(i => i.Uid)));

                return false;
            }
            // The edit lock is released only after a confirmed success. On failure the orders
            // remain locked and in PaidUnUpload.
            bool b = ConfirmPendingOrders(statusList, orders, out msg);
            if (b)
            {
                //解锁
                OrderEditLockService.UnlockWithEnable(statusList);
            }
            return b;
        }

        /// <summary>
        /// Builds a single confirm request for all the given statuses and orders, sends it as
        /// action 2007, and always logs and calls AfterSend, whether the send succeeds, fails or
        /// throws.
        /// </summary>
        private bool ConfirmPendingOrders(List<TableStatus> statuss, List<PendingOrder> orders, out string msg)
        {
            var systemSettingRepository = ObjectsContainer.GetObject<PeltaLin.Domain.Repositories.ISystemSettingRepository>();
            msg = null;
            // Null entries are removed up front, so every later projection here can read order
            // fields directly.
            var validOrders = orders == null ? new List<PendingOrder>() : orders.Where(T => T != null).ToList();
            // The states are captured before BuildPendingOrdersForConfirm overwrites every order's
            // State, so the context data keeps the pre-confirm state. Order uids must be unique
            // here, since ToDictionary throws on a repeated key.
            var originOrderStateDictionary = validOrders.ToDictionary(T => T.Uid, T => T.State);
            // This is a deferred query. It is only evaluated when the log lines in the finally
            // block serialize it.
            var pendingOrderUids = validOrders.Select(T => T.Uid);
            var ordersForConfirm = BuildPendingOrdersForConfirm(validOrders);
            // Each status row carries its RowVersion. Group uids of 0 are left out of
            // PendingOrderGroupUids. IsClearTable is true only when the ClearPosTable setting
            // equals exactly "1".
            var confirmModel = new PeltaLin.HostExtension.Objects.ConfirmPendingOrderRequestModel
            {
                TableStatuss = statuss.Select(T => new PeltaLin.HostExtension.Objects.TableRowModel
                {
                    TableUid = T.TableUid,
                    TableStatusUid = T.Uid,
                    TableStatusRowVersion = T.RowVersion,
                }).ToList(),
                PendingOrderGroupUids = validOrders.Select(T => T.GroupUid).Where(T => T != 0),
                Orders = ordersForConfirm.Select(T => T.ToHostRecord()).ToList(),
                IsClearTable = systemSettingRepository.GetValue(PeltaLin.Domain.Objects.SystemSettingKey.ClearPosTable, "") == "1",
                IsUseInventoryLock = PosClientContext.IsUseInventoryLock
            };
            // Only the first valid order is used to find a ticket serial. If that order has no
            // exactly matched ticket, or the ticket's Sn is empty, TicketSn is left unset.
            var ticketRepository = ObjectsContainer.GetObject<PeltaLin.Domain.Repositories.ITicketRepository>();
            var firstOrder = validOrders.FirstOrDefault();
            var exactMatchedTicket = firstOrder == null ? null : GetExactMatchedTicket(ticketRepository, firstOrder.Uid);
            if (exactMatchedTicket != null && !string.IsNullOrEmpty(exactMatchedTicket.Sn))
            {
                confirmModel.TicketSn = exactMatchedTicket.Sn;
            }
            ActionRequestCallbackData callBackData = new ActionRequestCallbackData();
            var clientContextData = new ClientContextData
            {
                PendingOrderTraceStateBeforeByOrderUid = originOrderStateDictionary,
            };
            // PCC data is built only when the clear-table setting is on, and it is built from the
            // unfiltered orders argument.
            if (confirmModel.IsClearTable)
            {
                clientContextData.PCCData = PCCData.BuildDataForConfirmPendingOrders(orders);
            }
            callBackData.ContextData = clientContextData;
            bool success = false;

            try
            {
                // A true result from Send is only the first condition. After BeginRequest the
                // response must also be non-null; otherwise success turns false and msg is
                // replaced with a host-connection error text.
                success = BaseClientAction.Send(2007,
                                                                  confirmModel,
                                                                  out msg,
                                                                  callBackData);
                callBackData.BeginRequest();

                if (success)
                {
                    success = callBackData.ResponseData != null;
                    if (!success)
                    {
                        msg = "连接主机异常";
                    }
                }
            }
            finally
            {
                // This runs even when Send or BeginRequest throws. In that case success is still
                // false, the failure is logged, AfterSend is called, and the exception then
                // continues to the caller.
                if (success)
                {
                    LoggerFactory.GetLogger()
                                 .Info(string.Format("【主分机】本次提交{0}笔单据至主机,同步成功,pendingOrderUids:{1}",
                                                     validOrders.Count, JsonHelper.ToJson(pendingOrderUids)));
                }
                else
                {
                    LoggerFactory.GetLogger()
                                 .Error(string.Format("【主分机】本次提交{0}笔单据至主机,同步失败,原因:{1},pendingOrderUids:{2}",
                                                      validOrders.Count, msg, JsonHelper.ToJson(pendingOrderUids)));
                }

                BaseClientAction.AfterSend(2007, confirmModel, callBackData, success, msg);
            }
            return success;
        }

        /// <summary>
        /// Mutates the passed order objects in place. It sets ReceivedAmount when one is
        /// calculated, may zero Discount, and sets every order to FormalPendingOrder. The returned
        /// list holds those same objects.
        /// </summary>
        public List<PendingOrder> BuildPendingOrdersForConfirm(IEnumerable<PendingOrder> sourceOrders)
        {
            // A null input or an input with only null entries yields an empty list, and no
            // repository is touched.
            var orders = (sourceOrders == null ? null : sourceOrders.Where(T => T != null).ToList()
                        ) ?? new List<PendingOrder>();
            if (!orders.Any())
            {
                return orders;
            }

            var pendingOrderRepository = ObjectsContainer.GetObject<IPendingOrderRepository>();
            var tableStatusRepository = ObjectsContainer.GetObject<ITableStatusRepository>();
            var ticketRepository = ObjectsContainer.GetObject<ITicketRepository>();
            var couponInfoRepository = ObjectsContainer.GetObject<IThirdCouponInfoRepository>();
            // Distinct uids are used so a repeated order does not duplicate the batch lookups
            // below.
            var orderUids = orders.Select(T => T.Uid).Distinct().ToList();
            // Each lookup that returns null is swapped for an empty list, so the calculator always
            // receives sequences rather than null.
            var couponCosts = couponInfoRepository.GetPendingOrderCouponCostByPendingOrderUids(orderUids)
                                  ?? new List<PendingOrderCouponCost>();
            var thirdCoupons = couponInfoRepository.GetByPendingOrderUids(orderUids)
                                 ?? new List<OrderThirdCouponInfo>();
            var orderPayments = pendingOrderRepository.GetPendingOrderPaymentsByPendingOrerUids(orderUids)
                                 ?? new List<PendingOrderPaymentForTableDisplay>();
            var tableStatuses = tableStatusRepository.GetTableStatusByPendingOrderUids(orderUids)
                                 ?? new List<TableStatus>();
            // One ticket is fetched per distinct positive group uid found on the table statuses.
            // Groups whose lookup returns no ticket are dropped from the dictionary.
            var ticketsByGroupUid = tableStatuses.Where(T => T != null && T.GroupUid > 0)
                                                 .Select(T => T.GroupUid)
                                                 .Distinct()
                                                 .Select(T => new
                                                 {
                                                     GroupUid = T,
                                                     Ticket = GetMatchedTicketByGroupUid(ticketRepository, T)
                                                 })
                                                 .Where(T => T.Ticket != null)
                                                 .ToDictionary(T => T.GroupUid, T => T.Ticket);
            // Each order also gets its exact hang-order ticket when one passes the uid check. This
            // dictionary is keyed by order uid, so a repeated order uid would throw here.
            var exactTicketsByOrderUid = orders.Select(T => new
                                               {
                                                   OrderUid = T.Uid,
                                                   Ticket = GetExactMatchedTicket(ticketRepository, T.Uid)
                                               })
                                               .Where(T => T.Ticket != null)
                                               .ToDictionary(T => T.OrderUid, T => T.Ticket);
            // The group ticket takes precedence, and the exact ticket is only the fallback; see
            // BuildTicketBindings.
            var ticketBindings = BuildTicketBindings(orders, tableStatuses, ticketsByGroupUid, exactTicketsByOrderUid);
            // Every order is projected with its total, creation time and a self-service prepay
            // flag. Coupons, third-party coupons and payments are each reduced to their order uid
            // and an amount, except third coupons, which carry only the uid.
            var receivedAmountResult = PendingOrderReceivedAmountCalculator.Calculate(
                orders.Select(T => new PendingOrderReceivedAmountOrder
                {
                    Uid = T.Uid,
                    TotalAmount = T.TotalAmount,
                    CreatedDateTime = T.CreatedDateTime,
                    IsSelfServicePrePayOrder = T.SourceType == PendingOrderSourceType.SelfServicePrePayOrder
                }),
                ticketBindings,
                couponCosts.Select(T => new PendingOrderReceivedAmountCoupon
                {
                    OrderUid = T.PendingOrderUid,
                    PaidAmount = T.PaidAmount
                }),
                thirdCoupons.Select(T => new PendingOrderReceivedAmountThirdCoupon
                {
                    OrderUid = T.PendingOrderUid
                }),
                orderPayments.Select(T => new PendingOrderReceivedAmountPayment
                {
                    OrderUid = T.PendingOrderUid,
                    Amount = T.Amount
                })
            );

            // Only used for logging. For each order with no ticket it records the group uid bound
            // through its table status, or 0 when there is none.
            if (receivedAmountResult.MissingTicketOrderUids.Any())
            {
                // When several statuses point at one order, the first status's group uid is used,
                // the same rule BuildTicketBindings applies.
                var groupUidByOrderUid = tableStatuses.Where(T =>
                                                              T != null
                                                              && T.PendingOrderUid.GetValueOrDefault() > 0
                                                              && T.GroupUid > 0)
                                                      .GroupBy(T => T.PendingOrderUid.Value)
                                                      .ToDictionary(T => T.Key, T => T.First().GroupUid);
                LoggerFactory.GetLogger().InfoAsync(
                    string.Format("挂单确认实收金额计算未找到票据，pendingOrderUids:{0},groupBindings:{1}",
                        JsonHelper.ToJson(receivedAmountResult.MissingTicketOrderUids),
                        JsonHelper.ToJson(receivedAmountResult.MissingTicketOrderUids.ToDictionary(T => T, T => groupUidByOrderUid.ContainsKey(T) ? groupUidByOrderUid[T] : 0L))));
            }

            foreach (var order in orders)
            {
                decimal receivedAmount;
                // An order missing from ReceivedAmounts keeps whatever ReceivedAmount it already
                // had.
                if (receivedAmountResult.ReceivedAmounts.TryGetValue(order.Uid, out receivedAmount))
                {
                    order.ReceivedAmount = receivedAmount;
                }

                // Discount is cleared when the order's bound ticket has a zero total, or when the
                // order is a self-service prepay order with a zero total. For example, a prepay
                // order with TotalAmount 0 and Discount 5 ends with Discount 0.
                if (ticketBindings.Any(T => T.OrderUid == order.Uid && T.TicketTotalAmount == decimal.Zero)
                    || (order.SourceType == PendingOrderSourceType.SelfServicePrePayOrder
                        && order.TotalAmount == decimal.Zero))
                {
                    order.Discount = decimal.Zero;
                }

                // Every order becomes a formal pending order here, whatever its previous state,
                // which is why ConfirmPendingOrders records the old states first.
                order.State = PendingOrderState.FormalPendingOrder;
            }

            return orders;
        }

        /// <summary>
        /// Produces at most one binding per order. A null argument is treated as empty, and orders
        /// without a usable ticket get no binding at all.
        /// </summary>
        private static List<PendingOrderReceivedAmountTicketBinding> BuildTicketBindings(
            IEnumerable<PendingOrder> orders,
            IEnumerable<TableStatus> tableStatuses,
            IDictionary<long, Ticket> ticketsByGroupUid,
            IDictionary<long, Ticket> exactTicketsByOrderUid)
        {
            var validOrders = orders == null
                ? new List<PendingOrder>()
                : orders.Where(T => T != null).ToList() ?? new List<PendingOrder>();
            // Maps order uid to group uid using only statuses with a positive order uid and a
            // positive group uid, taking the first on duplicates. For example, statuses (order 10,
            // group 5) and (order 10, group 6) give 10→5.
            var groupUidByOrderUid = (tableStatuses ?? Enumerable.Empty<TableStatus>())
                                     .Where(T => T != null
                                                 && T.PendingOrderUid.GetValueOrDefault() > 0
                                                 && T.GroupUid > 0)
                                     .GroupBy(T => T.PendingOrderUid.Value)
                                     .ToDictionary(T => T.Key, T => T.First().GroupUid);
            var ticketBindings = new List<PendingOrderReceivedAmountTicketBinding>();

            foreach (var order in validOrders)
            {
                Ticket ticket = null;
                long groupUid;
                // For example, order 10 in group 5: if group 5 has ticket A and order 10 also has
                // an exact ticket B, A is bound. B is used only when no group ticket is found.
                if (groupUidByOrderUid.TryGetValue(order.Uid, out groupUid) && ticketsByGroupUid != null)
                {
                    ticketsByGroupUid.TryGetValue(groupUid, out ticket);
                }

                if (ticket == null && exactTicketsByOrderUid != null)
                {
                    exactTicketsByOrderUid.TryGetValue(order.Uid, out ticket);
                }

                // A ticket with a non-positive UId is treated like no ticket, so no binding is
                // created for that order.
                if (ticket != null && ticket.UId > 0)
                {
                    ticketBindings.Add(new PendingOrderReceivedAmountTicketBinding
                    {
                        OrderUid = order.Uid,
                        TicketUid = ticket.UId,
                        TicketTotalAmount = ticket.TotalAmount
                    });
                }
            }

            return ticketBindings;
        }

        /// <summary>
        /// 已确认挂单以 TableStatus.PendingOrderUid 精确一致作为票号匹配链路
        /// 防止出现不同桌台挂单uid大小都差不多情况 导致kds出现了其它桌票号
        /// </summary>
        private Ticket GetExactMatchedTicket(ITicketRepository ticketRepository, long pendingOrderUid)
        {
            // A null repository or a non-positive uid returns null without querying.
            if (ticketRepository == null || pendingOrderUid <= 0)
            {
                return null;
            }

            // The repository lookup alone is not relied on. The ticket is also rejected below
            // unless its own hang-order uid list contains this exact uid.
            var ticket = ticketRepository.GetByTicketHangOrderUid(pendingOrderUid);
            if (ticket == null || ticket.UId <= 0)
            {
                return null;
            }

            // A ticket that fails the exact containment check is logged and returned as null, so
            // callers fall back to other matching or to no ticket.
            if (!PendingOrderReceivedAmountCalculator.ContainsExactHangOrderUid(ticket.hangOrderTempUids, pendingOrderUid))
            {
                LoggerFactory.GetLogger().InfoAsync(
                    string.Format("挂单确认实收金额计算忽略疑似模糊匹配票据，pendingOrderUid:{0},ticketUid:{1},hangOrderTempUids:{2}",
                        pendingOrderUid, ticket.UId, ticket.hangOrderTempUids));
                return null;
            }

            return ticket;
        }

        private Ticket GetMatchedTicketByGroupUid(ITicketRepository ticketRepository, long ticketGroupUid)
        {
            // A null repository or a non-positive group uid returns null without querying.
            if (ticketRepository == null || ticketGroupUid <= 0)
            {
                return null;
            }

            // Tickets are fetched without a completion-state filter, and a null result becomes an
            // empty sequence.
            var tickets = ticketRepository.GetTicketsByTicketGroupUidWithoutCheckCompleteState(ticketGroupUid)
                          ?? Enumerable.Empty<Ticket>();
            // Picks the newest ticket with Refund other than 1, ordered by Datetime and then by
            // UId, and falls back to the newest ticket of any kind. For example, with A (refunded,
            // 12:05) and B (not refunded, 12:00) it returns B; with only A it returns A.
            return tickets.Where(T => T != null && T.UId > 0 && T.Refund != 1)
                          .OrderByDescending(T => T.Datetime)
                          .ThenByDescending(T => T.UId)
                          .FirstOrDefault()
                   ?? tickets.Where(T => T != null && T.UId > 0)
                             .OrderByDescending(T => T.Datetime)
                             .ThenByDescending(T => T.UId)
                             .FirstOrDefault();
        }
        /// <summary>
        /// 构建订单实体
        /// </summary>
        /// <param name="ticket"></param>
        /// <param name="customer"></param>
        /// <param name="ticketPayments"></param>
        /// <returns></returns>
        public bool BuildAndSubmitOrders(V_Ticket ticket, Customer customer, IEnumerable<TicketPayment> ticketPayments)
        {
            // Returns false without side effects when the ticket, the payments or the table is
            // missing. Otherwise the result is whether the host accepted action 2016.
            bool sucess = false;
            if (ticket == null)
            {
                return sucess;
            }
            // Count() enumerates the payments here, and they are enumerated again when payment
            // rows are built.
            if (ticketPayments == null || ticketPayments.Count() == 0)
            {
                return sucess;
            };
            // The serial comes from the ticket found by the first hang-order uid. If no ticket is
            // found, TicketSn in the request stays null.
            var ticketSn = ObjectsContainer.GetObject<ITicketRepository>().GetByTicketHangOrderUid(ticket.hangOrderTempUids.FirstOrDefault())?.Sn;
            var tableRepository = ObjectsContainer.GetObject<IRestaurantTableRepository>();
            //获取桌台
            var restaurantTable = tableRepository.GetRestaurantTableByUId(ticket.TableUId);
            // A ticket whose table uid matches no table is not submitted.
            if (restaurantTable == null)
            {
                return sucess;
            }

            // The ticket's creation time is used as the single timestamp for status updates, new
            // rows and payments, and the current time is used only when the ticket has none.
            var current = ticket.CreatedDateTime ?? DateTime.Now;
            //生成挂单uid
            var pendingOrderUid = ticket.hangOrderTempUids.FirstOrDefault();
            //生成或获取桌台状态
            TableStatus tableStatus = null;
            //桌台状态
            var tableTableStatuss = ObjectsContainer.GetObject<ITableStatusRepository>().GetTableStatusesByTableUid(restaurantTable.UId);
            // An idle status is preferred. Only when there is none is an Ordered status with a
            // positive pending order uid reused. If neither exists, tableStatus stays null and a
            // new one is created below.
            if (tableTableStatuss != null)
            {
                //等待开台，更新为用餐中
                if (tableTableStatuss.Any(T => T.Status == TableInStatus.TableHaveIdlely))
                {
                    tableStatus = tableTableStatuss.FirstOrDefault(T => T.Status == TableInStatus.TableHaveIdlely);
                    // Only the first idle status is changed; any other statuses on the table are
                    // left as they are.
                    tableStatus.Status = TableInStatus.Ordered;
                    tableStatus.UpdatedDateTime = current;
                }
                //挂单中，更新为用餐中
                else if (tableTableStatuss.Any(T => T.Status == TableInStatus.Ordered && T.PendingOrderUid != null && T.PendingOrderUid > 0))
                {
                    tableStatus = tableTableStatuss.FirstOrDefault(T => T.Status == TableInStatus.Ordered && T.PendingOrderUid != null && T.PendingOrderUid > 0);
                    // This status is already Ordered, so in effect only its timestamp changes.
                    tableStatus.Status = TableInStatus.Ordered;
                    tableStatus.UpdatedDateTime = current;
                    // When the reused status's existing order and items load, they are merged into
                    // the ticket, and the rest of the method works with the merged ticket that
                    // AddOrderItems returns.
                    var pendingOrderExtend = ObjectsContainer.GetObject<IPendingOrderRepository>()
                                .GetPendinOrderByUid(tableStatus.PendingOrderUid ?? 0);
                    if (pendingOrderExtend != null && pendingOrderExtend.Order != null &&
                        pendingOrderExtend.Items != null)
                    {
                        //拼接菜品
                        ticket = ChineseFoodOrderDataTransfer.AddOrderItems(pendingOrderExtend, ticket, customer, restaurantTable);
                    }
                }
            }

            // A new status belongs to the current cashier and account, with the ticket's people
            // count and the table's area.
            if (tableStatus == null)
            {
                //桌台新建桌台状态 已存在未保存的订单时 使用已经生成的订单uid
                tableStatus = new TableStatus
                {
                    CashierUid = Cashier.Current.UId,
                    OpenTableCashierUid = Cashier.Current.UId,
                    CreatedDateTime = current,
                    PendingOrderUid = pendingOrderUid,
                    PeopleCount = ticket.Peoples,
                    RegionUid = restaurantTable.RestaurantAreaUId,
                    TableUid = restaurantTable.UId,
                    UpdatedDateTime = current,
                    UserId = Convert.ToInt32(SecurityContext.Account.UserId),
                    Status = TableInStatus.Ordered
                };
                //桌台上没有状态或者有状态但状态已经不是下面情况  新建台签 
                if (tableTableStatuss != null && tableTableStatuss.Count() > 0)
                {
                    // If the table already has statuses, the new one gets a fresh uid and joins
                    // the ticket's group. If the table has none, the ticket group uid itself
                    // becomes both the status uid and its group uid; for example, group 42 gives
                    // Uid 42 and GroupUid 42.
                    tableStatus.Uid = UIdGenerator.CreateNew();
                    tableStatus.GroupUid = ticket.TicketGroupUid;
                }
                else
                {
                    tableStatus.Uid = ticket.TicketGroupUid;
                    tableStatus.GroupUid = tableStatus.Uid;
                }
            }

            // The order is built from the possibly merged ticket and the chosen status, using the
            // first hang-order uid as the pending order uid.
            var orderExtend = ChineseFoodOrderDataTransfer.ConvertVTicketToPendingOrderExtend(ticket, tableStatus, pendingOrderUid, null);
            // Without a customer the order's customer uid is 0.
            orderExtend.Order.CustomerUid = customer?.UId ?? 0;
            orderExtend.Order.State = PendingOrderState.FormalPendingOrder;
            tableStatus.Guiders = orderExtend.Order.Guiders;
            //写入付款记录
            var pendingOrderPayments = new List<PendingOrderPayment>();
            // Each ticket payment becomes one payment row with a new uid, linked to the order uid.
            // A null PayMethodCode becomes 0.
            foreach (var payment in ticketPayments)
            {
                pendingOrderPayments.Add(new PendingOrderPayment
                {
                    Uid = UIdGenerator.CreateNew(),
                    UserId = orderExtend.Order.UserId,
                    PendingOrderUid = orderExtend.Order.Uid,
                    PayMethodCode = payment.PayMethodCode ?? 0,
                    PayMethod = payment.PayMethod,
                    PayMethodCaption = payment.PayMethodName,
                    ExtenalOrderNo = payment.externalOrderNo,
                    LocalOrderNo = payment.localOrderNo,
                    Amount = payment.Amount,
                    CreatedDateTime = current,
                });
            }
            orderExtend.Payments = pendingOrderPayments;
            //保存
            var systemSettingRepository = ObjectsContainer.GetObject<PeltaLin.Domain.Repositories.ISystemSettingRepository>();
            // One request carries the open-table data, the order with its items, the status and
            // payments, the ticket serial and the clear-table flag, which is true only for the
            // setting value "1".
            var model = new PeltaLin.HostExtension.Objects.DianDanAndShouYinRequestModel
            {
                KaiTaiRequestModel = new KaiTaiRequestModel
                {
                    Uid = tableStatus.Uid,
                    RegionUid = tableStatus.RegionUid,
                    TableUid = tableStatus.TableUid,
                    CashierUid = tableStatus.CashierUid,
                    Guiders = tableStatus.Guiders,
                    PeopleCount = tableStatus.PeopleCount,
                    ChildrenCount = tableStatus.ChildrenCount,
                },
                AddPendingOrderRequestModel = new AddPendingOrderRequestModel
                {
                Order = orderExtend.Order.ToHostRecord(),
                OrderItems = orderExtend.Items.ToHostRecords(),
                TableStatus = tableStatus,
                Payments = pendingOrderPayments.ToHostRecords(),
                IsUseInventoryLock = PosClientContext.IsUseInventoryLock,
                },
                TicketSn = ticketSn,
                IsClearTable = systemSettingRepository.GetValue(PeltaLin.Domain.Objects.SystemSettingKey.ClearPosTable, "") == "1"
            };
            ActionRequestCallbackData callBackData = new ActionRequestCallbackData();
            string msg = string.Empty;
            sucess = BaseClientAction.Send(2016, model, out msg, callBackData);
            callBackData.BeginRequest();
            // Success needs a successful send and a response carrying code zero.
            sucess = sucess && callBackData.ResponseData != null && callBackData.ResponseData.code == 0;
            // The stock work is started only after host success, and it is not awaited, so the
            // return value does not reflect it.
            if (sucess)
            {
                // Runs on a thread-pool task, so an exception inside it is not seen by this
                // method's caller.
                Task.Factory.StartNew(() =>
                {
                    List<PendingOrderItem> oldPendingOrderItems, newPendingOrderItems;
                    //拆分菜品
                    SpiltItems(orderExtend, out oldPendingOrderItems, out newPendingOrderItems);

                    //开启库存锁的处理
                    if (PosClientContext.IsUseInventoryLock)
                    {
                        // Occupation records are built only for items from earlier batches. Items
                        // that SpiltItems puts in the new list produce no records here.
                        List<ProductStockOccupationDetail> stockOccupationDetailList = new List<ProductStockOccupationDetail>();
                        if (oldPendingOrderItems != null && oldPendingOrderItems.Count > 0)
                        {
                            var now = DateTime.Now;
                            //直接发送库存占用至服务端
                            foreach (var item in oldPendingOrderItems)
                            {
                                stockOccupationDetailList.Add(new ProductStockOccupationDetail
                                {
                                    StockChangeNum = item.GetSaleQuantity(),//本次占用的数量
                                    ProductUid = item.GetProductUid(),
                                    BatchNO = item.GetInventoryBatchNo(),
                                    UId = UIdGenerator.CreateNew(),
                                    UserId = SecurityContext.Account.UserIdInt,
                                    CreateDatetime = now,
                                    OperationType = (short)StockOccupationDetailOperationType.AddCookingOccupation,
                                    OrderSn = orderExtend.GetOrderSN(),
                                    OrderType = orderExtend.GetOrderType()
                                });
                            }
                            string errorMessage = string.Empty;
                            // A failed upload is only logged; the device sync below is still sent.
                            if (!ObjectsContainer.GetObject<IInventoryService>().UploadStockOccupation(stockOccupationDetailList, out errorMessage))
                            {
                                LoggerFactory.GetLogger().ErrorAsync("库存占用写入失败：" + errorMessage);
                            }
                            // All details carry the same order serial, so the first one's serial
                            // stands for the whole list. The list is non-empty inside this branch.
                            var orderSn = stockOccupationDetailList.FirstOrDefault().OrderSn;
                            // Other store devices are notified with the product uids of the
                            // occupied items.
                            ObjectsContainer.GetObject<IStoreDeviceSyncService>().Send(StoreDeviceSyncType.ProductStockOccupation, stockOccupationDetailList.Select(T => T.ProductUid), orderSn);
                        }
                    }
                });
            }
            return sucess;
        }
        /// <summary>
        /// 拆分菜品
        /// </summary>
        /// <param name="pendingOrderExtend">订单</param>
        /// <param name="oldPendingOrderItems">之前下的菜品</param>
        /// <param name="newPendingOrderItems"> 本次点的菜品</param>
        private void SpiltItems(PendingOrderExtend pendingOrderExtend,
           out List<PendingOrderItem> oldPendingOrderItems, out List<PendingOrderItem> newPendingOrderItems)
        {
            // Both outputs are always non-null lists, and they are empty when the order or its
            // items are null.
            oldPendingOrderItems = new List<PendingOrderItem>();
            newPendingOrderItems = new List<PendingOrderItem>();
            if (pendingOrderExtend == null || pendingOrderExtend.Items == null)
            {
                return;
            }
            //最后一批次菜品uid
            var lastOrderBatchUid = pendingOrderExtend.Items.LastOrDefault(T => T.ProductUid != 88881238886947888
                && T.ProductUid != 999912388869479999).OrderBatchUid;
            //循环遍历
            foreach (var item in pendingOrderExtend.Items)
            {
                //14号菜是提示引导菜 需要单独处理
                if (item.ProductUid == 88881238886947888)
                {
                    // Items with this product uid always go to the new list, whatever their batch.
                    // This uid and one other are also skipped when picking the last batch.
                    newPendingOrderItems.Add(item);
                }
                //否则是最后批次的菜品
                else if (item.OrderBatchUid == lastOrderBatchUid)
                {
                    // The reference batch is taken from the last item whose product uid is neither
                    // of the two excluded uids. For example, with batches 1, 1, 2 in order, the
                    // batch-2 item is new.
                    newPendingOrderItems.Add(item);
                }
                //否则归为以前
                else
                {
                    // Every item from any other batch is counted as ordered earlier; in the
                    // example above, both batch-1 items land here.
                    oldPendingOrderItems.Add(item);
                }
            }
        }

    }
}
