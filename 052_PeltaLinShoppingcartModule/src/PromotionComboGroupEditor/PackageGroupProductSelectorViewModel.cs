/*
 * Builds the selectable product list for one promotion package group and keeps the group's chosen
 * quantities within its option limit. The constructor works out the option limit and the selection
 * mode. It wraps each combo product in an item view model that points back to this group, then
 * restores earlier selections or preselects the first product. Items report quantity edits through
 * OnQuantityChanged, which trims older selections and refreshes SelectQuantity. SetOptionQuantity
 * rescales quantities when the package quantity changes.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.ShoppingcartModule.PromotionComboGroupEditor.Models;
using PeltaLin.Core;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.ShoppingcartModule.PromotionComboGroupEditor
{
    public class PackageGroupProductSelectorViewModel : Bindable
    {
        public PackageGroupProductSelectorViewModel(
            PromotionOptionPackage optionPackage,
            IEnumerable<PromotionComboProduct> products,
            IEnumerable<PackageProductEditorResultItem> groupItems,
            decimal packageQuantity)
        {
            promotionOptionPackage = optionPackage;
            // A missing package counts as option quantity 0, which makes the group fixed (Required
            // mode) below.
            OptionQuantity = optionPackage?.OptionQuantity ?? 0;
            PackageGroupName = optionPackage?.PackageName;
            if (string.IsNullOrEmpty(PackageGroupName))
            {
                PackageGroupName = "Key_套餐分组".Localize("Full", false, "套餐分组");
            }
            // This must run before GetSelectionMode, because the prompt text it builds formats
            // ProductCount.
            ProductCount = products.Count();
            var items = new List<PackageGroupItemViewModel>();
            var selectionMode = GetSelectionMode(OptionQuantity);
            foreach (var p in products)
            {
                var itemViewModel = new PackageGroupItemViewModel(this, p, selectionMode);
                items.Add(itemViewModel);
            }
            Products = items;
            ResetSelectedItems(groupItems, packageQuantity);
        }

        private void ResetSelectedItems(
            IEnumerable<PackageProductEditorResultItem> groupItems,
            decimal packageQuantity)
        {
            if (groupItems != null)
            {
                foreach (var product in Products)
                {
                    // Each item gets only the result items whose ProductUid matches its own, which
                    // may be an empty list, together with packageQuantity.
                    var items = groupItems.Where(o => o.ProductUid == product.ProductUid)
                                          .ToList();
                    product.SetSelectedItems(items, packageQuantity);
                }
            }
            else
            {
                // Select first item by default
                var first = Products.FirstOrDefault();
                // For a fixed group (OptionQuantity 0), no product is preselected here.
                if (first != null && OptionQuantity > 0)
                {
                    first.Quantity = OptionQuantity;
                }
            }
        }

        /// <summary>
        /// Maps the limit to a mode. A limit of 0 gives Required, and a limit above 1 gives
        /// Multiple. Anything else, such as 1, 0.5 or a negative value, gives Single. The method
        /// also sets SelectionPromptText as a side effect.
        /// </summary>
        private PackageProductSelectionMode GetSelectionMode(decimal optionQuantity)
        {
            if (optionQuantity == 0)
            {
                SelectionPromptText = "Key_套餐固定商品".Localize("Full", false, "套餐固定商品");
                return PackageProductSelectionMode.Required;
            }
            SelectionPromptText = string.Format("Key_F0选F1".Localize("Full", false, "{0}选{1}"), ProductCount, OptionQuantity);
            if (optionQuantity > 1)
            {
                return PackageProductSelectionMode.Multiple;
            }
            return PackageProductSelectionMode.Single;
        }

        internal void OnQuantityChanged(
            PackageGroupItemViewModel itemViewModel)
        {
            if (itemViewModel.SelectionMode == PackageProductSelectionMode.Required)
            {
                return;
            }
            // These are the other items with a positive quantity, oldest update first, so the
            // earliest choices are given up first.
            var list = Products.Where(o => o.Quantity > 0 && o != itemViewModel)
                .OrderBy(o => o.LastUpdateTime)
                .ToList();
            // Example: the limit is 3, A=1 (older) and B=2 are selected, and the changed item is
            // set to 2. Then over = 1 + 2 + 2 - 3 = 2, so A drops to 0, leaving over at 1, and B
            // drops to 1.
            var over = list.Sum(o => o.Quantity)
                + itemViewModel.Quantity - OptionQuantity;
            if (over > 0)
            {
                foreach (var item in list)
                {
                    var q = item.Quantity;
                    if (q >= over)
                    {
                        item.SetQuantity(item.Quantity - over, false);
                        break;
                    }
                    over -= q;
                    item.SetQuantity(0, false);
                }
            }

            SelectQuantity = Products?.Sum(o => o.Quantity);
        }

        public decimal? SelectQuantity
        { 
            get => selectQuantity;
            set 
            {
                selectQuantity = value;
                RaiseNotifyPropertyChanged("SelectQuantity");
            }
        
        }

        private decimal? selectQuantity;

        public string PackageGroupName
        {
            get => packageGroupName; set => packageGroupName = value;
        }

        private string packageGroupName;

        private decimal optionQuantity;

        public decimal OptionQuantity
        {
            get => optionQuantity;
            set
            {
                optionQuantity = value;
                RaiseNotifyPropertyChanged("OptionQuantity");
            }
        }

        /// <summary>
        /// Type 0 scales by quantity, so a limit of 2 with quantity 3 gives 6; any other type
        /// restores the package's base values. In a fixed group, each product's quantity is reset
        /// from its combo ProductQuantity (1 when missing). Otherwise the new limit is pushed to
        /// every item. The mode and the prompt text are not recomputed.
        /// </summary>
        internal void SetOptionQuantity(int type, decimal quantity)
        {
            if (optionQuantity == 0)
            {
                Products?.ForEach(o => {
                    o.Quantity = type == 0 ? (decimal)(o.comboProduct?.PromotionCombo?.ProductQuantity ?? 1) * quantity 
                 : (decimal)(o.comboProduct?.PromotionCombo?.ProductQuantity ?? 1);
                });
            }
            else
            {
                OptionQuantity = type == 0 ? (promotionOptionPackage?.OptionQuantity ?? 0) * quantity 
                    : (promotionOptionPackage?.OptionQuantity ?? 0);
                Products?.ForEach(o => { o.OptionQuantity = OptionQuantity; });
            }
        }

        public decimal ProductCount { get; set; }

        public string SelectionPromptText { get; private set; }

        private IEnumerable<PackageGroupItemViewModel> products;

        public IEnumerable<PackageGroupItemViewModel> Products
        {
            get => products;
            set { products = value; }
        }

        public PromotionOptionPackage promotionOptionPackage { get; private set; }

        /// <summary>
        /// Returns a snapshot list of the items whose IsSelected is true.
        /// </summary>
        public IEnumerable<PackageGroupItemViewModel> GetPackageGroupItemViewModels()
        {
            return Products.Where(o => o.IsSelected)
                .ToList();
        }
    }
}
