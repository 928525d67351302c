using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    /// <summary>
    /// The order screen's table and order lines: InitData takes the table's status, held order, table and area
    /// (as OrderWindowManager opens the screen) and lists the order's dishes as ChineseFoodOrderItemViewModel rows,
    /// a meal standard or a promotion combo as one package row over its dishes (as the whole-group order detail
    /// lists them); SelectAllOrderItem checks or clears every row.
    /// </summary>
    public partial class ChineseFoodOrderViewModel
    {
        private PendingOrderExtend currentPendingOrderExtend;
        private ObservableCollection<ChineseFoodOrderItemViewModel> orderItems = new ObservableCollection<ChineseFoodOrderItemViewModel>();
        private string tableInfo;

        /// <summary>The table of the open order.</summary>
        public RestaurantTable Table { get; private set; }

        /// <summary>The table's area.</summary>
        public RestaurantArea Area { get; private set; }

        /// <summary>"area table", as the kitchen tickets and prints name the table.</summary>
        public string TableInfo
        {
            get { return tableInfo; }
            private set { tableInfo = value; RaiseNotifyPropertyChanged("TableInfo"); }
        }

        /// <summary>The held order the screen shows (null for a table opened without order).</summary>
        public PendingOrderExtend PendingOrderExtend
        {
            get { return currentPendingOrderExtend; }
        }

        /// <summary>The order's rows in their display order.</summary>
        public ObservableCollection<ChineseFoodOrderItemViewModel> OrderItems
        {
            get { return orderItems; }
            private set { orderItems = value; RaiseNotifyPropertyChanged("OrderItems"); }
        }

        /// <summary>
        /// Shows the table's status and held order.
        /// </summary>
        public void InitData(TableStatus status, PendingOrderExtend pendingOrder, RestaurantTable table, RestaurantArea area)
        {
            TableStatus = status;
            Table = table;
            Area = area;
            TableInfo = string.Join(" ", new[] { area?.Name, table?.Name }.Where(o => !string.IsNullOrEmpty(o)));
            currentPendingOrderExtend = pendingOrder;
            Remark = pendingOrder?.Order?.Remark;
            OrderItems = new ObservableCollection<ChineseFoodOrderItemViewModel>(BuildOrderItems(pendingOrder));
            OrderBatchItems = BuildOrderBatchItems(pendingOrder);
        }

        /// <summary>Forgets the table and order shown (before another table is opened).</summary>
        public void Clear()
        {
            TableStatus = null;
            Table = null;
            Area = null;
            TableInfo = null;
            currentPendingOrderExtend = null;
            Remark = null;
            OrderItems = new ObservableCollection<ChineseFoodOrderItemViewModel>();
            OrderBatchItems = new ObservableCollection<OrderBatch>();
        }

        /// <summary>Checks (or clears) every row and the dishes of every package row.</summary>
        public void SelectAllOrderItem(bool isSelected)
        {
            foreach (var item in OrderItems)
            {
                item.IsSelected = isSelected;
                if (item.PackageItems != null)
                {
                    foreach (var packageItem in item.PackageItems)
                    {
                        packageItem.IsSelected = isSelected;
                    }
                }
            }
        }

        /// <summary>
        /// The order's dishes (deleted ones left out) in display order: a dish sold in a meal standard or a
        /// promotion combo goes under one package row per standard/combo, numbered with the other rows.
        /// </summary>
        internal static List<ChineseFoodOrderItemViewModel> BuildOrderItems(PendingOrderExtend pendingOrder)
        {
            var result = new List<ChineseFoodOrderItemViewModel>();
            var items = (pendingOrder?.Items ?? Enumerable.Empty<PendingOrderItem>()).Where(o => !o.Del).OrderBy(o => o.DisplayOrder).ToList();
            if (items.Count == 0)
            {
                return result;
            }
            var products = (ObjectsContainer.GetObject<IProductRepository>(false).GetPoductListByUids(items.Select(o => o.ProductUid).Distinct()) ?? Enumerable.Empty<Product>()).ToList();
            var index = 1;
            foreach (var item in items)
            {
                var product = products.FirstOrDefault(o => o.uId == item.ProductUid);
                var standardPackage = string.IsNullOrWhiteSpace(item.StandardPackage) ? null : PeltaLin.Core.Json.JsonHelper.ToObject<TicketItemStandardPackage>(item.StandardPackage);
                var isCombo = item.PromotionComboGroupUid > 0 || !string.IsNullOrEmpty(item.PromotionComboGroupBatchNo);
                if (standardPackage == null && !isCombo)
                {
                    result.Add(new ChineseFoodOrderItemViewModel(item, product, null) { OrderItemIndex = index++ });
                    continue;
                }
                var package = standardPackage != null
                    ? result.FirstOrDefault(o => o.OrderItemType == ChineseFoodOrderItemType.Package && o.StandardPackage != null && o.GroupBatchUId == standardPackage.GroupBatchUId)
                    : result.FirstOrDefault(o => o.OrderItemType == ChineseFoodOrderItemType.Package && o.StandardPackage == null && o.GroupBatchNo == item.PromotionComboGroupBatchNo);
                if (package == null)
                {
                    package = new ChineseFoodOrderItemViewModel(null)
                    {
                        Name = standardPackage != null ? standardPackage.Name : item.PromotionComboGroupName,
                        Quantity = standardPackage != null ? standardPackage.Qty : item.PromotionComboGroupQuantity,
                        Price = standardPackage != null ? standardPackage.Price : item.PromotionComboGroupSellPrice,
                        SellPrice = standardPackage != null ? standardPackage.Price : item.PromotionComboGroupSellPrice,
                        PromotionalPrice = standardPackage != null ? standardPackage.Price : item.PromotionComboGroupSellPrice,
                        GroupBatchUId = standardPackage != null ? standardPackage.GroupBatchUId : item.PromotionComboGroupUid,
                        GroupBatchNo = item.PromotionComboGroupBatchNo,
                        StandardPackage = standardPackage,
                        DishesStatus = item.DishesStatus,
                        PackageItems = new ObservableCollection<ChineseFoodOrderItemViewModel>(),
                        OrderItemType = ChineseFoodOrderItemType.Package,
                        OrderItemIndex = index++,
                    };
                    if (standardPackage != null)
                    {
                        package.Subtotal = standardPackage.Price;
                    }
                    result.Add(package);
                }
                var member = new ChineseFoodOrderItemViewModel(item, product, package) { IsShowTopLine = package.PackageItems.Count == 0 };
                package.PackageItems.Add(member);
                if (standardPackage == null)
                {
                    package.Subtotal += member.Subtotal;
                }
            }
            return result;
        }
    }
}
