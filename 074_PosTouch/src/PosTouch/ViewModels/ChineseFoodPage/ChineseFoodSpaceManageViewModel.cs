/*
 * Part of a view model that turns restaurant table data into table tile view models with amounts,
 * served-dish counts, dish state, service-bell counts and lock flags. LoadTableAmountData queries
 * the repositories for the pending orders, payments, coupon costs, third-party coupons and tickets
 * of the page's table groups and packs them into a TableData. BuildTableViewModels pairs each
 * table with its matching statuses, keeping only group heads, and hands each pair to
 * CreateTableViewModelWithStatus, which fills amounts through the to-be-cleared or normal path and
 * then sets dish, bell and lock state from the same TableData. ApplyTableNameSuffixes works on a
 * built list and letters the names of tiles that share one physical table.
 */
using PeltaLin;
using System;
using PeltaLin.Domain.Objects;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Repositories;
using PeltaLin.MsgFramework.Core.Interfaces;
using System.Windows.Controls;
using PeltaLin.MsgFramework.Core;
using System.Windows.Controls.Primitives;
using System.Security.RightsManagement;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    public partial class ChineseFoodSpaceManageViewModel : BaseWinFormViewModel<ChineseFoodSpaceManageViewModel>, IMessageHandler, IDisplayRefresh
    {
        #region GPT生成的方法1
        /// <summary>
        /// Null inputs and null items are tolerated, and each repository query runs only when it
        /// has keys to filter on; otherwise an empty list stands in. Only positive, distinct group
        /// uids are used, so statuses with GroupUid 0 add no orders or tickets.
        /// </summary>
        private TableData LoadTableAmountData(IEnumerable<TableStatus> statusesForPage, IEnumerable<PaidTableStatus> paidStatusesForPage, TableRepositories repositories)
        {
            var PendingOrderRepository = repositories.PendingOrderRepository;
            var ThirdCouponInfoRepository = repositories.ThirdCouponInfoRepository;
            var groupUids = statusesForPage?.Where(T => T != null && T.GroupUid > 0).Select(T => T.GroupUid).Distinct().ToList() ?? new List<long>();
            var paidStatuses = paidStatusesForPage?.Where(T => T != null).ToList() ?? new List<PaidTableStatus>();

            // Orders are fetched by group, so one call covers every status in a merged group, not
            // just its head.
            var orders = groupUids.Count > 0
                ? PendingOrderRepository.GetPendingOrderForTableDisplayByTableStatusGroupUids(groupUids)
                : new List<PendingOrderForTableDisplay>();
            var pendingOrderUids = orders?.Select(T => T.Uid).Distinct().ToList() ?? new List<long>();
            var statusUids = orders?.Select(T => T.TableStatusUid).Distinct().ToList() ?? new List<long>();
            // Payments are looked up both by pending-order uid and by table-status uid and merged
            // by ChineseFoodAmountPaymentBuilder. The status uids come from the same orders.
            var payments = pendingOrderUids.Count > 0
                ? ChineseFoodAmountPaymentBuilder.BuildForAmountDisplay(
                    PendingOrderRepository.GetPendingOrderPaymentsByPendingOrerUids(pendingOrderUids),
                    PendingOrderRepository.GetPendingOrderPaymentsByTableStatusUids(statusUids))
                : new List<PendingOrderPaymentForTableDisplay>();

            //已支付订单中使用会员券情况
            var peltalinCouponInfos = pendingOrderUids.Count > 0
                ? ThirdCouponInfoRepository.GetPendingOrderCouponCostForTableDisplayByPendingOrderUids(pendingOrderUids)
                : new List<PendingOrderCouponCostForTableDisplay>();
            //已支付订单中使用三方优惠券情况
            var thirdCouponInfos = pendingOrderUids.Count > 0
                ? ThirdCouponInfoRepository.GetByPendingOrderUids(pendingOrderUids)
                : new List<OrderThirdCouponInfo>();
            // Tickets are loaded with one repository call per group uid, and a null result for a
            // group counts as no tickets.
            var tickets = groupUids.Count > 0
                ? groupUids.SelectMany(uid => repositories.TicketRepository.GetTicketsByTicketGroupUid(uid) ?? new List<PeltaLin.Domain.Objects.Ticket>()).ToList()
                : new List<PeltaLin.Domain.Objects.Ticket>();


            // Orders and PaidOrders are given the same order list, so paid-amount calculations
            // filter it by paid status uids rather than relying on a separate query.
            return new TableData()
            {
                PaidStatuses = paidStatuses,
                Orders = orders ?? new List<PendingOrderForTableDisplay>(),
                PaidOrders = orders ?? new List<PendingOrderForTableDisplay>(),
                PaidPayments = payments ?? new List<PendingOrderPaymentForTableDisplay>(),
                PeltalinCouponInfos = peltalinCouponInfos ?? new List<PendingOrderCouponCostForTableDisplay>(),
                ThirdCouponInfos = thirdCouponInfos ?? new List<OrderThirdCouponInfo>(),
                Tickets = tickets ?? new List<PeltaLin.Domain.Objects.Ticket>()
            };

        }

        /// <summary>
        /// A table yields one view model per status that passes ShouldProcessStatus and points at
        /// it. A table with none yields a plain view model only when the filter is AllUsableTable
        /// or AllStatus. An empty result is returned when TableData or its Tables list is null or
        /// empty.
        /// </summary>
        private List<ChieseFoodTableViewModel> BuildTableViewModels(TableData tableData, TableInStatus selectedStatus, TableRepositories repositories)
        {
            var tableViewModels = new List<ChieseFoodTableViewModel>();
            if (tableData == null || tableData.Tables == null || !tableData.Tables.Any())
                return tableViewModels;

            foreach (var table in tableData.Tables)
            {
                bool hasStatus = false;
                foreach (var status in tableData.Statuses)
                {
                    // Statuses are matched by TableUid, so two open orders on one table produce
                    // two tiles, which ApplyTableNameSuffixes later tells apart.
                    if (!ShouldProcessStatus(status, selectedStatus) || status.TableUid != table.UId)
                        continue;

                    hasStatus = true;

                    var tableViewModel = CreateTableViewModelWithStatus(table, status, tableData, repositories);
                    tableViewModels.Add(tableViewModel);
                }

                if (!hasStatus && (selectedStatus == TableInStatus.AllUsableTable || selectedStatus == TableInStatus.AllStatus))
                {
                    var tableViewModel = new ChieseFoodTableViewModel(table, this);
                    // Tables without a status still get appointment information, from the
                    // appointmentTableStatuses field and the business times in TableData.
                    ShowAppointmentTable(tableViewModel, appointmentTableStatuses, tableData.UserBusinessTimes);
                    tableViewModels.Add(tableViewModel);
                }
            }

            return tableViewModels;
        }

        /// <summary>
        /// In a merged group only the head status, whose Uid equals its GroupUid, is shown.
        /// Ungrouped statuses (GroupUid 0 or less) always pass.
        /// </summary>
        private bool ShouldProcessStatus(TableStatus status, TableInStatus selectedStatus)
        {
            if (status.GroupUid > 0 && status.Uid != status.GroupUid)
                return false;

            // Under the WaitingConsumption filter a status needs its additional info to say a
            // pre-order ticket was printed. Missing additional info counts as not printed and
            // hides the status.
            if (selectedStatus == TableInStatus.WaitingConsumption)
            {
                if (!(status.GetAdditionalInfo()?.IsPrintPreOrderTicket ?? false))
                    return false;
            }

            return true;
        }

        private ChieseFoodTableViewModel CreateTableViewModelWithStatus(RestaurantTable table, TableStatus status, TableData tableData, TableRepositories repositories)
        {
            // PaidTableStatuses holds a deferred filter on the paid statuses of the same group. It
            // is evaluated each time it is enumerated.
            var tableViewModel = new ChieseFoodTableViewModel(table.Clone() as RestaurantTable, this, status)
            {
                PaidTableStatuses = tableData.PaidStatuses.Where(T => T.GroupUid == status.GroupUid)
            };

            // A to-be-cleared table sums the amounts and served counts across every order in its
            // group. Other statuses show only their own order.
            if (status.Status == TableInStatus.ToBeCleared)
            {
                ProcessToBeClearedStatus(tableViewModel, status, tableData, repositories);
            }
            else
            {
                ProcessNormalStatus(tableViewModel, status, tableData);
            }

            // These three run after the amount step for both paths and read only TableData, not
            // the amounts set above.
            SetDishesStatus(tableViewModel, status, tableData);
            SetServiceBellCount(tableViewModel, status, tableData);
            SetLockState(tableViewModel, status, tableData);

            return tableViewModel;
        }

        /// <summary>
        /// Sums the served and total dish counts over every status in the group, using the first
        /// ServeOfFoodCount record for each status's pending order. For example, orders at 3/5 and
        /// 2/4 give "已上5/9". The text is left unchanged when the group has no statuses.
        /// </summary>
        private void ApplyToBeClearedServeOfFoodCountInfo(ChieseFoodTableViewModel tableViewModel, TableStatus status, TableData tableData, TableRepositories repositories)
        {
            var tableStatuses = repositories.TableStatusRepository.GetTableStatusByGroupUid(status.GroupUid)
                ?? new List<TableStatus>();

            if (!tableStatuses.Any())
                return;

            // 汇总所有订单的上菜情况
            int totalServedCount = 0;
            int totalProcessedCount = 0;

            foreach (var tableStatus in tableStatuses)
            {
                var statusServeOfFoodCount = tableData.ServeOfFoodCounts.FirstOrDefault(T => T.PendingOrderUid == tableStatus.PendingOrderUid);
                if (statusServeOfFoodCount != null)
                {
                    totalServedCount += statusServeOfFoodCount.Count;
                    totalProcessedCount += statusServeOfFoodCount.TotalCount;
                }
            }

            tableViewModel.SetServeOfFoodCountInfo(string.Format(LocalizeExtensions.Localize("已上{0}/{1}"), totalServedCount, totalProcessedCount));
        }

        /// <summary>
        /// TotalAmount covers every order in the group minus refunded tickets, while UnpaidAmount
        /// covers only orders still in Ordered status. Example: orders of 100 (paid) and 50
        /// (Ordered) with a 20 refund give TotalAmount 130 and UnpaidAmount 50.
        /// </summary>
        private void ProcessToBeClearedStatus(ChieseFoodTableViewModel tableViewModel, TableStatus status, TableData tableData, TableRepositories repositories)
        {
            var tableStatusRepository = repositories.TableStatusRepository;
            var ticketRepository = repositories.TicketRepository;

            var tableStatuses = tableStatusRepository.GetTableStatusByGroupUid(status.GroupUid)
                ?? new List<TableStatus>();
            var unpaidStatusUids = tableStatuses?.Where(T => T.Status == TableInStatus.Ordered).Select(O => O.Uid) ?? new List<long>();

            // 计算总金额
            var totalAmount = tableData.Orders.Where(T => tableStatuses.Select(O => O.Uid).Contains(T.TableStatusUid)).Sum(O => O.TotalAmount);
            tableViewModel.UnpaidAmount = tableData.Orders.Where(T => unpaidStatusUids.Contains(T.TableStatusUid)).Sum(O => O.TotalAmount);
            // Refund == 1 marks refund tickets. Their amounts are subtracted from the group total
            // one by one.
            var tickets = ticketRepository.GetTicketsByTicketGroupUid(status.GroupUid)?.Where(T => T.Refund == 1); //退款
            if (tickets != null && tickets.Any())
            {
                foreach (var ticket in tickets)
                {
                    totalAmount -= ticket.TotalAmount;
                }
            }
            tableViewModel.TotalAmount = totalAmount;

            // 汇总所有订单的上菜情况
            if (tableStatuses.Any())
            {
                int totalServedCount = 0;
                int totalProcessedCount = 0;

                foreach (var tableStatus in tableStatuses)
                {
                    var statusServeOfFoodCount = tableData.ServeOfFoodCounts.FirstOrDefault(T => T.PendingOrderUid == tableStatus.PendingOrderUid);
                    if (statusServeOfFoodCount != null)
                    {
                        totalServedCount += statusServeOfFoodCount.Count;
                        totalProcessedCount += statusServeOfFoodCount.TotalCount;
                    }
                }

                tableViewModel.SetServeOfFoodCountInfo(string.Format(LocalizeExtensions.Localize("已上{0}/{1}"), totalServedCount, totalProcessedCount));
            }
        }

        /// <summary>
        /// Only the status's own pending order counts here. When no order matches, TotalAmount is 0
        /// and the served text is left unchanged.
        /// </summary>
        private void ProcessNormalStatus(ChieseFoodTableViewModel tableViewModel, TableStatus status, TableData tableData)
        {
            // 获取单个订单的上菜情况
            var serveOfFoodCount = tableData.ServeOfFoodCounts.FirstOrDefault(T => T.PendingOrderUid == status.PendingOrderUid);
            if (serveOfFoodCount != null)
            {
                tableViewModel.SetServeOfFoodCountInfo(string.Format(LocalizeExtensions.Localize("已上{0}/{1}"), serveOfFoodCount.Count, serveOfFoodCount.TotalCount));
            }

            // 计算总金额
            tableViewModel.TotalAmount = tableData.Orders.FirstOrDefault(T => T.TableStatusUid == status.Uid)?.TotalAmount ?? 0;
        }

        /// <summary>
        /// Adds the group's paid orders to TotalAmount and works out the still-owed amount. The
        /// owed amount starts from the current TotalAmount and, for each paid order, adds either
        /// the coupon record's UnpaidAmount or the order total minus its first payment, then drops
        /// payments made on the status's own order. Example: TotalAmount 80, one paid order of 120
        /// with a payment of 100, and 30 paid on the own order give 80+20-30 = 70 owed and
        /// TotalAmount 200.
        /// </summary>
        private void ProcessPaidOrderAmounts(ChieseFoodTableViewModel tableViewModel, TableStatus status, TableData tableData)
        {
            var currentPaidTableStatusUids = tableData.PaidStatuses.Where(T => T.GroupUid == status.GroupUid).Select(T => T.Uid);
            var paidOrders = tableData.PaidOrders.Where(T => currentPaidTableStatusUids.Contains(T.TableStatusUid));
            decimal originalTotalAmount = paidOrders.Sum(T => T.TotalAmount);
            decimal tempTotalAmount = tableViewModel.TotalAmount;
            if (originalTotalAmount > 0)
            {
                foreach (var paidOrder in paidOrders)
                {
                    // A coupon-cost record takes precedence over payment records for the same
                    // order.
                    if (tableData.PeltalinCouponInfos.Any(T => T.PendingOrderUid == paidOrder.Uid))
                    {
                        var coupon = tableData.PeltalinCouponInfos.FirstOrDefault(T => T.PendingOrderUid == paidOrder.Uid);
                        tempTotalAmount += coupon.UnpaidAmount;
                    }
                    else
                    {
                        var payment = tableData.PaidPayments.FirstOrDefault(T => T.PendingOrderUid == paidOrder.Uid);
                        if (payment != null)
                        {
                            tempTotalAmount += paidOrder.TotalAmount - payment.Amount;
                        }
                    }
                }
            }
            tableViewModel.TotalAmount += originalTotalAmount;

            if (tableData.PaidPayments != null)
            {
                tempTotalAmount -= tableData.PaidPayments.Where(T => T.PendingOrderUid == status.PendingOrderUid).Sum(T => T.Amount);
            }

            // UnpaidAmount is replaced only when the owed amount is below the new TotalAmount.
            // Otherwise it keeps any value set earlier.
            if (tableViewModel.TotalAmount > tempTotalAmount)
            {
                tableViewModel.UnpaidAmount = tempTotalAmount;
            }
        }

        /// <summary>
        /// Only Ordered statuses can show a special dish state. Fully served takes precedence over
        /// urgent production, and a record with Count equal to TotalCount, including 0/0, counts as
        /// fully served.
        /// </summary>
        private void SetDishesStatus(ChieseFoodTableViewModel tableViewModel, TableStatus status, TableData tableData)
        {
            if (status.Status == TableInStatus.Ordered)
            {
                if (tableData.ServeOfFoodCounts.Any(T => T.PendingOrderUid == status.PendingOrderUid && T.TotalCount == T.Count))
                {
                    tableViewModel.DishesStatus = DishesStatus.ServeOfFood;
                    return;
                }

                if (tableData.UrgentProductionTableStatusUids.Any(T => T == status.Uid))
                {
                    tableViewModel.DishesStatus = DishesStatus.UrgentProduction;
                    return;
                }

                tableViewModel.DishesStatus = DishesStatus.Normal;
            }
            else
            {
                tableViewModel.DishesStatus = DishesStatus.Normal;
            }
        }

        private void SetServiceBellCount(ChieseFoodTableViewModel tableViewModel, TableStatus status, TableData tableData)
        {
            // Counts the service-bell records tied to this status uid. A status with none shows 0.
            tableViewModel.ServiceBellCount = tableData.ServiceBells.Where(T => T.TableStatusUid == status.Uid)?.Count() ?? 0;
        }

        /// <summary>
        /// The lock is only ever switched on here. A tile with no matching lock record is left as
        /// constructed.
        /// </summary>
        private void SetLockState(ChieseFoodTableViewModel tableViewModel, TableStatus status, TableData tableData)
        {
            if (tableData.TableLocks.Any(T => T.TableStatusUid == status.Uid))
            {
                tableViewModel.SetLockState();
            }
        }

        /// <summary>
        /// Tiles are grouped by physical table uid, and only groups of two or more are renamed.
        /// Within a group, tiles are ordered by their status's creation time, with a missing status
        /// sorting first. Each tile then gets "-" plus the letter AppConvert.NumberToLetter returns
        /// for its position, starting at 1.
        /// </summary>
        private void ApplyTableNameSuffixes(List<ChieseFoodTableViewModel> tableViewModels)
        {
            var grouped = tableViewModels.GroupBy(o => o.CurrentTable.UId).ToList();
            foreach (var grp in grouped)
            {
                // 如果同一个物理桌对应多个订单，则依次加后缀
                if (grp.Count() > 1)
                {
                    int count = 1;
                    // 按照需求，这里确定订单的先后顺序。可用 CreatedDateTime、Uid 等排序
                    foreach (var item in grp.OrderBy(T => T.Status?.CreatedDateTime ?? DateTime.MinValue).ToList())
                    {
                        // The counter advances even when a tile is skipped for an empty letter or
                        // name, so letters stay tied to position in the order.
                        var letter = AppConvert.NumberToLetter(count++);
                        if (!string.IsNullOrEmpty(letter) && !string.IsNullOrEmpty(item.Name))
                        {
                            item.Name += "-" + letter;
                            if (item.CurrentTable != null)
                            {
                                // The table object held by the tile is renamed too, so the tile
                                // and its table show the same suffixed name.
                                item.CurrentTable.Name = item.Name;
                            }
                        }
                    }
                }
            }
        }
        #endregion
    }
}
