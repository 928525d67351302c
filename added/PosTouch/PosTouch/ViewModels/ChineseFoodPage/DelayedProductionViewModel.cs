using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PeltaLin;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.HostExtension.Objects;
using PeltaLin.Infrastructure;
using PosTouch.Views;
using PendingOrderExtend = PeltaLin.Domain.Objects.PendingOrderExtend;
using PendingOrderItem = PeltaLin.Domain.Objects.PendingOrderItem;
using TableStatus = PeltaLin.Domain.Objects.TableStatus;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    /// <summary>
    /// Holding and calling up dishes of a table's order (DelayedProductionView, DelayedProductionPage): the
    /// order's dishes with a check box each; "hold" (等叫) marks the checked dishes DelayedProduction, "call up"
    /// (叫起) puts them back to Normal. Each change goes to the host (request 2003, ModifyDishesStatus) and, done,
    /// to the kitchen (ChineseFoodOrderPrintManager), as the self-service order filter does.
    /// </summary>
    public class DelayedProductionViewModel : BaseWinFormViewModel<DelayedProductionViewModel>
    {
        private const int ModifyDishesStatusActionCode = 2003;
        private readonly PendingOrderExtend pendingOrderExtend;
        private readonly TableStatus tableStatus;
        private readonly Customer customer;

        public DelayedProductionViewModel(PendingOrderExtend pendingOrderExtend, TableStatus tableStatus, string tableInfo, Customer customer = null)
        {
            this.pendingOrderExtend = pendingOrderExtend;
            this.tableStatus = tableStatus;
            this.customer = customer;
            this.TableInfo = tableInfo;
            var items = pendingOrderExtend?.Items?.Where(o => !o.Del) ?? Enumerable.Empty<PendingOrderItem>();
            Items = new ObservableCollection<DelayedProductionItemViewModel>(items.Select(o => new DelayedProductionItemViewModel(o)));
        }

        public string TableInfo { get; private set; }

        public ObservableCollection<DelayedProductionItemViewModel> Items { get; private set; }

        /// <summary>Checks or clears every dish (the view's all-check box).</summary>
        public void AllCheckCommand(bool isChecked)
        {
            foreach (var item in Items)
            {
                item.IsChecked = isChecked;
            }
        }

        /// <summary>等叫: holds the checked dishes.</summary>
        public IViewCommand DelayCommand
        {
            get { return new ActionCommand(o => ModifyDishesStatus(DishesStatus.DelayedProduction, KitchenOrderState.DelayedProduction)); }
        }

        /// <summary>叫起: calls the checked held dishes up.</summary>
        public IViewCommand CallUpCommand
        {
            get { return new ActionCommand(o => ModifyDishesStatus(DishesStatus.Normal, KitchenOrderState.Normal)); }
        }

        public IViewCommand CancelCommand
        {
            get
            {
                return new ActionCommand(o =>
                {
                    if (CurrentPage != null)
                    {
                        CurrentPage.PageDialogResult = System.Windows.Forms.DialogResult.Cancel;
                    }
                });
            }
        }

        /// <summary>
        /// Sends the status change of the checked dishes (only those not already in that status) to the host;
        /// on success sets it on the dishes, prints/sends them to the kitchen and closes the page with OK.
        /// </summary>
        public bool ModifyDishesStatus(DishesStatus dishesStatus, KitchenOrderState kitchenOrderState)
        {
            var changed = Items.Where(o => o.IsChecked && o.Item.DishesStatus != dishesStatus).Select(o => o.Item).ToList();
            if (changed.Count == 0)
            {
                AppMessageBox.Show("请选择菜品".Localize());
                return false;
            }
            var uids = changed.Select(o => o.Uid).ToList();
            var request = new ModifyDishesStatusRequestModel
            {
                TableStatusUid = tableStatus?.Uid ?? 0,
                PendingOrderUid = pendingOrderExtend.Order.Uid,
                PendingOrderRowVersion = pendingOrderExtend.Order.RowVersion,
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
            ChineseFoodOrderPrintManager.DoKitchenPrintAndKitchenDisplay(pendingOrderExtend, customer,
                ChineseFoodOrderPrintManager.GetKitchenPrintFlag(dishesStatus), kitchenOrderState, TableInfo, changed, null, null, "");
            if (CurrentPage != null)
            {
                CurrentPage.PageDialogResult = System.Windows.Forms.DialogResult.OK;
            }
            return true;
        }
    }

    /// <summary>
    /// One dish of the hold/call-up list.
    /// </summary>
    public class DelayedProductionItemViewModel : Bindable
    {
        private bool isChecked;

        public DelayedProductionItemViewModel(PendingOrderItem item)
        {
            Item = item;
        }

        public PendingOrderItem Item { get; private set; }

        public string Name
        {
            get { return Item.ProductName; }
        }

        public decimal Quantity
        {
            get { return Item.Quantity; }
        }

        /// <summary>True when the dish is held (等叫).</summary>
        public bool IsDelayed
        {
            get { return Item.DishesStatus == DishesStatus.DelayedProduction; }
        }

        public bool IsChecked
        {
            get { return isChecked; }
            set { isChecked = value; RaiseNotifyPropertyChanged("IsChecked"); }
        }
    }
}
