using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.ShoppingcartModule.PromotionComboGroupEditor.Models;

namespace PeltaLin.ShoppingcartModule.PromotionComboGroupEditor
{
    /// <summary>
    /// One product of a combo group in the older combo group selector (052 PromotionComboGroupEditor/
    /// PackageGroupProductSelectorViewModel; held in no part, written from that selector and the rules of the built
    /// item view model beside the newer selector, Editors/PromotionComboGroupEditor/ViewModels/PackageGroupItemViewModel):
    /// a fixed product (Required) is chosen with its configured quantity (scaled by the selector with the number of
    /// combos); a choosable one is chosen with a quantity of at most OptionQuantity, and every change of its quantity tells the selector, which trims the older picks.
    /// </summary>
    public class PackageGroupItemViewModel : Bindable
    {
        internal PromotionComboProduct comboProduct;
        private readonly PackageGroupProductSelectorViewModel groupViewModel;
        private decimal quantity;
        private decimal optionQuantity;
        private bool isSelected;

        public PackageGroupItemViewModel(PackageGroupProductSelectorViewModel groupViewModel, PromotionComboProduct comboProduct, PackageProductSelectionMode productSelectionMode)
        {
            this.groupViewModel = groupViewModel;
            this.comboProduct = comboProduct;
            SelectionMode = productSelectionMode;
            ProductUid = comboProduct.Product?.uId ?? 0;
            ProductName = comboProduct.Product?.name;
            // A choosable product takes at most the group's allowance; a fixed one has no limit here, because the
            // selector scales its quantity with the number of combos (SetOptionQuantity).
            optionQuantity = productSelectionMode == PackageProductSelectionMode.Required ? 0 : groupViewModel.OptionQuantity;
            if (productSelectionMode == PackageProductSelectionMode.Required)
            {
                quantity = comboProduct.PromotionCombo.ProductQuantity;
                isSelected = true;
            }
            LastUpdateTime = DateTime.Now;
        }

        public PackageProductSelectionMode SelectionMode { get; private set; }

        public long ProductUid { get; private set; }

        public string ProductName { get; private set; }

        /// <summary>The picks of this product kept from an earlier edit of the combo.</summary>
        public IEnumerable<PackageProductEditorResultItem> SelectedItems { get; private set; }

        internal DateTime LastUpdateTime { get; set; }

        public decimal OptionQuantity
        {
            get { return optionQuantity; }
            set
            {
                optionQuantity = value;
                RaiseNotifyPropertyChanged("OptionQuantity");
            }
        }

        public decimal Quantity
        {
            get { return quantity; }
            set { SetQuantity(value, true); }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                // A fixed product stays chosen.
                if (SelectionMode == PackageProductSelectionMode.Required)
                {
                    RaiseNotifyPropertyChanged("IsSelected");
                    return;
                }
                SetQuantity(value ? Math.Max(quantity, 1) : 0, true);
            }
        }

        /// <summary>
        /// Sets the quantity within [0, OptionQuantity] (when OptionQuantity is above 0); 0 unchooses the product and
        /// a positive quantity chooses it. raiseChanged tells the selector (it passes false while it trims).
        /// </summary>
        internal void SetQuantity(decimal value, bool raiseChanged)
        {
            quantity = value;
            if (OptionQuantity > 0 && quantity > OptionQuantity)
            {
                quantity = OptionQuantity;
            }
            if (quantity < 0)
            {
                quantity = 0;
            }
            isSelected = quantity > 0;
            if (raiseChanged)
            {
                LastUpdateTime = DateTime.Now;
                groupViewModel.OnQuantityChanged(this);
            }
            RaiseNotifyPropertyChanged("Quantity");
            RaiseNotifyPropertyChanged("IsSelected");
        }

        /// <summary>
        /// Takes the earlier picks of this product: their quantity, which holds every copy of the combo, divided by
        /// the combo's quantity; none (or no combo) leaves it unchosen.
        /// </summary>
        public void SetSelectedItems(IEnumerable<PackageProductEditorResultItem> items, decimal packageQuantity)
        {
            SelectedItems = items;
            if (items == null || !items.Any() || packageQuantity <= 0)
            {
                SetQuantity(0, false);
                return;
            }
            SetQuantity(items.Sum(o => o.Quantity) / packageQuantity, false);
        }
    }
}
