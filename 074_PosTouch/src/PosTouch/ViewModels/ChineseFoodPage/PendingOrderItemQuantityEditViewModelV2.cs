/*
 * Drives a dialog that picks how many of each selected order item to take back and keeps a running
 * summary. The parent wraps each ChineseFoodOrderItemViewModel in a child that keeps the original
 * quantity and an editable one. Each later change to a child's Quantity calls the parent's
 * GetRefundTotalQuantity, which sums all children again and sets TotalQuantity. The TotalQuantity
 * setter then rebuilds the localized tip from the item count and that total. Each child also
 * records whether its dish, or for a package any sub-dish, has left the 未下单 status.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PeltaLin;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    public class PendingOrderItemQuantityEditViewModelV2 : BaseWinFormViewModel<PendingOrderItemQuantityEditViewModelV2>
    {
        private ObservableCollection<QuantityEditItemViewModelV2> quantityEditItemViewModels;
        public ObservableCollection<QuantityEditItemViewModelV2> QuantityEditItemViewModels
        {
            get { return quantityEditItemViewModels; }
            set
            {
                quantityEditItemViewModels = value;
                this.NotifyPropertyChanged(T => T.QuantityEditItemViewModels);
            }
        }
        private decimal totalQuantity;
        public decimal TotalQuantity
        {
            get { return totalQuantity; }
            set
            {
                totalQuantity = value;
                // QuantityEditItemViewModels must be set before TotalQuantity because its Count is
                // read here; for example, two items with quantities 1 and 3 are formatted as 2 and
                // 4.
                this.ShowTip = string.Format("共退菜 {0} 款 {1} 件".Localize(), QuantityEditItemViewModels.Count, totalQuantity);
                this.NotifyPropertyChanged(T => T.TotalQuantity);
            }
        }
        private string showTip;
        public string ShowTip
        {
            get { return showTip; }
            set
            {
                showTip = value;
                this.NotifyPropertyChanged(T => T.ShowTip);
            }
        }
        public PendingOrderItemQuantityEditViewModelV2(List<ChineseFoodOrderItemViewModel> items)
        {
            // A null or empty list leaves the collection null and TotalQuantity at 0, with no tip.
            if (items?.Count > 0)
            {
                // While each child is built, its Quantity setter runs before ParentModel is set,
                // so its ?. callback does nothing; the total is computed once on the next line
                // instead.
                QuantityEditItemViewModels = new ObservableCollection<QuantityEditItemViewModelV2>(items.Select(T => new QuantityEditItemViewModelV2(T, this)));
                // The sum skips children whose Quantity is null.
                this.TotalQuantity = QuantityEditItemViewModels.Sum(x => x.Quantity) ?? decimal.Zero;
            }
        }
        internal void GetRefundTotalQuantity()
        {
            // A null collection gives a total of 0.
            this.TotalQuantity = QuantityEditItemViewModels?.Sum(x => x.Quantity) ?? decimal.Zero;
        }
    }

    public class QuantityEditItemViewModelV2 : BaseWinFormViewModel<QuantityEditItemViewModelV2>
    {
        public PendingOrderItemQuantityEditViewModelV2 ParentModel { get; set; }
        public QuantityEditItemViewModelV2(ChineseFoodOrderItemViewModel item, PendingOrderItemQuantityEditViewModelV2 parentModel)
        {
            this.CurrentItem = item;
            this.ProductName = item.Name;
            // OldQuantity keeps the starting quantity so the edited value can be compared with it.
            this.OldQuantity = item.Quantity;
            this.Quantity = item.Quantity;
            this.IsPackage = item.OrderItemType == ChineseFoodOrderItemType.Package;
            this.DishesStatus = item.DishesStatus;
            // A package with sub-items counts as sent to the kitchen if any sub-item is not 未下单;
            // without sub-items it uses its own status.
            if (this.IsPackage)
            {
                if (item.PackageItems != null)
                {
                    this.IsKitchenPrint = item.PackageItems.Any(T => T.DishesStatus != DishesStatus.未下单);
                }
                else
                {
                    this.IsKitchenPrint = item.DishesStatus != DishesStatus.未下单;
                }
            }
            else
            {
                this.IsKitchenPrint = item.DishesStatus != DishesStatus.未下单;
            }
            this.ParentModel = parentModel;


            if (item.ProductAttributes != null)
            {
                // The collection instance is shared with the source item rather than copied.
                ProductAttributes = item.ProductAttributes;
            }
        }
        public bool IsPackage { get; set; }
        public ChineseFoodOrderItemViewModel CurrentItem { get; set; }
        private string productName;
        public string ProductName
        {
            get { return productName; }
            set
            {
                productName = value;
                this.NotifyPropertyChanged(T => T.ProductName);
            }
        }
        public decimal OldQuantity { get; set; }
        private decimal? quantity;
        public decimal? Quantity
        {
            get { return quantity; }
            set
            {
                quantity = value;
                // Keeps the parent's total in step with every edit, including clearing the value
                // to null.
                this.ParentModel?.GetRefundTotalQuantity();
                this.NotifyPropertyChanged(T => T.Quantity);
            }
        }
        private bool isKitchenPrint;
        public bool IsKitchenPrint
        {
            get { return isKitchenPrint; }
            set
            {
                isKitchenPrint = value;
                this.NotifyPropertyChanged(T => T.IsKitchenPrint);
            }
        }
        public DishesStatus DishesStatus { get; set; }

        private ObservableCollection<ChinessFoodOrderItemTagViewModel> productAttributes;
        public ObservableCollection<ChinessFoodOrderItemTagViewModel> ProductAttributes
        {
            get { return productAttributes; }
            set
            {

                productAttributes = value;
                NotifyPropertyChanged(o => o.ProductAttributes);
            }
        }
    }
}
