/*
 * Models one product inside a promotion combo group as a bindable row that tracks its quantity,
 * its selected state, its option limit and its order-unit quantities. Quantity and selection
 * changes go through SetQuantity and OnSelectedChanged. These clamp the quantity and keep
 * IsSelected in step with it. When the product has a ticket unit, they open the unit editor
 * through InitProductUnit. They report each change to the owning group view model through
 * OnQuantityChanged. Required items start selected with the combo's product quantity. CheckStock
 * decides whether a quantity still fits the stock once the cart is counted.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.ShoppingcartModule.Editors.PromotionComboGroupEditor.Models;
using PeltaLin.ShoppingcartModule.PromotionComboGroupEditor.Models;
using PosTouch;
using ProductUnitExchange = PeltaLin.Domain.Objects.ProductUnitExchange;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace PeltaLin.ShoppingcartModule.Editors.PromotionComboGroupEditor.ViewModels
{
    public class PackageGroupItemViewModel : Bindable
    {
        /// <summary>
        /// Supplies the product, the combo settings (ProductQuantity, maxOptionQuantity,
        /// IsCanModifyQuantity) and the unit exchanges; the public constructor dereferences it, so
        /// it must not be null there.
        /// </summary>
        internal PromotionComboProduct comboProduct;

        /// <summary>
        /// Owning group: OnQuantityChanged and OnRecover call it without a null check, so it must
        /// be set before quantity changes are raised.
        /// </summary>
        internal PackageGroupProductSelectorViewModel groupViewModel;
        /// <summary>
        /// 展开套餐数量
        /// </summary>
        public bool ExpandMultiple
        {
            get => expandMultiple;
            set
            {
                this.expandMultiple = value;
                RaiseNotifyPropertyChanged(nameof(ExpandMultiple));
            }
        }
        private bool expandMultiple = true;
        /// <summary>
        /// Backing field that some paths write directly, skipping SetQuantity's clamping, editor
        /// clearing and group notification.
        /// </summary>
        protected decimal quantity;

        private bool isSelected;

        private bool isReplaceItem;

        public bool IsLowStock
        {
            get => _isLowStock;
            set
            {
                _isLowStock = value;
                RaiseNotifyPropertyChanged(nameof(IsLowStock));
            }
        }

        private bool _isLowStock;

        public string StockStr
        {
            get => stockStr;
            set
            {
                stockStr = value;
                RaiseNotifyPropertyChanged(nameof(StockStr));
            }
        }

        private string stockStr;
        /// <summary>
        /// When positive it caps Quantity, and it is the quantity applied on selection when the
        /// group selects by option; zero means no cap.
        /// </summary>
        public virtual decimal OptionQuantity
        {
            get => optionQuantity;
            set
            {
                optionQuantity = value;
                RaiseNotifyPropertyChanged(nameof(OptionQuantity));
            }
        }

        private decimal optionQuantity;

        public PackageProductSelectionMode SelectionMode { get; private set; }

        public bool IsSelectByOption => this.groupViewModel != null && this.groupViewModel.IsSelectByOption;

        /// <summary>
        /// True only for Required items whose combo has IsCanModifyQuantity equal to 1.
        /// </summary>
        public bool IsCanModifyRequiredItemQuantity { get; private set; }
        public long ProductUid { get; protected set; }

        public virtual Product Product { get; private set; }
        public IEnumerable<PackageProductEditorResultItem> SelectedItems { get; protected set; }

        /// <summary>
        /// Per-unit attribute editors for this item; SetQuantity clears the list whenever the
        /// quantity changes, because their split counts depend on it.
        /// </summary>
        public List<PackageProductEditorViewModel> EffectivePackageProductEditors { get; set; }

        public bool IsReplaceItem
        {
            get => isReplaceItem;
            set
            {
                isReplaceItem = value;
                RaiseNotifyPropertyChanged(nameof(IsReplaceItem));
            }
        }

        public string ProductName { get; protected set; }
        public string ShowProductNameAndSpec { get; protected set; }
        public decimal Quantity
        {
            get => quantity;
            set
            {
                this.SetQuantity(value, true);
            }
        }
        /// <summary>
        /// Required items ignore the assigned value and stay selected, but OnSelectedChanged still
        /// runs with the current state.
        /// </summary>
        public bool IsSelected
        {
            get => isSelected;
            set
            {
                if (this.SelectionMode != PackageProductSelectionMode.Required)
                {
                    isSelected = value;
                }
                OnSelectedChanged(isSelected);
                RaiseNotifyPropertyChanged(nameof(IsSelected));
            }
        }

        /// <summary>
        /// Clamps in order: cap to OptionQuantity, floor at 0, then force OptionQuantity when
        /// selecting by option; e.g. OptionQuantity 3 and value 5 gives 3, value -2 gives 0 and
        /// deselects. raiseChanged false lets callers send one combined group notification.
        /// </summary>
        internal void SetQuantity(decimal value, bool raiseChanged)
        {
            // The list is cleared before clamping, so a value that clamps back to the current
            // quantity still clears it (quantity 3, OptionQuantity 3, value 5).
            if (this.EffectivePackageProductEditors != null && this.EffectivePackageProductEditors.Any() && value != this.quantity)
            {
                this.EffectivePackageProductEditors.Clear();
            }
            quantity = value;
            if (this.OptionQuantity > 0 && this.quantity > this.OptionQuantity)
            {
                this.quantity = this.OptionQuantity;
            }
            if (quantity < 0)
            {
                quantity = 0;
            }
            // Zero deselects through the field, so OnSelectedChanged does not run and the unit
            // editor is not closed here.
            if (quantity == 0)
            {
                isSelected = false;
                RaiseNotifyPropertyChanged(nameof(IsSelected));
                RaiseNotifyPropertyChanged(nameof(IsSelectedAndHasTicketForUnit));
            }
            else if (!this.IsSelected)
            {
                // Going from unselected to a positive quantity selects the item and opens the unit
                // editor when a ticket unit exists.
                isSelected = true;
                RaiseNotifyPropertyChanged(nameof(IsSelected));
                this.InitProductUnit(this.comboProduct?.ProductUnitExchanges, this.quantity, this.TicketUnitQuantity, true);
                RaiseNotifyPropertyChanged(nameof(IsSelectedAndHasTicketForUnit));
            }

            // Under select-by-option any positive quantity becomes OptionQuantity, e.g. 1 becomes
            // 3 when OptionQuantity is 3.
            if (this.groupViewModel != null && this.groupViewModel.IsSelectByOption && this.quantity > 0)
            {
                this.quantity = this.OptionQuantity;
            }
            if (raiseChanged)
            {
                this.OnQuantityChanged();
            }
            Logger.Debug(string.Format(LocalizeExtensions.Localize("{0}({1})选择数量:{2}"), this.ProductName, this.ProductUid, this.Quantity), this.GetType().Name);
            RaiseNotifyPropertyChanged(nameof(Quantity));
        }

        /// <summary>
        /// Selecting primes the unit fields and may open the editor, while deselecting closes it
        /// and resets the ticket quantity. Required items stop there, so their quantity never
        /// changes here. Other items get 1 or OptionQuantity written directly, without
        /// SetQuantity's clamping, and the group is notified.
        /// </summary>
        private void OnSelectedChanged(bool isSelected)
        {
            if (isSelected)
            {
                decimal newQuantity = this.SelectionMode == PackageProductSelectionMode.Required ? this.quantity : this.GetSelectedQuantity();
                this.InitProductUnit(this.comboProduct?.ProductUnitExchanges, newQuantity, this.TicketUnitQuantity, true);
            }
            else
            {
                this.IsOpen = false;
                this.TicketUnitQuantity = 0;
            }
            if (this.SelectionMode == PackageProductSelectionMode.Required)
            {
                return;
            }
            // This runs on every assignment of true, so an item already at quantity 2 drops back
            // to 1 unless the group selects by option.
            this.quantity = isSelected ? this.GetSelectedQuantity() : 0;
            this.OnQuantityChanged();
            this.RaiseNotifyPropertyChanged(nameof(Quantity));
            this.RaiseNotifyPropertyChanged(nameof(IsSelectedAndHasTicketForUnit));
        }

        /// <summary>
        /// Stamps LastUpdateTime before notifying the group.
        /// </summary>
        private void OnQuantityChanged()
        {
            this.LastUpdateTime = DateTime.Now;
            groupViewModel.OnQuantityChanged(this);
        }

        private decimal GetSelectedQuantity()
        {
            if (this.groupViewModel != null && this.groupViewModel.IsSelectByOption)
            {
                return this.OptionQuantity;
            }
            return 1;
        }

        /// <summary>
        /// Moves replaceQuantity from the source item to this one: source 3 and replace 1 leave
        /// this at 1 and the source at 2. Both use SetQuantity without raising, so clamping applies
        /// and the source floors at 0. The group then receives a single replace notification.
        /// </summary>
        internal void OnReplaceQuantityChanged(PackageGroupItemViewModel sourceItem, decimal replaceQuantity, decimal sourceQuantity)
        {
            this.SetQuantity(replaceQuantity, false);
            sourceItem.SetQuantity(sourceQuantity - replaceQuantity, false);
            this.LastUpdateTime = DateTime.Now;
            groupViewModel.OnReplaceQuantityChanged(this, sourceItem);
        }

        /// <summary>
        /// Incoming quantities are totals across all packages, so they are divided per package:
        /// item quantities 2 and 4 with packageQuantity 3 give 2. A null or empty item list, or
        /// packageQuantity ≤ 0, clears the selection.
        /// </summary>
        public virtual void SetSelectedItems(IEnumerable<PackageProductEditorResultItem> items, decimal packageQuantity)
        {
            SelectedItems = items;
            if (items == null || !items.Any())
            {
                IsSelected = false;
                Quantity = 0;
                return;
            }
            // Also guards the divisions by packageQuantity below.
            if (packageQuantity <= 0)
            {
                IsSelected = false;
                Quantity = 0;
                return;
            }
            var totalTicketQty = items.Sum(o => o.TicketUnitQuantity);
            this.TicketUnitQuantity = totalTicketQty / packageQuantity;
            var totalQty = items.Sum(o => o.Quantity) / packageQuantity;
            // IsSelected is set first; for optional items that resets the quantity to 1 or
            // OptionQuantity, and the next line then overwrites it with the per-package total.
            this.IsSelected = totalQty > 0;
            Quantity = totalQty;
            UnitQuantity = totalQty;
        }

        /// <summary>
        /// Collects the replacement items whose sourceItem is this item and passes them to the
        /// group to restore; it does nothing when the group has no replacements.
        /// </summary>
        protected virtual void OnRecover(object obj)
        {
            if (this.groupViewModel.ReplaceProducts == null || !this.groupViewModel.ReplaceProducts.Any())
            {
                return;
            }
            var replaceItems = this.groupViewModel.ReplaceProducts.OfType<ReplacePackageGroupItemViewModel>().Where(replaceItem => replaceItem.sourceItem == this).ToArray();
            groupViewModel.RecoverItem(this, replaceItems);
        }

        /// <summary>
        /// Uses the protected constructor, so no combo initialization runs and all state comes from
        /// CopyProperties.
        /// </summary>
        public virtual PackageGroupItemViewModel Clone()
        {
            var newItem = new PackageGroupItemViewModel();
            newItem.CopyProperties(this);
            return newItem;
        }

        /// <summary>
        /// Copies fields without raising notifications; the group, combo, product, editor list and
        /// selected items are shared by reference. Unit names, unit quantities, the ticket edit
        /// value and IsOpen are not copied.
        /// </summary>
        public virtual void CopyProperties(PackageGroupItemViewModel source)
        {
            this.Product = source.Product;
            this.comboProduct = source.comboProduct;
            this.expandMultiple = source.expandMultiple;
            this._isLowStock = source._isLowStock;
            this.isSelected = source.isSelected;
            this.groupViewModel = source.groupViewModel;
            this.isReplaceItem = source.isReplaceItem;
            this.optionQuantity = source.optionQuantity;
            this.quantity = source.quantity;
            this.stockStr = source.stockStr;
            this.EffectivePackageProductEditors = source.EffectivePackageProductEditors;
            this.LastUpdateTime = source.LastUpdateTime;
            this.ProductName = source.ProductName;
            this.ProductUid = source.ProductUid;
            this.SelectedItems = source.SelectedItems;
            this.ShowProductNameAndSpec = source.ShowProductNameAndSpec;
            this.SelectionMode = source.SelectionMode;
            this.IsCanModifyRequiredItemQuantity = source.IsCanModifyRequiredItemQuantity;
        }
        /// <summary>
        /// Used by Clone and subclasses; it only wires RecoverCommand.
        /// </summary>
        protected PackageGroupItemViewModel()
        {
            RecoverCommand = new ActionCommand(OnRecover);
        }

        /// <summary>
        /// SelectionMode is assigned before GetOptionQuantityInitValue and
        /// InitializeRequiredSelection because both branch on it.
        /// </summary>
        public PackageGroupItemViewModel(PackageGroupProductSelectorViewModel groupViewModel, PromotionComboProduct comboProduct, PackageProductSelectionMode productSelectionMode)
        {
            this.comboProduct = comboProduct;
            this.groupViewModel = groupViewModel;
            this.SelectionMode = productSelectionMode;
            if (productSelectionMode == PackageProductSelectionMode.Required && comboProduct.PromotionCombo.IsCanModifyQuantity == 1)
            {
                this.IsCanModifyRequiredItemQuantity = true;
            }
            this.OptionQuantity = this.GetOptionQuantityInitValue();
            this.InitializeRequiredSelection();
            this.InitializeProductDetails();
            this.LastUpdateTime = DateTime.Now;
            RecoverCommand = new ActionCommand(OnRecover);
        }

        /// <summary>
        /// Required items take the combo's ProductQuantity and are selected through the fields; the
        /// unit editor is primed but not opened.
        /// </summary>
        internal void InitializeRequiredSelection()
        {
            if (this.SelectionMode == PackageProductSelectionMode.Required)
            {
                this.quantity = comboProduct.PromotionCombo.ProductQuantity;
                this.isSelected = true;
                this.InitProductUnit(this.comboProduct?.ProductUnitExchanges, this.quantity, this.TicketUnitQuantity, false);
            }
        }

        private void InitializeProductDetails()
        {
            ProductUid = comboProduct.Product.uId;
            ProductName = comboProduct.Product.name;
            var p = comboProduct.Product.name;
            var spec = comboProduct.Product.attribute6;
            // A non-blank spec is appended in parentheses, e.g. name Tea and spec Large give
            // Tea(Large).
            ShowProductNameAndSpec = string.IsNullOrWhiteSpace(spec) ? p : $"{p}({spec})";
            Product = comboProduct.Product;
        }

        /// <summary>
        /// Priority order: Required or select-by-option use the combo's ProductQuantity, then
        /// maxOptionQuantity when set, and otherwise the group's value, which needs a non-null
        /// group.
        /// </summary>
        internal virtual decimal GetOptionQuantityInitValue()
        {
            if (this.SelectionMode == PackageProductSelectionMode.Required)
            {
                return this.comboProduct.PromotionCombo.ProductQuantity;
            }
            if (this.groupViewModel != null && this.groupViewModel.IsSelectByOption)
            {
                return this.comboProduct.PromotionCombo.ProductQuantity;
            }
            if (this.comboProduct.PromotionCombo.maxOptionQuantity != null)
            {
                return this.comboProduct.PromotionCombo.maxOptionQuantity.GetValueOrDefault();
            }
            return this.groupViewModel.GetOptionQuantityInitValue();
        }

        /// <summary>
        /// Returns true when the sale is allowed. The out stock stays null unless stock is actually
        /// checked. A null product, non-zero noStock or isCaseProduct, a timing product, or a
        /// product allowed to sell below zero all skip the check.
        /// </summary>
        internal bool CheckStock(Product product, decimal qty, decimal qtyInShoppingcart, out decimal? stock)
        {
            stock = default(decimal?);
            if (product == null)
            {
                return true;
            }
            if (product.noStock != 0 || product.isCaseProduct != 0 || ProductSettingManager.GetTimingProduct(product.uId, null) != null)
            {
                return true;
            }
            var disableSaleBelowZeroForProduct = ObjectsContainer.GetObject<IProductRepository>().DisableSaleBelowZeroForProduct(product.uId, product.categoryUId);
            if (!disableSaleBelowZeroForProduct)
            {
                return true;
            }
            var productStock = product.stock.GetValueOrDefault();
            // Sell-off products use EstimateStock, falling back to stock.
            stock = product.IsSellOff ? product.EstimateStock.GetValueOrDefault(productStock) : productStock;
            // Remaining stock after the cart: stock 5, cart 3 and qty 3 leave 2 < 3, so the method
            // returns false with stock 2.
            stock -= qtyInShoppingcart;
            if (stock < qty)
            {
                return false;
            }
            return true;
        }

        public ICommand RecoverCommand { get; private set; }

        internal DateTime LastUpdateTime { get; set; }
        private bool isOpen;
        public bool IsOpen
        {
            get => isOpen;
            set
            {
                this.isOpen = value;
                RaiseNotifyPropertyChanged(nameof(IsOpen));
            }
        }

        private string unitName;
        /// <summary>
        /// 基本单位
        /// </summary>
        public string UnitName
        {
            get => unitName;
            set
            {
                unitName = value;
                RaiseNotifyPropertyChanged(nameof(UnitName));
            }
        }

        private string ticketUnitName;

        /// <summary>
        /// 订单单位
        /// </summary>
        public string TicketUnitName
        {
            get => ticketUnitName;
            set
            {
                ticketUnitName = value;
                RaiseNotifyPropertyChanged(nameof(TicketUnitName));
            }
        }

        private decimal unitQuantity;

        /// <summary>
        /// 基本单位数量
        /// </summary>
        public decimal UnitQuantity
        {
            get => unitQuantity;
            set
            {
                unitQuantity = value;
                RaiseNotifyPropertyChanged(nameof(UnitQuantity));
            }
        }

        private decimal ticketUnitQuantity;

        /// <summary>
        /// 订单单位数量
        /// </summary>
        public decimal TicketUnitQuantity
        {
            get => ticketUnitQuantity;
            set
            {
                ticketUnitQuantity = value;
                RaiseNotifyPropertyChanged(nameof(TicketUnitQuantity));
            }
        }

        private decimal ticketUnitQuantityEdit;

        /// <summary>
        /// 订单单位数量编辑
        /// </summary>
        public decimal TicketUnitQuantityEdit
        {
            get => ticketUnitQuantityEdit;
            set
            {
                ticketUnitQuantityEdit = value;
                RaiseNotifyPropertyChanged(nameof(TicketUnitQuantityEdit));
            }
        }

        /// <summary>
        /// Each get builds a new command. It closes the editor, applies UnitQuantity through
        /// Quantity (clamping and notifying the group) and then commits the edited ticket quantity.
        /// </summary>
        public IViewCommand SetProductUnitQuantity
        {
            get
            {
                return new ActionCommand(() =>
                {
                    this.IsOpen = false;
                    this.Quantity = unitQuantity;
                    this.TicketUnitQuantity = ticketUnitQuantityEdit;
                });
            }
        }

        /// <summary>
        /// Only closes the popup; UnitQuantity and TicketUnitQuantityEdit keep the edited values
        /// but are not applied.
        /// </summary>
        public IViewCommand CancelProductUnitQuantity
        {
            get
            {
                return new ActionCommand(() =>
                {
                    this.IsOpen = false;
                });
            }
        }

        public bool IsSelectedAndHasTicketForUnit => this.isSelected && this.HasTicketForUnit;

        /// <summary>
        /// False when the combo product or its exchanges are null or none has IsTicket equal to 1.
        /// </summary>
        public bool HasTicketForUnit => this.comboProduct?.ProductUnitExchanges?.Any(o => o.IsTicket == 1) == true;

        /// <summary>
        /// Unit names come from the first base-unit and first ticket-unit exchange. The popup opens
        /// only when requested and a ticket unit exists. The quantity parameter shadows the field.
        /// </summary>
        private void InitProductUnit(IEnumerable<ProductUnitExchange> productUnitExchanges, decimal quantity, decimal ticketUnitQuantity, bool isOpen = true)
        {
            this.UnitName = productUnitExchanges?.FirstOrDefault(o => o.IsBaseUnit())?.ProductUnitName;
            this.TicketUnitName = productUnitExchanges?.FirstOrDefault(o => o.IsTicket == 1)?.ProductUnitName;
            this.UnitQuantity = quantity;
            this.TicketUnitQuantityEdit = ticketUnitQuantity;
            this.IsOpen = isOpen && this.HasTicketForUnit;
        }
    }
}
