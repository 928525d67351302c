using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PeltaLin;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.HostExtension.Objects;
using PeltaLin.Infrastructure;
using PendingOrderItem = PeltaLin.Domain.Objects.PendingOrderItem;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    /// <summary>
    /// The order screen's dishes by category (CategoryDishesStatus): per product category the dishes held (等出,
    /// DelayedProduction) and those in production (叫起); "all wait" holds every dish of a category, "all call" calls
    /// them all up. Confirming sends the changes to the host (ModifyDishesStatus, 2003) and, done, to the kitchen,
    /// as the hold/call-up view (DelayedProductionViewModel) does.
    /// </summary>
    public partial class ChineseFoodOrderViewModel
    {
        private const int ModifyDishesStatusActionCode = 2003;
        private ObservableCollection<CategoryDishesStatusItemViewModel> categoryDishesStatusItems = new ObservableCollection<CategoryDishesStatusItemViewModel>();

        public ObservableCollection<CategoryDishesStatusItemViewModel> CategoryDishesStatusItems
        {
            get { return categoryDishesStatusItems; }
            private set { categoryDishesStatusItems = value; RaiseNotifyPropertyChanged("CategoryDishesStatusItems"); }
        }

        /// <summary>True when the last confirm changed the dishes (or had nothing to change).</summary>
        public bool ConfirmCategoryDishesStatusSuccess { get; private set; }

        /// <summary>
        /// Reads the open order's dishes (not yet served, not deleted) into one row per product category.
        /// </summary>
        public void InitCategoryDishesStatus()
        {
            ConfirmCategoryDishesStatusSuccess = false;
            var items = (currentPendingOrderExtend?.Items ?? Enumerable.Empty<PendingOrderItem>())
                .Where(o => !o.Del && (o.DishesStatus == DishesStatus.DelayedProduction || o.DishesStatus == DishesStatus.Normal))
                .ToList();
            var products = items.Count == 0 ? new List<Product>() :
                (ObjectsContainer.GetObject<IProductRepository>(false).GetPoductListByUids(items.Select(o => o.ProductUid).Distinct()) ?? Enumerable.Empty<Product>()).ToList();
            var categoryNames = (ObjectsContainer.GetObject<ICategoryRepository>(false).GetALLCategoryList(BigCategoryType.FullInOneBigCategory, true) ?? Enumerable.Empty<Category>())
                .GroupBy(o => o.uid).ToDictionary(o => o.Key, o => o.First().name);
            var rows = new List<CategoryDishesStatusItemViewModel>();
            foreach (var group in items.GroupBy(o => products.FirstOrDefault(p => p.uId == o.ProductUid)?.categoryUId ?? 0L))
            {
                string name;
                var row = new CategoryDishesStatusItemViewModel { CategoryName = categoryNames.TryGetValue(group.Key, out name) ? name : "其他".Localize() };
                foreach (var item in group)
                {
                    var tag = new DishTagItemViewModel { PendingOrderItemUid = item.Uid, Name = item.ProductName, Quantity = item.Quantity };
                    row.AllItems.Add(tag);
                    if (item.DishesStatus == DishesStatus.DelayedProduction)
                    {
                        row.WaitItems.Add(tag);
                    }
                    else
                    {
                        row.CallItems.Add(tag);
                    }
                }
                rows.Add(row);
            }
            CategoryDishesStatusItems = new ObservableCollection<CategoryDishesStatusItemViewModel>(rows);
        }

        public IViewCommand ConfirmCategoryDishesStatusCommand
        {
            get { return new ActionCommand(o => ConfirmCategoryDishesStatusSuccess = ConfirmCategoryDishesStatus()); }
        }

        /// <summary>
        /// Holds the dishes of the categories marked "all wait" that are in production, calls up those of the
        /// categories marked "all call" that are held; false when the host refuses.
        /// </summary>
        private bool ConfirmCategoryDishesStatus()
        {
            var uidsToHold = CategoryDishesStatusItems.Where(o => o.AllWaitChecked).SelectMany(o => o.CallItems).Select(o => o.PendingOrderItemUid).ToList();
            var uidsToCall = CategoryDishesStatusItems.Where(o => o.AllCallChecked).SelectMany(o => o.WaitItems).Select(o => o.PendingOrderItemUid).ToList();
            return ModifyDishesStatus(uidsToHold, DishesStatus.DelayedProduction, KitchenOrderState.DelayedProduction)
                && ModifyDishesStatus(uidsToCall, DishesStatus.Normal, KitchenOrderState.Normal);
        }

        private bool ModifyDishesStatus(List<long> uids, DishesStatus dishesStatus, KitchenOrderState kitchenOrderState)
        {
            if (uids.Count == 0)
            {
                return true;
            }
            var changed = currentPendingOrderExtend.Items.Where(o => uids.Contains(o.Uid)).ToList();
            var request = new ModifyDishesStatusRequestModel
            {
                TableStatusUid = TableStatus?.Uid ?? 0,
                PendingOrderUid = currentPendingOrderExtend.Order.Uid,
                PendingOrderRowVersion = currentPendingOrderExtend.Order.RowVersion,
                PendingOrderItemUids = uids,
                PendingOrderItemProductUids = changed.Select(o => o.ProductUid).ToList(),
                DishesStatus = dishesStatus
            };
            string msg;
            if (!BaseClientAction.SendAndWaitResponse(ModifyDishesStatusActionCode, request, out msg))
            {
                AppMessageBox.Show(string.IsNullOrEmpty(msg) ? "修改菜品状态失败".Localize() : msg);
                return false;
            }
            foreach (var item in changed)
            {
                item.DishesStatus = dishesStatus;
            }
            ChineseFoodOrderPrintManager.DoKitchenPrintAndKitchenDisplay(currentPendingOrderExtend, null,
                ChineseFoodOrderPrintManager.GetKitchenPrintFlag(dishesStatus), kitchenOrderState, TableInfo, changed, null, null, "");
            return true;
        }
    }
}
