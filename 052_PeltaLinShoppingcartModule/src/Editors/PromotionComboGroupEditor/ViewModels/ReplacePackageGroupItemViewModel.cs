/*
 * A package group item that shows a different product in place of an original item while keeping a
 * link to that original. The constructor copies the original's group, combo product and selection
 * mode. It marks both items as replacements and listens for OptionQuantity changes on the item
 * passed in. OptionQuantity is always read from the original, and the group's RecoverItem uses the
 * link to put the original back. DisposeItem detaches the handler and clears the references once
 * the replacement is discarded.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.ShoppingcartModule.Editors.PromotionComboGroupEditor.Views;
using PeltaLin.UIKit.Controls;
using System.ComponentModel;
using System.Linq;

namespace PeltaLin.ShoppingcartModule.Editors.PromotionComboGroupEditor.ViewModels
{
    /// <summary>
    /// 替换商品组合商品项
    /// </summary>
    public class ReplacePackageGroupItemViewModel : PackageGroupItemViewModel
    {
        /// <summary>
        /// Points at the item being replaced. When a replacement is itself replaced, this is the
        /// earlier item's own sourceItem, so it stays on the first item.
        /// </summary>
        internal PackageGroupItemViewModel sourceItem; //原始商品(替换的商品项)
        private Domain.Objects.Product product; //替换商品
        private decimal optionQuantity;

        private ReplacePackageGroupItemViewModel() : base()
        {
        }

        /// <summary>
        /// The base constructor reads groupViewModel from sourceItem, so a replacement made from a
        /// disposed item (groupViewModel null) has no group.
        /// </summary>
        public ReplacePackageGroupItemViewModel(PackageGroupItemViewModel sourceItem, Domain.Objects.Product product)
            : base(sourceItem.groupViewModel, sourceItem.comboProduct, sourceItem.SelectionMode)
        {
            this.product = product;

            // Example: A replaced by B, then B replaced by C. C's sourceItem is A, not B, so
            // recovering C restores A.
            if (sourceItem is ReplacePackageGroupItemViewModel)
                this.sourceItem = ((ReplacePackageGroupItemViewModel)sourceItem).sourceItem;
            else
                this.sourceItem = sourceItem;

            // The handler goes on the item passed in, which may be a replacement itself. It
            // re-raises OptionQuantity so bindings on this item refresh when the original's value
            // changes.
            sourceItem.PropertyChanged += SourceItem_PropertyChanged;

            ProductUid = product.uId;
            ProductName = product.name;
            ShowProductNameAndSpec = FormatProductName(product);

            sourceItem.IsReplaceItem = true;
            IsReplaceItem = true;
        }

        void SourceItem_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "OptionQuantity")
            {
                RaiseNotifyPropertyChanged("OptionQuantity");
            }
        }

        public override Product Product
        {
            get { return product; }
        }

        /// <summary>
        /// 单项商品选购数量
        /// </summary>
        public override decimal OptionQuantity
        {
            get
            {
                // The getter always returns the original's current value, syncing the backing
                // field first. A value stored through the setter therefore lasts only until the
                // next read. It throws NullReferenceException after DisposeItem.
                if (optionQuantity != sourceItem.OptionQuantity)
                {
                    optionQuantity = sourceItem.OptionQuantity;
                }
                return optionQuantity;
            }
            set
            {
                optionQuantity = value;
            }
        }

        protected override void OnRecover(object obj)
        {
            groupViewModel.RecoverItem(sourceItem, this);
        }

        /// <summary>
        /// A null list clears the selection and sets quantity to 0. Otherwise quantity is the
        /// summed item quantity per package. For example, items of 2 and 4 with packageQuantity 3
        /// give 2. A packageQuantity of 0 throws DivideByZeroException.
        /// </summary>
        public override void SetSelectedItems(System.Collections.Generic.IEnumerable<PackageProductEditorResultItem> items, decimal packageQuantity)
        {
            SelectedItems = items;
            if (items == null)
            {
                IsSelected = false;
                quantity = 0;
                RaiseNotifyPropertyChanged("Quantity");
                return;
            }
            var qty = items.Sum(o => o.Quantity) / packageQuantity;
            IsSelected = qty > 0;
            quantity = qty;
            RaiseNotifyPropertyChanged("Quantity");
        }

        /// <summary>
        /// Uses the parameterless constructor, so the clone gets the same sourceItem and product
        /// through CopyProperties. It attaches no PropertyChanged handler to the original.
        /// </summary>
        public override PackageGroupItemViewModel Clone()
        {
            ReplacePackageGroupItemViewModel item = new ReplacePackageGroupItemViewModel();
            item.CopyProperties(this);
            return item;
        }

        public override void CopyProperties(PackageGroupItemViewModel source)
        {
            base.CopyProperties(source);
            if (source is ReplacePackageGroupItemViewModel)
            {
                var obj = (ReplacePackageGroupItemViewModel)source;
                this.sourceItem = obj.sourceItem;
                this.product = obj.product;
            }
        }

        /// <summary>
        /// 格式化商品名称(商品名称 + 规格)
        /// </summary>
        /// <param name="product"></param>
        /// <returns></returns>
        private string FormatProductName(Product product)
        {
            // With name "Tea" and attribute6 "500ml" this gives "Tea(500ml)". A blank or
            // whitespace-only attribute6 gives the name alone.
            if (string.IsNullOrWhiteSpace(product.attribute6))
                return product.name;
            return string.Format("{0}({1})", product.name, product.attribute6);
        }

        internal void DisposeItem()
        {
            if (sourceItem != null)
            {
                sourceItem.PropertyChanged -= SourceItem_PropertyChanged;
                sourceItem = null;
            }
            this.product = null;
            this.comboProduct = null;
            this.groupViewModel = null;
        }
    }
}
