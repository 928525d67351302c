using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PeltaLin;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PendingOrderExtend = PeltaLin.Domain.Objects.PendingOrderExtend;
using PendingOrderItem = PeltaLin.Domain.Objects.PendingOrderItem;
using TableStatus = PeltaLin.Domain.Objects.TableStatus;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    /// <summary>
    /// What the checkout of the open order (ConfirmTicket, ChineseFoodOrderViewModel.ConfirmTicket.cs) reads from the screen:
    /// the amount still unpaid, the group's orders paid before (with their coupons), the orders appended to the
    /// table, the linked tables' lines, the order's batches, and the closing of the order window.
    /// </summary>
    public partial class ChineseFoodOrderViewModel
    {
        private ObservableCollection<OrderBatch> orderBatchItems = new ObservableCollection<OrderBatch>();

        /// <summary>The batches the open order was ordered in (the first order and each addition), oldest first.</summary>
        public ObservableCollection<OrderBatch> OrderBatchItems
        {
            get { return orderBatchItems; }
            private set { orderBatchItems = value; RaiseNotifyPropertyChanged("OrderBatchItems"); }
        }

        /// <summary>What of the open order is still to pay: its total less what its payments (and coupons) paid.</summary>
        public decimal CouponUnpaidAmount
        {
            get
            {
                var order = currentPendingOrderExtend?.Order;
                if (order == null)
                {
                    return decimal.Zero;
                }
                return order.TotalAmount - (currentPendingOrderExtend.Payments ?? Enumerable.Empty<PendingOrderPayment>()).Sum(o => o.Amount - o.ChangeAmount);
            }
        }

        /// <summary>The ticket and order last handed to the payment (SetPaymentSnapshot).</summary>
        private Tuple<V_Ticket, PendingOrderExtend> paymentSnapshot;

        /// <summary>Closes the order window.</summary>
        public IViewCommand CloseCommand
        {
            get { return new ActionCommand(o => SafeCloseOrderDetailWindow(false)); }
        }

        /// <summary>The orders of the table's group paid before (not the open one), as the payment merges them in.</summary>
        private List<PendingOrderExtend> prePayOrderExtends
        {
            get
            {
                var order = currentPendingOrderExtend?.Order;
                if (order == null || TableStatus == null || TableStatus.GroupUid <= 0)
                {
                    return new List<PendingOrderExtend>();
                }
                return (ObjectsContainer.GetObject<IPendingOrderRepository>(false).GetPendinOrderExtendByTableStatusGroupUid(TableStatus.GroupUid) ?? new List<PendingOrderExtend>())
                    .Where(o => o.Order != null && o.Order.Uid != order.Uid && o.Order.State == PendingOrderState.Paid)
                    .ToList();
            }
        }

        /// <summary>The platform coupons used by the group's orders paid before.</summary>
        private IEnumerable<OrderThirdCouponInfo> thirdCouponInfos
        {
            get
            {
                var uids = prePayOrderExtends.Select(o => o.Order.Uid).ToList();
                return uids.Count == 0 ? new List<OrderThirdCouponInfo>() : ObjectsContainer.GetObject<IThirdCouponInfoRepository>(false).GetByPendingOrderUids(uids);
            }
        }

        /// <summary>The member coupons used by the group's orders paid before.</summary>
        private IEnumerable<PendingOrderCouponCost> peltalinCouponInfos
        {
            get
            {
                var uids = prePayOrderExtends.Select(o => o.Order.Uid).ToList();
                return uids.Count == 0 ? new List<PendingOrderCouponCost>() : ObjectsContainer.GetObject<IThirdCouponInfoRepository>(false).GetPendingOrderCouponCostByPendingOrderUids(uids);
            }
        }

        /// <summary>
        /// Closes the order window when one is open (a failure only logged, as the window manager does);
        /// refreshTables: the floor shows the tables again.
        /// </summary>
        public void SafeCloseOrderDetailWindow(bool refreshTables)
        {
            var window = OrderDetailWindow;
            OrderDetailWindow = null;
            try
            {
                window?.Close();
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().Info("取单界面关闭失败".Localize(), ex);
            }
            ChineseFoodSpaceManageViewModel floor;
            if (refreshTables && ChineseFoodSpaceManageViewModel.TryGetCurrent(out floor))
            {
                floor.RequestTableRefresh("取单窗口关闭");
            }
        }

        /// <summary>Keeps the ticket handed to the payment with the order it was made from, and logs its amount.</summary>
        private void SetPaymentSnapshot(V_Ticket ticket, PendingOrderExtend pendingOrderExtend)
        {
            paymentSnapshot = Tuple.Create(ticket, pendingOrderExtend);
            LoggerFactory.GetLogger().InfoAsync(string.Format("挂单收银：单据{0}，金额{1}，商品{2}行".Localize(),
                pendingOrderExtend?.Order?.Uid, ticket?.TotalAmount, ticket?.Items?.Count ?? 0));
        }

        /// <summary>
        /// The orders of the table's group still to pay when dishes were appended to it as orders of their own
        /// (more than one such order); empty when the open order is the only one.
        /// </summary>
        private IEnumerable<PendingOrderExtend> GetCashierableGroupOrderExtends(TableStatus tableStatus)
        {
            if (tableStatus == null || tableStatus.GroupUid <= 0)
            {
                return new List<PendingOrderExtend>();
            }
            var orders = (ObjectsContainer.GetObject<IPendingOrderRepository>(false).GetPendinOrderExtendByTableStatusGroupUid(tableStatus.GroupUid) ?? new List<PendingOrderExtend>())
                .Where(o => o.Order != null && o.Order.State != PendingOrderState.Paid && o.Order.State != PendingOrderState.Finish
                    && o.Items != null && o.Items.Any())
                .ToList();
            return orders.Count > 1 ? orders : new List<PendingOrderExtend>();
        }

        /// <summary>The linked tables (area, table and status of each status given).</summary>
        private List<LorroDorTableInfo> GetLorroDorTableInfos(IEnumerable<RestaurantArea> areas, IEnumerable<RestaurantTable> tables, IEnumerable<TableStatus> tableStatuses)
        {
            return (tableStatuses ?? Enumerable.Empty<TableStatus>())
                .Select(o => new LorroDorTableInfo(areas?.FirstOrDefault(a => a.UId == o.RegionUid), tables?.FirstOrDefault(t => t.UId == o.TableUid), o))
                .ToList();
        }

        /// <summary>The linked tables as the receipt and the queue display name them: "area table" joined with ";".</summary>
        private string GetLineUp(IEnumerable<RestaurantArea> areas, IEnumerable<RestaurantTable> tables, IEnumerable<TableStatus> tableStatuses)
        {
            return string.Join(";", GetLorroDorTableInfos(areas, tables, tableStatuses).Where(o => o.Table != null).Select(o => $"{o.Area?.Name}{o.Table.Name}"));
        }

        /// <summary>The batches of the order's lines, oldest first.</summary>
        private static ObservableCollection<OrderBatch> BuildOrderBatchItems(PendingOrderExtend pendingOrder)
        {
            return new ObservableCollection<OrderBatch>((pendingOrder?.Items ?? Enumerable.Empty<PendingOrderItem>())
                .Where(o => o.OrderBatch != null)
                .GroupBy(o => o.OrderBatchUid)
                .Select(o => o.First().OrderBatch)
                .OrderBy(o => o.CreatedDateTime));
        }
    }
}
