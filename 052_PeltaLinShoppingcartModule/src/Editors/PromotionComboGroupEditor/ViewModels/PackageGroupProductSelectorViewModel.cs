/*
 * Holds the view state for one group of a promotion package: it builds one item view model per
 * combo product, restores an earlier selection (including rows where a product was swapped for a
 * replacement product), and keeps item quantities within the group's option quantity. Products is
 * the committed list; InitReplaceItems copies it into a separate working list, which
 * SetReplacementItem, RecoverItem and OnReplaceQuantityChanged edit, and OnConfirm copies back
 * into Products. The constructor must run its steps in order, because GetSelectionMode reads
 * ProductCount and PackageGroupName, which InitializeBasicProperties sets first. After each
 * quantity edit, the other items are trimmed so the total fits, and the optional package editor is
 * asked to refresh inventory.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.ShoppingcartModule.PromotionComboGroupEditor.Models;

namespace PeltaLin.ShoppingcartModule.Editors.PromotionComboGroupEditor.ViewModels
{
    /// <summary>
    /// Derives from Bindable, so the OptionQuantity, SelectQuantity and SelectionMode setters can
    /// raise property-change notifications for bindings.
    /// </summary>
    public class PackageGroupProductSelectorViewModel : Bindable
    {
        /// <summary>
        /// Set once in InitializeBasicProperties. GetOptionQuantityInitValue throws while it is
        /// null, and IsSelectByOption reads as false.
        /// </summary>
        private PromotionOptionPackage promotionOptionPackage;
        /// <summary>
        /// May be null when the four-argument constructor is used. Every inventory refresh goes
        /// through ?. so it is then skipped.
        /// </summary>
        private PackageEditorViewModel packageEditorViewModel;
        /// <summary>
        /// Working copy edited by the replacement dialog. InitReplaceItems fills it and OnConfirm
        /// publishes it into _products.
        /// </summary>
        private ObservableCollection<PackageGroupItemViewModel> _replaceProducts = new ObservableCollection<PackageGroupItemViewModel>();
        private ObservableCollection<PackageGroupItemViewModel> _products = new ObservableCollection<PackageGroupItemViewModel>();
        private decimal _optionQuantity;
        private string _packageGroupName;
        private decimal? _selectQuantity;
        private PackageProductSelectionMode _selectionMode;
        public ReadOnlyObservableCollection<PackageGroupItemViewModel> ReplaceProducts
        {
            // Each access builds a new read-only wrapper over the same collection, so readers see
            // later edits but cannot add or remove items themselves.
            get { return new ReadOnlyObservableCollection<PackageGroupItemViewModel>(_replaceProducts); }
        }

        /// <summary>
        /// 初始化替换列表
        /// </summary>
        public void InitReplaceItems()
        {
            // Cleared first so that calling this again rebuilds the list instead of appending
            // duplicates.
            _replaceProducts.Clear();
            // Maps each committed item to its single clone, so a source item that appears in the
            // list and is also referenced by several replacement rows is cloned only once,
            // whichever comes first.
            var dict = new Dictionary<PackageGroupItemViewModel, PackageGroupItemViewModel>();
            foreach (var item in Products)
            {
                var replaceItem = item as ReplacePackageGroupItemViewModel;
                if (replaceItem != null)
                {
                    var replaceItemClone = (ReplacePackageGroupItemViewModel)replaceItem.Clone();
                    PackageGroupItemViewModel sourceItemClone;
                    if (false == dict.TryGetValue(replaceItem.sourceItem, out sourceItemClone))
                    {
                        sourceItemClone = replaceItem.sourceItem.Clone();
                        dict.Add(replaceItem.sourceItem, sourceItemClone);
                    }
                    // Points the cloned replacement at the cloned source, so the sourceItem
                    // comparisons in RecoverItem, SetReplacementItem and the Required grouping
                    // match objects inside the working list.
                    replaceItemClone.sourceItem = sourceItemClone;
                    _replaceProducts.Add(replaceItemClone);
                }
                else
                {
                    PackageGroupItemViewModel clone;
                    if (false == dict.TryGetValue(item, out clone))
                    {
                        clone = item.Clone();
                        dict.Add(item, clone);
                    }
                    _replaceProducts.Add(clone);
                }
            }
        }

        /// <summary>
        /// 对替换列表执行恢复操作
        /// </summary>
        /// <param name="sourceItem"></param>
        /// <param name="replaceItems"></param>
        internal void RecoverItem(PackageGroupItemViewModel sourceItem, params ReplacePackageGroupItemViewModel[] replaceItems)
        {
            if (sourceItem == null)
            {
                throw new ArgumentNullException("sourceItem", "Source item cannot be null.");
            }

            // An empty or null replacement list is a no-op, and inventory is not refreshed.
            if (replaceItems == null || replaceItems.Any() == false)
            {
                return;
            }

            // Returns the replaced quantity to the source: a source at 1 with replacements of 2
            // and 1 goes back to 4.
            var replaceQuantitySum = replaceItems.Sum(o => o.Quantity);
            var recoveredQuantity = sourceItem.Quantity + replaceQuantitySum;

            sourceItem.SetQuantity(recoveredQuantity, raiseChanged: true);
            // Starts at the last index and drops to the smallest index of any removed replacement
            // found in the list. Replacements not in the list give -1 and are ignored. With [A,
            // R1, R2, B], removing R1 and R2 gives index 1.
            int sourceItemIndex = _replaceProducts.Count - 1;

            foreach (var item in replaceItems)
            {
                var index = _replaceProducts.IndexOf(item);
                if (sourceItemIndex > index && index >= 0)
                {
                    sourceItemIndex = index;
                }
                _replaceProducts.Remove(item);
                item.DisposeItem();
            }

            // The source may have been removed by SetReplacementItem when its Required quantity
            // reached zero; it is put back where its first replacement stood.
            if (_replaceProducts.Contains(sourceItem) == false)
            {
                _replaceProducts.Insert(sourceItemIndex, sourceItem);
            }

            // The replaced flag is cleared only when no remaining replacement row in the working
            // list still points at this source.
            if (_replaceProducts.OfType<ReplacePackageGroupItemViewModel>().Any(o => o.sourceItem == sourceItem) == false)
            {
                sourceItem.IsReplaceItem = false;
            }

            // 恢复后刷新可用库存
            packageEditorViewModel?.RefreshItemInventory(_replaceProducts);
        }

        /// <summary>
        /// Used while restoring a saved selection, so it writes into Products rather than the
        /// working list. A group whose ReplaceProductUid has no loaded Product is skipped without
        /// notice.
        /// </summary>
        private void ProcessReplacementGroups(
            IEnumerable<IGrouping<long, PackageProductEditorResultItem>> replacementItems,
            IEnumerable<Product> replacementProducts,
            PackageGroupItemViewModel product,
            decimal packageQuantity)
        {
            foreach (var replacementGroup in replacementItems)
            {
                var product2 = replacementProducts.FirstOrDefault(p => p.uId == replacementGroup.Key);

                if (product2 != null)
                {
                    var replaceItem = new ReplacePackageGroupItemViewModel(product, product2);
                    replaceItem.SetSelectedItems(replacementGroup, packageQuantity);
                    SetReplacementItem(this.Products, product, replaceItem);
                }
            }
        }

        /// <summary>
        /// Dialog-time overload that targets the working list.
        /// </summary>
        internal void SetReplacementItem(PackageGroupItemViewModel sourceItem, ReplacePackageGroupItemViewModel replaceItem)
        {
            SetReplacementItem(_replaceProducts, sourceItem, replaceItem);
        }

        internal void SetReplacementItem(ObservableCollection<PackageGroupItemViewModel> itemList,PackageGroupItemViewModel originalItem, ReplacePackageGroupItemViewModel replacementItem)
        {
            // Each guard below logs at debug level and leaves the list unchanged.
            if (replacementItem == null || replacementItem.Quantity <= 0)
            {
                LoggerFactory.GetLogger().Debug("【购物车套餐编辑器】替换项目为null或者数量为0");
                return;
            }

            if (originalItem == null)
            {
                LoggerFactory.GetLogger().Debug("【购物车套餐编辑器】源项目为null");
                return;
            }

            var originalItemIndex = itemList.IndexOf(originalItem);
            if (originalItemIndex < 0)
            {
                LoggerFactory.GetLogger().Debug("【购物车套餐编辑器】源项目不存在");
                return;
            }

            // A Required source left with zero quantity is dropped, and the replacement takes its
            // index. Otherwise the replacement goes right after the source. Example: a source at
            // index 2 with quantity 0 is removed and the replacement is inserted at 2; with
            // quantity above 0, it goes at 3.
            if (originalItem.Quantity == 0 && originalItem.SelectionMode == PackageProductSelectionMode.Required)
            {
                itemList.Remove(originalItem);
            }
            else
            {
                originalItemIndex += 1;
            }

            // A second replacement by the same product for the same source is merged into the
            // existing row: a row of 1 plus a new 2 becomes 3, and the passed object is not
            // inserted.
            var similarItem = itemList
                .OfType<ReplacePackageGroupItemViewModel>()
                .FirstOrDefault(o => o.sourceItem == replacementItem.sourceItem && o.ProductUid == replacementItem.ProductUid);

            if (similarItem != null)
            {
                similarItem.SetQuantity(similarItem.Quantity + replacementItem.Quantity, raiseChanged: true);
            }
            else
            {
                itemList.Insert(originalItemIndex, replacementItem);
            }

            packageEditorViewModel?.RefreshItemInventory(itemList);
        }

        /// <summary>
        /// Products keeps its collection instance, so bindings stay attached, but it now holds the
        /// working-list objects, clones included.
        /// </summary>
        public void OnConfirm()
        {
            _products.Clear();
            foreach (var item in _replaceProducts)
            {
                _products.Add(item);
            }
        }

        /// <summary>
        /// Builds the group without a package editor, so inventory refreshes are skipped.
        /// </summary>
        public PackageGroupProductSelectorViewModel(PromotionOptionPackage optionPackage, IEnumerable<PromotionComboProduct> products, IEnumerable<PackageProductEditorResultItem> groupItems, decimal packageQuantity)
            : this((PackageEditorViewModel)null, optionPackage, products, groupItems, packageQuantity)
        {
        }

        public PackageGroupProductSelectorViewModel(
            PackageEditorViewModel packageEditorViewModel,
            PromotionOptionPackage optionPackage,
            IEnumerable<PromotionComboProduct> products,
            IEnumerable<PackageProductEditorResultItem> groupItems,
            decimal packageQuantity)
        {
            this.packageEditorViewModel = packageEditorViewModel;
            this.InitializeBasicProperties(optionPackage, products, packageQuantity);
            // The mode is derived from OptionQuantity, which the previous call has just set.
            this.SetProductViewModels(products, GetSelectionMode(this.OptionQuantity));
            // Runs last because it needs the item view models created by SetProductViewModels.
            this.ResetSelectedItems(groupItems, packageQuantity);
        }

        /// <summary>
        /// 套餐分组名
        /// </summary>
        public string PackageGroupName
        {
            get { return _packageGroupName; }
            set
            {
                _packageGroupName = value;
            }
        }

        /// <summary>
        /// 选项数量
        /// </summary>
        public decimal OptionQuantity
        {
            get { return _optionQuantity; }
            set
            {
                _optionQuantity = value;
                RaiseNotifyPropertyChanged("OptionQuantity");
            }
        }

        /// <summary>
        /// 已选择数量
        /// </summary>
        public decimal? SelectQuantity
        {
            get { return _selectQuantity; }
            set
            {
                _selectQuantity = value;
                RaiseNotifyPropertyChanged("SelectQuantity");
            }
        }

        /// <summary>
        /// 套餐商品选择模式
        /// </summary>
        public PackageProductSelectionMode SelectionMode
        {
            get { return _selectionMode; }
            set
            {
                _selectionMode = value;
                RaiseNotifyPropertyChanged("SelectionMode");
            }
        }

        /// <summary>
        /// 商品个数
        /// </summary>
        public decimal ProductCount { get; set; }

        /// <summary>
        /// 商品选择提示
        /// </summary>
        public string SelectionPromptText { get; private set; }

        /// <summary>
        /// 套餐商品集
        /// </summary>
        public ObservableCollection<PackageGroupItemViewModel> Products
        {
            get { return _products; }
        }

        /// <summary>
        /// 只按选项数量选择
        /// </summary>
        public bool IsSelectByOption
        {
            // Selection counts items selected, not quantities, only when an option package is
            // present and its flag is set.
            get { return this.promotionOptionPackage != null && this.promotionOptionPackage.IsSelectByOption; }
        }

        private void InitializeBasicProperties(PromotionOptionPackage optionPackage, IEnumerable<PromotionComboProduct> products,decimal packageQuantity)
        {
            this.promotionOptionPackage = optionPackage;
            // Throws InvalidOperationException here when optionPackage is null, before the ?. on
            // the next line is ever reached.
            this.OptionQuantity = this.GetOptionQuantityInitValue();
            // Falls back to a localized default name when the package name is null or empty.
            this.PackageGroupName = !string.IsNullOrEmpty(optionPackage?.PackageName) ? optionPackage.PackageName : ("Key_套餐分组".Localize("Full", "套餐分组"));
            // Stored before GetSelectionMode uses it in the prompt text.
            this.ProductCount = products.Count();
        }

        /// <summary>
        /// Every item view model gets the same selection mode as the group, and each one is given
        /// this view model as its parent.
        /// </summary>
        private void SetProductViewModels(IEnumerable<PromotionComboProduct> products, PackageProductSelectionMode selectionMode)
        {
            this._products.Clear();
            this.SelectionMode = selectionMode;
            foreach (var item in products)
            {
                var productVm = new PackageGroupItemViewModel(this, item, selectionMode);
                this._products.Add(productVm);
            }
        }

        internal decimal GetOptionQuantityInitValue()
        {
            if (this.promotionOptionPackage == null)
                throw new InvalidOperationException("套餐分组未初始化".Localize());

            // A missing option quantity becomes 0, which GetSelectionMode turns into Required
            // mode.
            return this.promotionOptionPackage.OptionQuantity ?? 0;
        }

        internal void ResetSelectedItems(IEnumerable<PackageProductEditorResultItem> groupItems, decimal packageQuantity)
        {
            // Null means there is no saved selection, so a default selection is applied instead.
            if (groupItems == null)
            {
                this.InitializeFirstItem(packageQuantity);
                return;
            }

            // All replacement products are loaded in one repository call before the loop.
            var replacementProducts = this.FetchReplacementProducts(groupItems);
            // Iterates over a snapshot, because the processing below both inserts into and removes
            // from Products.
            var productItems = Products.ToList();

            foreach (var product in productItems)
            {
                var relatedItems = this.GetRelatedItems(groupItems, product);
                var totalQuantity = relatedItems.Sum(item => item.Quantity);
                var groupedItems = relatedItems
                    .GroupBy(item => item.ReplaceProductUid)
                    .ToList();

                // Rows keyed 0 are the product's own quantity; rows with any other key are
                // quantities moved to that replacement product.
                IEnumerable<PackageProductEditorResultItem> sourceItems = groupedItems.FirstOrDefault(group => group.Key == 0);

                // When the product has rows but none keyed 0, an empty sequence (not null) is
                // used, so ProcessSourceItems still runs SetSelectedItems and may then remove a
                // Required item whose quantity is zero. A product with no rows keeps null and is
                // left as created.
                if (groupedItems.Count() > 0 && sourceItems == null)
                {
                    sourceItems = Enumerable.Empty<PackageProductEditorResultItem>();
                }

                var replacementItems = groupedItems.Where(group => group.Key != 0).ToList();

                // Replacement rows are inserted into Products before the source's own rows are
                // applied.
                this.ProcessReplacementGroups(replacementItems, replacementProducts, product, packageQuantity);
                this.ProcessSourceItems(sourceItems, product, packageQuantity);
            }
        }

        // 辅助方法
        private void InitializeFirstItem(decimal packageQuantity)
        {
            // Default selection: only the first product is filled, and only when the group has a
            // positive option quantity, so Required groups (option 0) stay unchanged.
            var first = this.Products.FirstOrDefault();
            if (first != null && this.OptionQuantity > 0)
            {
                // In select-by-option mode the item's own option quantity is used; otherwise the
                // group's is used.
                first.Quantity = this.IsSelectByOption ? first.OptionQuantity : this.OptionQuantity;
            }

            // Refreshed even when no item was changed, so SelectQuantity matches the current
            // items.
            this.RefreshSelectQuantity();
        }

        private IEnumerable<Product> FetchReplacementProducts(IEnumerable<PackageProductEditorResultItem> groupItems)
        {
            // Collects each distinct, nonzero replacement uid once.
            var productUids = groupItems
                .Where(item => item.ReplaceProductUid != 0)
                .Select(item => item.ReplaceProductUid)
                .Distinct()
                .ToList();

            // Skips the repository when nothing was replaced.
            if (productUids.Any() == false)
            {
                return Enumerable.Empty<Product>();
            }

            return InstanceFactory.Current.GetInstance<IProductRepository>().GetPoductListByUids(productUids);
        }

        private List<PackageProductEditorResultItem> GetRelatedItems(IEnumerable<PackageProductEditorResultItem> groupItems, PackageGroupItemViewModel product)
        {
            return groupItems.Where(item => item.ProductUid == product.ProductUid).ToList();
        }

        private void ProcessSourceItems(IEnumerable<PackageProductEditorResultItem> items, PackageGroupItemViewModel product, decimal packageQuantity)
        {
            // Null means the product had no saved rows at all.
            if (items != null)
            {
                product.SetSelectedItems(items, packageQuantity);
                if (product.SelectionMode == PackageProductSelectionMode.Required && product.Quantity == 0)
                {
                    this.Products.Remove(product);
                }
            }
        }

        /// <summary>
        /// 获取选择模式
        /// </summary>
        /// <param name="optionQuantity"></param>
        /// <returns></returns>
        internal PackageProductSelectionMode GetSelectionMode(decimal optionQuantity)
        {
            // Negative values throw. 0 gives Required with the fixed-items prompt. Any value up to
            // 1 gives Single, and anything above 1 gives Multiple, so 1.5 is Multiple. The method
            // also sets SelectionPromptText, using ProductCount and optionQuantity as the format
            // arguments.
            if (optionQuantity < 0)
                throw new ArgumentOutOfRangeException("optionQuantity", string.Format("套餐分组[{1}],选项为负数[{0}]！".Localize(), optionQuantity, this.PackageGroupName));
            else if (optionQuantity == 0)
            {
                this.SelectionPromptText = ("Key_套餐固定商品".Localize("Full", "套餐固定商品"));
                return PackageProductSelectionMode.Required;
            }
            else
            {
                this.SelectionPromptText = string.Format("Key_F0选F1".Localize("Full", "{0}选{1}"), this.ProductCount, optionQuantity);
                if (optionQuantity > 1)
                    return PackageProductSelectionMode.Multiple;
                else
                    return PackageProductSelectionMode.Single;
            }
        }

        /// <summary>
        /// 已选数量变更
        /// </summary>
        /// <param name="itemViewModel"></param>
        internal void OnQuantityChanged(PackageGroupItemViewModel itemViewModel)
        {
            // Edits in the committed list are checked against Products.
            this.OnQuantityChanged(Products, itemViewModel);
        }

        /// <summary>
        /// 已选数量变更
        /// </summary>
        /// <param name="changedItems"></param>
        internal void OnReplaceQuantityChanged(params PackageGroupItemViewModel[] changedItems)
        {
            // Edits in the dialog are checked against the working list, and several items can be
            // passed at once.
            this.OnQuantityChanged(ReplaceProducts, changedItems);
        }

        private void OnQuantityChanged(IEnumerable<PackageGroupItemViewModel> products, params PackageGroupItemViewModel[] changedItems)
        {
            if (changedItems == null || changedItems.Length == 0)
            {
                LoggerFactory.GetLogger().Debug("【购物车套餐编辑器】参数changedItems为空,不处理");
                return;
            }

            if (products == null)
            {
                LoggerFactory.GetLogger().Debug("【购物车套餐编辑器】Products未初始化");
                return;
            }

            // Required mode: items whose required quantity can be edited are grouped with their
            // replacements under the source item. Any excess over the source's OptionQuantity is
            // taken from the group's other nonzero items, starting from the end of the list.
            // Example: the source OptionQuantity is 2, the source has 1, and replacement R is
            // changed to 2; the sum is 3 and the excess is 1, so the source drops to 0.
            if (this.SelectionMode == PackageProductSelectionMode.Required)
            {
                var reqItems = from o in products
                               where o.IsCanModifyRequiredItemQuantity
                               group o by (o is ReplacePackageGroupItemViewModel ? ((ReplacePackageGroupItemViewModel)o).sourceItem : o) into o1
                               select o1;

                // Materialised so that quantity changes cannot affect the grouping during the
                // loop.
                foreach (var reqItem in reqItems.ToList())
                {
                    var requiredQty = reqItem.Sum(o => o.Quantity) - reqItem.Key.OptionQuantity;
                    if (requiredQty > 0)
                    {
                        var itemsDesc = reqItem.Where(o => o.Quantity > 0 && changedItems.Contains(o) == false).Reverse().ToList();
                        if (itemsDesc.Any())
                        {
                            AdjustQuantities(itemsDesc, requiredQty);
                        }
                    }
                }

                packageEditorViewModel?.RefreshItemInventory(products);
            }
            else
            {
                // Single and Multiple modes need a positive option quantity; otherwise nothing is
                // adjusted.
                if (OptionQuantity <= 0)
                {
                    LoggerFactory.GetLogger().Debug("【购物车套餐编辑器】套餐选项数量无效，无法处理");
                    return;
                }

                if (IsSelectByOption)
                {
                    AdjustOptionSelectionByOptionCount(products, changedItems);
                    packageEditorViewModel?.RefreshItemInventory(products);
                    return;
                }

                // Other nonzero items, oldest LastUpdateTime first, so the least recently touched
                // quantities are reduced first.
                var sortedItems = products.Where(o => o.Quantity > 0 && changedItems.Contains(o) == false)
                                             .OrderBy(o => o.LastUpdateTime).ToList();



                var totalQuantity = sortedItems.Sum(o => o.Quantity);

                var changedItemsSum = changedItems.Sum(o => o.Quantity);

                // Example: OptionQuantity 3, older A=2, newer B=1, and C just changed to 2. The
                // excess is 3+2-3=2, so A drops to 0 and B and C keep 1 and 2.
                var totalQuantityDifferences = totalQuantity + changedItemsSum - OptionQuantity;

                if (totalQuantityDifferences > 0)
                {
                    AdjustQuantities(sortedItems, totalQuantityDifferences);
                }

                RefreshSelectQuantity(products);
                packageEditorViewModel?.RefreshItemInventory(products);
            }
        }

        /// <summary>
        /// Limits how many items are selected rather than the sum of their quantities. The oldest
        /// other selected items have their quantity set to 0 until the count fits.
        /// </summary>
        private void AdjustOptionSelectionByOptionCount(IEnumerable<PackageGroupItemViewModel> products, params PackageGroupItemViewModel[] changedItems)
        {

            var sortedItems = products.Where(o => o.IsSelected && changedItems.Contains(o) == false).OrderBy(o => o.LastUpdateTime).ToList();
            // Example: OptionQuantity 2, with A (older) and B selected, and C just selected;
            // 2+1-2=1, so only A is zeroed. Distinct prevents counting a changed item twice.
            var quantityDiffs = sortedItems.Count + changedItems.Distinct().Count(o => o.IsSelected) - OptionQuantity;

            if (quantityDiffs > 0)
            {
                foreach (var item in sortedItems.Where(o=> changedItems.Contains(o) == false))
                {
                    if (quantityDiffs <= 0)
                        break;

                    item.SetQuantity(0, false);
                    quantityDiffs--;
                }
            }

            RefreshSelectQuantity(products);
        }

        internal void RefreshSelectQuantity()
        {
            RefreshSelectQuantity(Products);
        }

        /// <summary>
        /// SelectQuantity is the number of selected items in select-by-option mode and the sum of
        /// quantities otherwise. A null list gives 0.
        /// </summary>
        private void RefreshSelectQuantity(IEnumerable<PackageGroupItemViewModel> products)
        {
            if (products == null)
            {
                SelectQuantity = 0;
            }
            else
            {
                SelectQuantity = IsSelectByOption
                    ? products.Count(o => o.IsSelected)
                    : products.Sum(o => o.Quantity);
            }
        }

        /// <summary>
        /// Takes quantityDifference from the items in the given order. Example: items [2, 1] with a
        /// difference of 3; the first drops to 0, leaving 1, and the second drops from 1 to 0. If
        /// the items hold less than the difference, the remainder is not applied.
        /// </summary>
        private void AdjustQuantities(List<PackageGroupItemViewModel> items, decimal quantityDifference)
        {
            foreach (var item in items)
            {
                var currentQty = item.Quantity;
                if (currentQty >= quantityDifference)
                {
                    item.SetQuantity(currentQty - quantityDifference, false);
                    break;
                }
                quantityDifference -= currentQty;
                item.SetQuantity(0.0m, false);
            }
        }

        /// <summary>
        /// 设置套餐选项数量
        /// </summary>
        /// <param name="type"></param>
        /// <param name="quantity"></param>
        internal void SetOptionQuantity(int type, decimal quantity)
        {
            if (this.SelectionMode == PackageProductSelectionMode.Required)
            {
                this.UpdateRequiredSelection(type, quantity);
            }
            else
            {
                this.UpdateOptionalSelection(type, quantity);
            }
        }

        // Handles the core logic for required selection
        private void UpdateRequiredSelection(int type, decimal quantity)
        {
            // Groups replacement rows under their source item, so each group's total is compared
            // with that source's option quantity.
            var itemGroup = this.Products.GroupBy(o => o is ReplacePackageGroupItemViewModel ? ((ReplacePackageGroupItemViewModel)o).sourceItem : o).ToList();

            // Handle each product group
            foreach (var group in itemGroup)
            {

                var optionQuantity = group.Key.GetOptionQuantityInitValue();
                // Example: an initial value of 2 gives 2*quantity for type 0 and 2 for other
                // types.
                var quantityToSet = type == 0 ? optionQuantity * quantity : optionQuantity;
                var totalSelectedQuantity = group.Sum(o => o.Quantity);
                var netdronesQuantity = group.Key.OptionQuantity;

                if (quantityToSet != totalSelectedQuantity)
                {
                    // Determine change in quantity
                    var changedQuantity = quantityToSet - totalSelectedQuantity;

                    // Special case for type 1 when group quantity is being changed
                    if (type == 1 && group.Key.IsCanModifyRequiredItemQuantity && netdronesQuantity != totalSelectedQuantity)
                    {
                        group.Key.OptionQuantity = quantityToSet;
                    }
                    else
                    {
                        // Update quantities in reverse order from the last item
                        UpdateGroupItems(group, quantityToSet, changedQuantity);
                    }
                }
            }
        }
        /// <summary>
        /// Walks the group from its last item back toward its first, applying the change to the
        /// first item that can absorb it. Example: [S=2, R=1] changing by -2 gives R=-1, so R is
        /// removed and -1 carries over; S becomes 1 and the walk stops. The source item itself
        /// always takes the remaining change and ends the walk.
        /// </summary>
        private void UpdateGroupItems(IGrouping<PackageGroupItemViewModel, PackageGroupItemViewModel> group, decimal optionQuantity, decimal changedQuantity)
        {
            for (int i = group.Count() - 1; i >= 0; i--)
            {
                var item = group.ElementAt(i);
                var newQuantity = item.Quantity + changedQuantity;

                if (newQuantity > 0 || item == group.Key)
                {
                    if (item == group.Key)
                    {
                        item.IsReplaceItem = false;
                    }
                    item.OptionQuantity = optionQuantity;
                    item.SetQuantity(newQuantity, true);
                    break;
                }
                else if (newQuantity == 0)
                {
                    if (item is ReplacePackageGroupItemViewModel)
                    {
                        Products.Remove(item);
                    }

                    if (i == 1)
                    {
                        group.Key.IsReplaceItem = false;
                    }
                    break;
                }
                else
                {
                    if (item is ReplacePackageGroupItemViewModel)
                    {
                        Products.Remove(item);
                    }

                    // Only the part of the decrease this item could not absorb is carried on to
                    // the next earlier item.
                    changedQuantity = newQuantity;
                }
            }

            // Also set after the loop, so the source gets the new value even when the walk stopped
            // at a replacement row.
            group.Key.OptionQuantity = optionQuantity;
        }

        /// <summary>
        /// Scales the group option quantity, then each item's option quantity. In select-by-option
        /// mode, items keep their initial value because only the count of selected items is limited
        /// there.
        /// </summary>
        private void UpdateOptionalSelection(int type, decimal quantity)
        {
            var initialQuantity = this.GetOptionQuantityInitValue();
            this.OptionQuantity = type == 0 ? initialQuantity * quantity : initialQuantity;

            foreach (var item in this.Products)
            {
                // A replacement row updates its source item's option quantity, so a source with
                // several replacements is set more than once to the same value.
                var product = item is ReplacePackageGroupItemViewModel replaceItem
                    ? replaceItem.sourceItem
                    : item;

                var itemOptionQuantity = product.GetOptionQuantityInitValue();

                product.OptionQuantity = this.IsSelectByOption
                    ? itemOptionQuantity
                    : (type == 0 ? itemOptionQuantity * quantity : itemOptionQuantity);
            }

            this.RefreshSelectQuantity();
        }

        /// <summary>
        /// 获得已选择的菜品视图实体
        /// </summary>
        /// <returns></returns>
        public IEnumerable<PackageGroupItemViewModel> GetPackageGroupItemViewModels()
        {
            // Returns a snapshot list of the selected items, so later changes to Products do not
            // alter it.
            return this.Products.Where(o => o.IsSelected).ToList();
        }
    }
}
