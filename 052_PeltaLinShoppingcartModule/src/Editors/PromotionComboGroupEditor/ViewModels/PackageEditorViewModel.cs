/*
 * Drives a dialog for choosing the sub-products, quantities and attributes of one promotion combo
 * and for turning those choices into result items. The constructor reads the combo's products,
 * groups them by option package and builds one group selector per package. It then applies the
 * combo quantity and select mode to every group. Later changes to Quantity or SelectType push new
 * option quantities to the groups, rebuild the per-product attribute editors and refresh the stock
 * hints. EnableConfirm runs the validators in a fixed order and builds the results through
 * GetProductResults. Groups, ProductEditors, quantity, selectType and _groupItems (the results of
 * an earlier edit, or none for a new combo) are the state these steps share.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.ShoppingcartModule.ProductAttributeEditor.ViewModels;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Extensions;
using System.Text;
using PeltaLin.ShoppingcartModule.Editors.PromotionComboGroupEditor.Models;
using PeltaLin.ShoppingcartModule.PromotionComboGroupEditor.Models;

#pragma warning disable 1591
namespace PeltaLin.ShoppingcartModule.Editors.PromotionComboGroupEditor.ViewModels
{
    #region 套餐编辑器
    /// <summary>
    /// 套餐编辑器
    /// </summary>
    public class PackageEditorViewModel : Bindable
    {
        #region private fields

        /// <summary>
        /// Key of the combo being edited; LoadData passes it to the combo repository to fetch that
        /// combo's products.
        /// </summary>
        private long comboGroupUid;
        private readonly PeltaLin.Domain.Repositories.IPromotionComboRepository _promotionComboRepository;
        private readonly PeltaLin.Domain.Repositories.IPassProductRepository _passProductRepository;
        /// <summary>
        /// When not null, the constructor uses it to replace the quantity bounds, the caption and
        /// Code.
        /// </summary>
        private ThirdCouponInfo thirdCouponInfo;
        private readonly Domain.Repositories.IProductAttributeRepository _productAttributeRepository;

        /// <summary>
        /// Maps each select mode to its localized label: 0 lets the combo copies use different
        /// sub-products, and 1 gives every copy the same sub-products.
        /// </summary>
        private Dictionary<int, string> dicSelectTypes;
        /// <summary>
        /// Current select mode (0 or 1). ProcessItem, RefreshItemInventory,
        /// BuildDecimalRequiredProductResults and ValidateGroupQuantities each branch on it.
        /// </summary>
        private int selectType;
        private string caption;
        /// <summary>
        /// Default lower and upper quantity bounds, exposed for binding. This class does not clamp
        /// Quantity to them.
        /// </summary>
        private double minQuantity = 1;
        private double maxQuantity = 999;
        /// <summary>
        /// Number of combo copies. Per-item quantities are multiplied by it in stock checks, editor
        /// building and validation.
        /// </summary>
        private decimal quantity;
        private IEnumerable<PackageGroupProductSelectorViewModel> groups;
        /// <summary>
        /// The attribute editor that is currently selected; OnProductEditorSelected assigns it.
        /// </summary>
        private PackageProductEditorViewModel currentProductEdior;
        private IEnumerable<PackageProductEditorViewModel> productEditors;




        /// <summary>
        /// When true, RefreshItemInventory clears every low-stock hint instead of checking stock.
        /// </summary>
        private readonly bool _ignoreProductStockShortage = false;
        #endregion

        #region ctor

        /// <summary>
        /// groupItems holds the results of an earlier edit of this combo; null or empty means a new
        /// combo. The order of steps matters. Quantity and SelectType are assigned while Groups is
        /// still null, so their setters rebuild only an empty editor list. LoadData then builds the
        /// groups and applies the option quantities.
        /// </summary>
        public PackageEditorViewModel(IShoppingcart shoppingcart, PromotionComboGroup comboGroup, decimal quantity, IEnumerable<PackageProductEditorResultItem> groupItems, ThirdCouponInfo thirdCouponInfo, bool ignoreProductStockShortage = false)
        {
            _shoppingcart = shoppingcart;
            _groupItems = groupItems;
            _ignoreProductStockShortage = ignoreProductStockShortage;
            // All three repositories come from the instance factory before any property setter
            // runs, because the setters reach LoadData helpers and attribute lookups.
            _promotionComboRepository = InstanceFactory.Current.GetInstance<IPromotionComboRepository>(null, false, null);
            _passProductRepository = InstanceFactory.Current.GetInstance<IPassProductRepository>(null, false, null);
            _productAttributeRepository = InstanceFactory.Current.GetInstance<IProductAttributeRepository>(null, false, null);
            this.comboGroupUid = comboGroup.uid;
            this.Caption = comboGroup.comboName;
            this.dicSelectTypes =
                new Dictionary<int, string>() { { 0, "存在不同子商品选择".Localize() }, { 1, "所有套餐相同子商品".Localize() } };
            this.thirdCouponInfo = thirdCouponInfo;
            // A coupon replaces the default bounds 1 and 999 with its own consume limits, and
            // replaces the combo name with its caption.
            if (this.thirdCouponInfo != null)
            {
                this.MaxQuantity = this.thirdCouponInfo.MaxConsume;
                this.MinQuantity = this.thirdCouponInfo.MinConsume;
                this.Caption = thirdCouponInfo.Caption;
                this.Code = thirdCouponInfo.Code;
            }

            // The setter returns early when the value equals the field, which starts at 0. A
            // quantity of 0 therefore triggers no reload here. Any other value triggers a reload
            // over the still-empty Groups.
            this.Quantity = quantity;
            // The setter has no equality guard, so this always runs. It also sets ProductEditors
            // to a list, which OnProductEditorSelected later reads during LoadData.
            this.SelectType = 1;

            // This must run after Quantity and SelectType: LoadData passes the current mode and
            // quantity to the new groups.
            LoadData(groupItems, quantity);
        }

        #endregion

        #region properties

        public Dictionary<int, string> DicSelectTypes
        {
            get { return dicSelectTypes; }
            set
            {
                dicSelectTypes = value;
                RaiseNotifyPropertyChanged("DicSelectTypes");
            }
        }

        /// <summary>
        /// Assigning any value, even the current one, reapplies option quantities, rebuilds the
        /// editors and refreshes stock.
        /// </summary>
        public int SelectType
        {
            get { return selectType; }
            set
            {
                selectType = value;
                Logger.Debug(String.Format("套餐编辑模式:{0}".Localize(), selectType), GetType().Name);
                // Pushes the mode and the current combo quantity to each group before the change
                // notification, so bound views see editors that are already rebuilt.
                SetGroupOptionQuantity(selectType, quantity);

                RaiseNotifyPropertyChanged("SelectType");
            }
        }

        public string Caption
        {
            get { return caption; }
            set
            {
                caption = value;
                RaiseNotifyPropertyChanged("Caption");
            }
        }

        /// <summary>
        /// Rebuilds with isChangeQuantity set to true. ProcessItem can then discard editors whose
        /// summed counts exceed the new per-item quantity, for example after going from 3 copies
        /// down to 2.
        /// </summary>
        public decimal Quantity
        {
            get { return quantity; }
            set
            {
                if (quantity == value) return;
                quantity = value;
                RaiseNotifyPropertyChanged("Quantity");

                // Updates each group's option quantity first, because the editor rebuild reads the
                // item quantities the groups derive from it.
                SetGroupOptionQuantity(selectType, quantity);

                ReloadProductEditors(true);
            }
        }


        public double MinQuantity
        {
            get { return minQuantity; }
            set
            {
                minQuantity = value;
                RaiseNotifyPropertyChanged("MinQuantity");
            }
        }

        public double MaxQuantity
        {
            get { return maxQuantity; }
            set
            {
                maxQuantity = value;
                RaiseNotifyPropertyChanged("MaxQuantity");
            }
        }

    

        /// <summary>
        /// When greater than 0, EnableConfirm validates the customer's pass product against the
        /// current quantity. A null value makes the lifted comparison false, so no check runs.
        /// </summary>
        public long? CustomerPassProductUid
        {
            get;
            set;
        }

        public IEnumerable<PackageGroupProductSelectorViewModel> Groups
        {
            get { return groups; }
            set
            {
                groups = value;
                RaiseNotifyPropertyChanged("Groups");
            }
        }

        /// <summary>
        /// 商品口味设置
        /// </summary>
        public PackageProductEditorViewModel CurrentProductEdior
        {
            get { return currentProductEdior; }
            set
            {
                currentProductEdior = value;
                RaiseNotifyPropertyChanged("CurrentProductEdior");
            }
        }

        /// <summary>
        /// 商品口味设置
        /// </summary>
        public IEnumerable<PackageProductEditorViewModel> ProductEditors
        {
            get { return productEditors; }
            set
            {
                productEditors = value;
                RaiseNotifyPropertyChanged("ProductEditors");
            }
        }

        /// <summary>
        /// 是否点了确定
        /// </summary>
        public Boolean IsConfirm
        {
            get;
            set;
        }

        /// <summary>
        /// 优惠券code
        /// </summary>
        public string Code
        {
            get;
            set;
        }
        #endregion

        #region *** methods ***
        /// <summary>
        /// 当商品产量编辑器的IsSelected发生改变时,需要通知PackageEditorViewModel维护选择组合中
        /// </summary>
        /// <param name="editor"></param>
        internal void OnProductEditorSelected(PackageProductEditorViewModel editor)
        {
            //目前设计只能存在一个商品口味设置，
            //若同时存在两个口味表设置则说明IsSelected 中处理逻辑有问题
            var other = ProductEditors.Where(o => o.IsSelected && o != editor).ToList();
            // An editor that becomes selected deselects every other selected editor and becomes
            // current. The others are copied with ToList first, so deselecting them does not
            // disturb the enumeration.
            if (editor.IsSelected)
            {
                foreach (var item in other)
                {
                    item.IsSelected = false;
                }
                CurrentProductEdior = editor;
            }
            else
            {
                //当前只包含一个Editors时,不可取消选择
                if (!other.Any())
                {
                    // Deselecting the only selected editor is undone, so at least one editor stays
                    // selected once any has been.
                    editor.IsSelected = true;
                }
            }
        }

        /// <summary>
        /// Builds one group selector per option package. The groups are matched to earlier results
        /// and logged, and option quantities are applied once Groups is set.
        /// </summary>
        private void LoadData(IEnumerable<PackageProductEditorResultItem> groupItems, decimal quantity)
        {
            IEnumerable<PromotionComboProduct> allPromotionComboProducts = _promotionComboRepository.GetComboProducts(comboGroupUid);
            // Products are sorted by package order and then by combo sort value before grouping.
            // GroupBy keeps first-occurrence order, so groups appear in package order, and
            // products with no package (a null key) come first.
            var promotionComboProductGroups = allPromotionComboProducts.OrderBy(o => o.PromotionOptionPackage?.PackageOrder).ThenBy(o => o.PromotionCombo?.SortValue).GroupBy(o => o.PromotionOptionPackage);

            // Called on the full product list before any group view model is built from these
            // products.
            InstanceFactory.Current.GetInstance<IProductRepository>(null, false, null).SetEstimateStock(allPromotionComboProducts.Select(o => o.Product).ToList());
            var disablePassproductList = _passProductRepository.GetDisablePassProductListByProductUId(allPromotionComboProducts.Select(t => t.Product.uId).ToList()).Select(o => o.Productuid);


            var groupViewModels = new List<PackageGroupProductSelectorViewModel>();
            var detailComboInfo = new StringBuilder();
            detailComboInfo.AppendLine("套餐详细信息:");
            foreach (var group in promotionComboProductGroups)
            {
                // Passes each group only the earlier results whose product belongs to that group.
                // For a new combo this is null, and the group starts from its defaults.
                var oldItems = groupItems != null ? groupItems.Where(o => group.Any(p => p.Product?.uId == o.ProductUid)).ToList() : null;
                var groupVM = new PackageGroupProductSelectorViewModel(this, group.Key, group, oldItems, quantity);
                //测试和商家提出将日志音定为Debug级别，如果Release为Info级别会导致打印所有Sql Info级别的日志
                string detailItemInfo = String.Format("[{0}] [{1}]", groupVM.PackageGroupName, groupVM.SelectionPromptText);
                string detailProductInfo = string.Join("、", groupVM.Products.Select(o => string.Format("[{0}({1}),数量:{2}]".Localize(), o.ProductName, o.ProductUid, o.Quantity)));
                detailComboInfo.AppendLine(detailItemInfo);
                detailComboInfo.AppendLine(detailProductInfo);


                groupViewModels.Add(groupVM);
            }
            // Logged at Debug level so that a Release build does not also print every SQL Info
            // entry.
            Logger.Debug(detailComboInfo.ToString(), GetType().Name);
            Groups = groupViewModels;
            // Groups was null during the constructor's setters, so this is the first point where
            // option quantities reach the groups.
            SetGroupOptionQuantity(selectType, quantity);
        }

        /// <summary>
        /// Runs in three steps: groups take the mode and quantity, the editors rebuild from the new
        /// item quantities, and stock hints refresh over both regular and replacement products.
        /// When Groups is null, ForEach is skipped and RefreshItemInventory receives null and
        /// returns.
        /// </summary>
        private void SetGroupOptionQuantity(int type, decimal quantity)
        {
            Groups?.ForEach(o => o.SetOptionQuantity(type, quantity));
            ReloadProductEditors(true);
            RefreshItemInventory(Groups?.SelectMany(o => o.Products.Concat(o.ReplaceProducts)));
        }

        public IEnumerable<PackageGroupItemViewModel> GetPackageGroupItemViewModels()
        {
            // Returns an empty array rather than null before groups exist. ToList fixes a snapshot
            // of the current group items.
            return Groups == null ? new PackageGroupItemViewModel[0] : Groups.SelectMany(o => o.GetPackageGroupItemViewModels()).ToList();

        }

        /// <summary>
        /// Asks the attribute repository whether any product among the current group items requires
        /// attributes. Returns false when there are no items.
        /// </summary>
        public bool IsRequestProductAttribute()
        {
            var items = GetPackageGroupItemViewModels();
            if (items == null || items.Count() == 0) return false;
            var productUIds = items.Select(o => o.ProductUid).ToList();
            return _productAttributeRepository.IsAttributeRequired(productUIds);
        }

        /// <summary>
        /// True only for Required items whose initial option quantity has a fraction. For example,
        /// 0.5 truncates to 0 and differs from it, so the result is true; 2 gives false.
        /// </summary>
        internal bool IsDecimalRequiredProductQuantity(PackageGroupItemViewModel item)
        {
            if (item == null || item.SelectionMode != PackageProductSelectionMode.Required)
            {
                return false;
            }

            var quantity = item.GetOptionQuantityInitValue();
            return quantity != Math.Truncate(quantity);
        }

        /// <summary>
        /// False while Groups is null. Otherwise checks every product of every group.
        /// </summary>
        internal bool HasDecimalRequiredProductQuantity()
        {
            return Groups != null && Groups.Any(o => o.Products.Any(IsDecimalRequiredProductQuantity));
        }

        /// <summary>
        /// 显示口味界面前检查新增预估口味对应产品库存是否能直接添加
        /// </summary>
        /// <returns>true:可以直接添加;false:显示口味界面</returns>
        public bool CheckInventoryWithAddToShoppingcart()
        {
            var items = GetPackageGroupItemViewModels();
            if (items == null || items.Count() == 0) return true;
            var msg = string.Empty;

            foreach (var item in items)
            {
                if (!_shoppingcart.CheckInventoryForChangeItem(item.Product, item.Quantity, ref msg))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Checks the results of a confirm against stock. Results are grouped by the product
        /// actually sold: the replacement uid when nonzero, otherwise the product uid. A product
        /// chosen directly and also as a replacement is therefore checked once, with the combined
        /// quantity.
        /// </summary>
        private bool CheckInventory(IEnumerable<PackageProductEditorResultItem> results, out string msg)
        {
            msg = string.Empty;
            var isNew = _groupItems == null || !_groupItems.Any();

            //检查库存
            foreach (var grp in results.GroupBy(o => o.ReplaceProductUid == 0 ? o.ProductUid : o.ReplaceProductUid).ToList())
            {
                // Results whose product cannot be resolved are skipped and do not fail the check.
                var product = grp.First()?.GetProduct();
                if (product == null)
                {
                    continue;
                }
                // For a new combo, the full quantity for the product must be available.
                if (isNew)
                {
                    if (_shoppingcart.CheckInventoryForChangeItem(product, grp.Sum(o => o.Quantity), ref msg))
                    {
                        continue;
                    }
                    return false;
                }
                else
                {

                    var productUId = grp.Key;
                    // When editing, subtracts what the earlier results already hold for this
                    // product, so only the increase is checked. For example, old 2 and new 3
                    // checks 1, while new 1 checks -1.
                    var oldQty = _groupItems.Where(o => (o.ProductUid == productUId && o.ReplaceProductUid == 0) || o.ReplaceProductUid == productUId).Sum(o => o.Quantity);
                    var actualQty = grp.Sum(o => o.Quantity) - oldQty;
                    if (!_shoppingcart.CheckInventoryForChangeItem(product, actualQty, ref msg))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Updates the low-stock flag and text on each product. It exits early on a null list,
        /// clears every hint when stock shortage is ignored, and leaves hints untouched unless the
        /// user option blocks selling below zero stock.
        /// </summary>
        internal void RefreshItemInventory(IEnumerable<PackageGroupItemViewModel> products)
        {
            var isNew = _groupItems == null || !_groupItems.Any();

            if (products == null)
            {
                return;
            }

            if (_ignoreProductStockShortage)
            {
                foreach (var item in products.Distinct())
                {
                    item.IsLowStock = false;
                    item.StockStr = string.Empty;
                }
                return;
            }

            // Returns without clearing existing hints when the option is off.
            if (!ObjectsContainer.GetObject<IUserOptionRepository>().Get().DisableSaleWithStockBelowZero())
            {
                return;
            }

            // Distinct avoids checking an item twice when it appears in both the product and
            // replacement lists.
            foreach (var item in products.Distinct())
            {

                // Unselected items never show a stock hint.
                if (!item.IsSelected)
                {

                    item.IsLowStock = false;
                    item.StockStr = string.Empty;
                    continue;
                }

                // Counts what the cart already holds for this product. When editing, the earlier
                // results' share of that is removed, because those units are about to be replaced.
                var qty = _shoppingcart.GetQuantityInShoppingcart(item.ProductUid);
                if (!isNew)
                {
                    var oldQty = _groupItems.Where(o => (o.ProductUid == item.ProductUid && o.ReplaceProductUid == 0) || o.ReplaceProductUid == item.ProductUid).Sum(o => o.Quantity);//不含本次套餐的商品数量
                    qty -= oldQty;
                }
                var orderQty = item.Quantity;
                // In mode 1 every copy takes the same item, so the need scales with the combo
                // quantity. For example, 2 per copy and 3 copies gives 6.
                if (SelectType == 1)
                {
                    orderQty = item.Quantity * Quantity;
                }
                if (item.CheckStock(item.Product, orderQty, qty, out decimal? postQty))
                {
                    item.IsLowStock = false;
                    item.StockStr = string.Empty;
                }
                else
                {
                    item.IsLowStock = true;
                    // A positive remaining quantity shows how many are left; otherwise the item
                    // shows as sold out.
                    if (postQty != null && postQty > 0)
                    {
                        item.StockStr = string.Format("仅剩{0}".Localize(), postQty);
                    }
                    else
                    {
                        item.StockStr = "售罄".Localize();
                    }
                }
            }
        }

        /// <summary>
        /// True when any current group item has a ticket for its unit; false when there are no
        /// items.
        /// </summary>
        public bool IsRequestProductHasTicketForUnit()
        {
            var items = GetPackageGroupItemViewModels();
            if (items == null || items.Count() == 0)
            {
                return false;
            }

            return items.Any(o => o.HasTicketForUnit);
        }

        /// <summary>
        /// Decides whether adding the combo to the cart must open this editor. It expects Groups to
        /// be loaded. The result is false only when there is one group, no option quantity, no
        /// required attributes, no per-unit ticket, enough stock and no editing permission in the
        /// Chinese-food setting. The event-raising permission check runs last.
        /// </summary>
        public bool NeedEditorWithAddToShoppingcart()
        {
            if (Groups.Count() > 1)
            {
                return true;
            }
            if (Groups.Any(o => o.OptionQuantity > 0m))
            {
                return true;
            }
            if (IsRequestProductAttribute())
            {//存在属性时，批量设置或者顺序轮转人们可以添加
                return true;
            }

            if (IsRequestProductHasTicketForUnit())
            {
                return true;
            }
            if (!CheckInventoryWithAddToShoppingcart())
            {
                return true;
            }

            if (PosClientContext.IsChineseFood && HasChangePromotionComboGroupProductPermission())
            {// 中餐修改套餐界面，增加支持修改套餐内商品
                return true;
            }

            return false;
        }

        /// <summary>
        /// 中餐修改套餐权限
        /// </summary>
        /// <returns>有修改套餐权限时，返回true；否则，返回false</returns>
        private static bool HasChangePromotionComboGroupProductPermission()
        {
            var p = new RequestCashierManagerEventArgs()
            {
                CashierAuthVerify = new CashierAuthVerify(CashierAuthKey.ChangePromotionComboGroupProductPermission, false, 1L),
                EnableUseCashierManagerAuth = false
            };
            new RequestCashierManagerEvent().RaiseEvent(p);
            return p.IsSuccessed;
        }

        /// <param name="editors">需要返回的编辑器列表</param>
        private void AddProductEditors(PackageGroupItemViewModel item, decimal quantity, ProductAttributeData productAttributeData, ref List<PackageProductEditorViewModel> editors)
        {
            if (IsDecimalRequiredProductQuantity(item))
            {
                AddDecimalRequiredProductEditor(item, quantity, productAttributeData, ref editors);
                return;
            }

            // Earlier choices each get one editor, limited to what remains. For example, a
            // quantity of 5 with selected items of 2 and 2 gives editors of 2 and 2, with 1 left
            // over.
            if (item.SelectedItems != null && item.SelectedItems.Any())
            {
                foreach (var selectedItem in item.SelectedItems)
                {
                    var editor = new PackageProductEditorViewModel(this, item, selectedItem, productAttributeData);
                    if (quantity <= 0)
                    {
                        break;
                    }
                    if (selectedItem.Quantity > quantity)
                    {
                        editor.AttributeNum = quantity;
                    }
                    else
                    {
                        editor.AttributeNum = selectedItem.Quantity;
                    }
                    quantity = quantity - (editor.AttributeNum ?? 0);
                    if (editor.ProductAttributeViewModel.ProductAttributeGroups.Any())
                    {
                        editors.Add(editor);
                    }
                    item.EffectivePackageProductEditors.Add(editor);
                }
            }
            else
            {
                PackageProductEditorViewModel editor = new PackageProductEditorViewModel(this, item, null, productAttributeData);
                editor.AttributeNum = quantity;
                if (editor.ProductAttributeViewModel.ProductAttributeGroups.Any())
                {
                    editors.Add(editor);
                }
                else
                {
                    // In mode 0, an editor with no attributes is marked ExpandMultiple.
                    editor.ExpandMultiple = selectType == 0;
                }
                item.EffectivePackageProductEditors.Add(editor);
                quantity = 0;
            }
            // Any leftover is spread round-robin over the stored editors. In each pass an editor
            // gains at most its own result quantity, or 1 when it has no result. For example, a
            // leftover of 1 over editors of 2 and 2 gives 3 and 2.
            if (item.EffectivePackageProductEditors?.Any() == true)
            {//平均分配未能成功添加的编辑项
                while (quantity > 0)
                {
                    foreach (var effectEditor in item.EffectivePackageProductEditors)
                    {//从实际添加中平均分配宿主数量
                        if (quantity == 0)
                        {
                            break;
                        }
                        var distributionQty = quantity > (effectEditor.resultItem?.Quantity ?? 1)
                            ? effectEditor.resultItem?.Quantity ?? 1
                            : quantity;
                        effectEditor.AttributeNum += distributionQty;
                        quantity -= distributionQty;
                    }
                }
            }
        }

        /// <summary>
        /// A decimal quantity is never split. One editor, seeded from the first selected item if
        /// there is one, takes the whole quantity and replaces any stored editors.
        /// </summary>
        private void AddDecimalRequiredProductEditor(PackageGroupItemViewModel item, decimal quantity, ProductAttributeData productAttributeData, ref List<PackageProductEditorViewModel> editors)
        {
            var selectedItem = item.SelectedItems?.FirstOrDefault();
            var editor = new PackageProductEditorViewModel(this, item, selectedItem, productAttributeData);
            editor.AttributeNum = quantity;
            item.EffectivePackageProductEditors.Clear();
            item.EffectivePackageProductEditors.Add(editor);

            if (editor.ProductAttributeViewModel.ProductAttributeGroups.Any())
            {
                editors.Add(editor);
            }
        }

        /// <summary>
        /// Loads attribute data for all items in three chained lookups: product-to-attribute
        /// mappings, then the attributes they name, then the packages of those attributes. This
        /// happens once per rebuild and is filtered per item later.
        /// </summary>
        private ProductAttributeData LoadProductAttributeData(List<PackageGroupItemViewModel> items)
        {
            var productUIds = items.Select(o => o.ProductUid).ToArray();
            var productAttributeMappingList = _productAttributeRepository.GetProductAttributeMappings(productUIds);
            var productAttributeUids = productAttributeMappingList.Select(o => o.productAttributeUid).ToArray();
            var productAttributeList = _productAttributeRepository.GetProductAttributes(productAttributeUids);
            var productAttributePackageUids = productAttributeList.Select(o => o.packageUid).ToArray();
            var productAttributePackageList = _productAttributeRepository.GetProductAttributePackages(productAttributePackageUids);
            var productAttributeData = new ProductAttributeData(productAttributeMappingList, productAttributeList, productAttributePackageList);
            return productAttributeData;
        }

        /// <summary>
        /// Narrows the shared data to one product's mappings, its attributes and their packages.
        /// </summary>
        private ProductAttributeData GetFilteredProductAttributes(ProductAttributeData data, PackageGroupItemViewModel item)
        {
            var productAttributeMappings = data.ProductAttributeMappingList.Where(o => o.productUid == item.ProductUid).ToList();
            var productAttributes = data.ProductAttributeList
                .Where(o => productAttributeMappings.Any(p => p.productAttributeUid == o.uid))
                .ToList();
            var productAttributePackages = data.ProductAttributePackageList
                .Where(p => productAttributes.Any(o => o.packageUid == p.Uid))
                .ToList();
            var filterProductAttributeData = new ProductAttributeData(productAttributeMappings, productAttributes, productAttributePackages);
            return filterProductAttributeData;
        }

        /// <summary>
        /// 更新套餐商品编辑器
        /// </summary>
        /// <param name="item"></param>
        /// <param name="quantity"></param>
        /// <param name="productAttributeData"></param>
        /// <param name="editors"></param>
        private void UpdatePackageProductEditors(PackageGroupItemViewModel item, decimal quantity, ProductAttributeData productAttributeData, ref List<PackageProductEditorViewModel> editors)
        {
            if (IsDecimalRequiredProductQuantity(item))
            {
                item.EffectivePackageProductEditors = new List<PackageProductEditorViewModel>();
                AddDecimalRequiredProductEditor(item, quantity, productAttributeData, ref editors);
                // The decimal path also caps each editor at the whole quantity.
                item.EffectivePackageProductEditors.ForEach(o => o.MaxAttributeNum = quantity);
                return;
            }

            // A zero or negative shortfall, as after a decrease without isChangeQuantity, skips
            // the loop and leaves the counts as they are.
            var distributionQuantity = quantity - item.EffectivePackageProductEditors.Sum(o => o.AttributeNum ?? 1);
            // The outer loop ends when the shortfall reaches zero, or when a whole pass reduces
            // it no further, as happens when the selected items have quantity 0.
            while (distributionQuantity > 0)
            {
                var previousDistributionQuantity = distributionQuantity;
                if (item.SelectedItems?.Any() == true)
                {
                    // Each selected item either extends the editor whose selected attributes match
                    // its own or becomes a new editor.
                    foreach (var selectedItem in item.SelectedItems)
                    {
                        if (distributionQuantity == 0)
                        {
                            break;
                        }
                        //寻求是否存在匹配已选项的编辑器
                        var existingEditor = item.EffectivePackageProductEditors.FirstOrDefault(o => (o.ProductAttributeViewModel.GetSelectedProductAttributes() ?? new List<ProductAttribute>()).SequenceEqual(selectedItem.Attributes ?? new List<ProductAttribute>(), new Domain.Objects.ProductAttribute.ProductAttributeEqualityComparer()));
                        //不存在时新建项
                        if (existingEditor == null)
                        {
                            var newEditor = new PackageProductEditorViewModel(this, item, selectedItem, productAttributeData)
                            {
                                AttributeNum = selectedItem.Quantity
                            };
                            item.EffectivePackageProductEditors.Add(newEditor);

                            // A new editor takes the selected item's whole quantity. This can push
                            // the shortfall below zero, which ends the outer loop.
                            distributionQuantity -= newEditor.AttributeNum ?? 1;
                        }
                        else
                        {
                            //已存在时增加类型面数量
                            var newQty = distributionQuantity > selectedItem.Quantity
                                ? selectedItem.Quantity
                                : distributionQuantity;
                            existingEditor.AttributeNum = existingEditor.AttributeNum + newQty;
                            distributionQuantity -= newQty;
                        }
                    }
                }
                else
                {
                    //尝试寻找飞已选属性项
                    var editor = item.EffectivePackageProductEditors.FirstOrDefault(o => !o.ProductAttributeViewModel.IsHasSelect);
                    if (editor == null)
                    {//不存在可以启用编辑器添加时,需要创建
                        editor = new PackageProductEditorViewModel(this, item, null, productAttributeData) { AttributeNum = distributionQuantity };
                        item.EffectivePackageProductEditors.Add(editor);
                    }
                    else
                    {//存在时,追加到该编辑器
                        editor.AttributeNum += distributionQuantity;
                    }
                    distributionQuantity = 0;
                }
                if (distributionQuantity == previousDistributionQuantity)
                {
                    break;
                }
            }
            //更新最大可设置数量
            item.EffectivePackageProductEditors.ForEach(o => o.MaxAttributeNum = quantity);
            editors.AddRange(item.EffectivePackageProductEditors.Where(o => (o.AttributeNum ?? 1) > 0));//非1操作时AttributeNum可能为0，忽略
        }

        /// <summary>
        /// 根据目前每个分组商品的数量并结合组合份数,创建商品编辑器对象,并按商品绑定对应的属性
        /// </summary>
        /// <param name="isChangeQuantity"></param>
        /// <returns></returns>
        public IEnumerable<PackageProductEditorViewModel> GetPackageProductEdiorViewModels(bool isChangeQuantity = false)
        {
            var editors = new List<PackageProductEditorViewModel>();

            var items = GetPackageGroupItemViewModels()?.ToList();
            if (items == null) return editors;

            var productAttributeData = LoadProductAttributeData(items);


            foreach (var item in items)
            {
                if (!item.IsSelected)
                {
                    continue;
                }

                ProcessItem(item, productAttributeData, editors, isChangeQuantity);
            }

            HandleEditorsSelectionAndLogging(editors);

            return editors;
        }

        /// <summary>
        /// Works out the item's target quantity and chooses between rebuilding and updating its
        /// editors.
        /// </summary>
        private void ProcessItem(PackageGroupItemViewModel item, ProductAttributeData data, List<PackageProductEditorViewModel> editors, bool isChangeQuantity)
        {
            // 默认按选项数量
            int multiple = 1;
            // “所有套餐相同子商品”且可展开多份时，按套餐份数编辑商品
            if (item.ExpandMultiple && selectType != 0)
            {
                // The cast truncates, so a combo quantity of 2.5 multiplies by 2.
                multiple = (int)this.Quantity;
            }


            ProductAttributeData filterData = GetFilteredProductAttributes(data, item);

            var quantity = item.Quantity * multiple;
            decimal productEditorQuantity = 0;
            if (item.EffectivePackageProductEditors != null)
            {
                productEditorQuantity = item.EffectivePackageProductEditors.Sum(o => o.AttributeNum ?? 1);
            }

            //判定是否需要重置编辑面板
            if (item.EffectivePackageProductEditors == null || (productEditorQuantity > quantity && isChangeQuantity) || !item.EffectivePackageProductEditors.Any(o => o.ProductAttributeViewModel?.ProductAttributeGroups?.Any() == true))
            {//重新创建编辑项
                item.EffectivePackageProductEditors = new List<PackageProductEditorViewModel>();
            }

            if (item.EffectivePackageProductEditors?.Any() == true)
            {//存在时,尝试分配新的商品与编辑器
                UpdatePackageProductEditors(item, quantity, filterData, ref editors);
            }
            else
            {
                AddProductEditors(item, quantity, filterData, ref editors);
            }
        }

        /// <summary>
        /// Guarantees that one editor is selected. If none is, the first goes through
        /// OnProductEditorSelected, which checks against the previous ProductEditors list because
        /// the new list is not yet assigned.
        /// </summary>
        private void HandleEditorsSelectionAndLogging(List<PackageProductEditorViewModel> editors)
        {
            if (editors.Any())
            {
                var selectEditor = editors.FirstOrDefault(o => o.IsSelected);
                //当前不存在选中编辑器时,并指定第一个为选中编辑
                if (selectEditor == null)
                {
                    selectEditor = editors.FirstOrDefault();
                    OnProductEditorSelected(selectEditor);
                }
                else
                {
                    selectEditor.IsSelected = true;
                }

                var detailProductInfo = new StringBuilder();
                detailProductInfo.AppendLine("商品口味设置详细信息:".Localize());
                detailProductInfo.AppendLine(string.Join("\n", editors.Select(o => string.Format("[{0}({1}),批量设置数:{2},最大可设置批量数:{3}]".Localize(), o.Caption, o.ProductUid, o.AttributeNum, o.MaxAttributeNum))));
                Logger.Debug(detailProductInfo.ToString(), GetType().Name);
            }
        }

        /// <summary>
        /// 根据设置的口味信息和组合份数创建结果对象
        /// </summary>
        /// <returns></returns>
        public IEnumerable<PackageProductEditorResultItem> GetProductResults()
        {
            //生成编辑器时就选中了其默认选中对象,不应该在这里做选择处理
            ProductEditors = GetPackageProductEdiorViewModels();
            var productEditors = GetPackageGroupItemViewModels().Where(o => o.IsSelected).SelectMany(o => o.EffectivePackageProductEditors);
            var resultItems = new List<PackageProductEditorResultItem>();
            if (productEditors != null && productEditors.Any())
            {
                foreach (var vm in productEditors)
                {
                    if (IsDecimalRequiredProductQuantity(vm.promotionPackageItemViewModel))
                    {
                        resultItems.AddRange(BuildDecimalRequiredProductResults(vm));
                        continue;
                    }

                    for (int i = 0; i < (vm.AttributeNum ?? 1); i++)
                    {
                        var item = BuildItem(vm);
                        resultItems.Add(item);
                    }
                }
            }
            return resultItems;
        }

        /// <summary>
        /// Produces one result per whole combo copy, and none when the truncated Quantity is 0 or
        /// less. In mode 1 each result takes the per-copy quantity. In mode 0 the editor's total is
        /// split evenly: a total of 1.5 over 3 copies gives 0.5 each, and a ticket quantity of 3
        /// becomes 3 / 1.5 × 0.5 = 1. A zero total gives a ticket quantity of 0 instead of
        /// dividing.
        /// </summary>
        private IEnumerable<PackageProductEditorResultItem> BuildDecimalRequiredProductResults(PackageProductEditorViewModel productEditor)
        {
            var count = Quantity > 0 ? decimal.ToInt32(decimal.Truncate(Quantity)) : 0;
            if (count <= 0)
            {
                return Enumerable.Empty<PackageProductEditorResultItem>();
            }

            var totalQuantity = productEditor.AttributeNum ?? productEditor.promotionPackageItemViewModel.Quantity;
            decimal sellQuantity;
            decimal ticketUnitQuantity;
            if (selectType == 1)
            {
                sellQuantity = productEditor.promotionPackageItemViewModel.Quantity;
                ticketUnitQuantity = productEditor.promotionPackageItemViewModel.TicketUnitQuantity;
            }
            else
            {
                sellQuantity = totalQuantity / count;
                ticketUnitQuantity = totalQuantity > 0
                    ? productEditor.promotionPackageItemViewModel.TicketUnitQuantity / totalQuantity * sellQuantity
                    : 0;
            }
            var resultItems = new List<PackageProductEditorResultItem>();
            for (int i = 0; i < count; i++)
            {
                resultItems.Add(BuildItem(productEditor, sellQuantity, ticketUnitQuantity));
            }

            return resultItems;
        }

        /// <summary>
        /// Takes the quantity and ticket unit quantity from the editor's own result, then builds a
        /// fresh result through the overload.
        /// </summary>
        private PackageProductEditorResultItem BuildItem(PackageProductEditorViewModel productEditor)
        {
            var resultItem = productEditor.GetProductResult();
            return BuildItem(productEditor, resultItem.Quantity, resultItem.TicketUnitQuantity);
        }

        /// <summary>
        /// Overwrites the quantities on a new result from the editor. When attributes are selected,
        /// the result gets its own list built from Clone() of each one; otherwise Attributes is
        /// left as GetProductResult set it.
        /// </summary>
        private PackageProductEditorResultItem BuildItem(PackageProductEditorViewModel productEditor, decimal quantity, decimal ticketUnitQuantity)
        {
            var resultItem = productEditor.GetProductResult();
            resultItem.Quantity = quantity;
            resultItem.TicketUnitQuantity = ticketUnitQuantity;
            var attributes = productEditor.ProductAttributeViewModel.GetSelectedProductAttributes();
            if (attributes != null && attributes.Any())
            {
                resultItem.Attributes = new List<ProductAttribute>();
                foreach (var attribute in attributes)
                {
                    var newAttribute = attribute.Clone();
                    resultItem.Attributes.Add(newAttribute);
                }
            }
            return resultItem;
        }

        /// <summary>
        /// Stops at the first failed check and returns its message. GetProductResults must run
        /// before the decimal and attribute checks, because they read the ProductEditors it
        /// assigns. Attributes are validated only when the repository says they are required, and
        /// inventory is checked last, on the built results.
        /// </summary>
        public bool EnableConfirm(out string msg)
        {
            msg = string.Empty;
            if (!ValidateCustomerPassProduct(out msg))
            {
                return false;
            }

            var results = GetProductResults();
            if (!results.Any())
            {
                msg = "Key_Request_PackageProduct".Localize("Full", "请选择套餐商品！");
                return false;
            }

            if (!ValidateGroupQuantities(out msg))
            {
                return false;
            }

            if (!ValidateDecimalRequiredProductRestriction(out msg))
            {
                return false;
            }

            if (IsRequestProductAttribute() && !ValidateProductAttributes(out msg))
            {
                return false;
            }

            if (!CheckInventory(results, out msg))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// A decimal-quantity item may neither be replaced nor have its quantity split across
        /// several attribute editors.
        /// </summary>
        private bool ValidateDecimalRequiredProductRestriction(out string msg)
        {
            var hasDecimalRequiredProductWithReplaceProducts = Groups.Any(g => g.Products.OfType<ReplacePackageGroupItemViewModel>()
                .Any(item => IsDecimalRequiredProductQuantity(item.sourceItem)));
            if (hasDecimalRequiredProductWithReplaceProducts)
            {
                msg = "套餐子商品数量为小数时，不支持替换商品!";
                return false;
            }

            var hasDecimalRequiredProductWithMultiplePreferences = (ProductEditors ?? Enumerable.Empty<PackageProductEditorViewModel>())
                .Any(editor => editor.IsDecimalRequiredProductQuantity
                    && editor.promotionPackageItemViewModel.EffectivePackageProductEditors != null
                    && editor.promotionPackageItemViewModel.EffectivePackageProductEditors.Count > 1);
            if (hasDecimalRequiredProductWithMultiplePreferences)
            {
                msg = "套餐子商品数量为小数时，不支持拆数量设置口味!";
                return false;
            }

            msg = string.Empty;
            return true;
        }

        /// <summary>
        /// Only a positive pass-product uid is validated, against the current customer and combo
        /// quantity. The deposit total that comes back is not used.
        /// </summary>
        private bool ValidateCustomerPassProduct(out string msg)
        {
            if (CustomerPassProductUid > 0)
            {
                var customerService = ObjectsContainer.GetObject<ICustomerServices>();
                var customer = Customer.Current;
                if (!customerService.ValidateCustomerPassProduct(customer, CustomerPassProductUid.Value, quantity, null, out msg, out int vipDepositUsedTotal))
                {
                    return false;
                }
            }

            msg = string.Empty;
            return true;
        }

        /// <summary>
        /// In Required groups, replacements are grouped with the items they replace. Each source
        /// item whose quantity may be changed is then checked. Mode 1 needs a positive total. Mode
        /// 0 needs at least the initial value × Quantity, and a multiple of it: with initial 1 and
        /// 3 copies, 6 passes, 4 fails the multiple check and 2 fails the minimum.
        /// </summary>
        private bool ValidateGroupQuantities(out string msg)
        {
            foreach (var group in Groups)
            {
                if (group.SelectionMode == PackageProductSelectionMode.Required)
                {
                    foreach (var grp in group.Products.GroupBy(o =>
                    {
                        if (o is ReplacePackageGroupItemViewModel replaceItem)
                        {
                            return replaceItem.sourceItem;
                        }
                        else
                        {
                            return o;
                        }
                    }).ToList())
                    {
                        var sumQuantity = grp.Sum(o => o.Quantity);
                        if (grp.Key.IsCanModifyRequiredItemQuantity)
                        {
                            //检查修改的子商品数量
                            if (selectType == 1 && sumQuantity <= 0)
                            {
                                msg = $"套餐【{group.PackageGroupName}】还有商品【{grp.Key.ProductName}】未选!";
                                return false;
                            }
                            var totalQuantity = grp.Key.GetOptionQuantityInitValue() * this.Quantity;
                            if (selectType == 0 && sumQuantity < totalQuantity)
                            {
                                msg = $"套餐【{group.PackageGroupName}】还有商品【{grp.Key.ProductName}】未选满，至少选{totalQuantity}份!";
                                return false;
                            }
                            if (selectType == 0 && totalQuantity > 0 && sumQuantity % totalQuantity > 0)
                            {
                                msg = "套餐固定分组修改子商品数量需要符合套餐数量的倍数!";
                                return false;
                            }
                        }
                    }
                }
                //检查份数
                var count = group.IsSelectByOption ? group.Products.Count(o => o.IsSelected) : group.Products.Where(o => o.IsSelected).Sum(o => o.Quantity);
                if (group.OptionQuantity > count)
                {
                    msg = string.Format("Key_套餐{F0}还有商品未选".Localize("Full", "套餐【{0}】还有商品未选!"), group.PackageGroupName);
                    return false;
                }
            }

            msg = string.Empty;
            return true;
        }

        /// <summary>
        /// Checks every shown editor: required attribute groups need at least one selection, and
        /// groups with a minimum need the Numbers of their selected attributes to sum to it. For
        /// example, a minimum of 2 with one selection of Number 1 fails.
        /// </summary>
        private bool ValidateProductAttributes(out string msg)
        {
            //判断是否存在必选项
            foreach (var editor in ProductEditors)
            {
                var productAttributeVM = editor.ProductAttributeViewModel;
                foreach (var attributeGpVM in productAttributeVM.ProductAttributeGroups)
                {
                    if (attributeGpVM.SelectionMode == ProductAttringSelectionMode.MultipleRequired
                        || attributeGpVM.SelectionMode == ProductAttringSelectionMode.SingleRequired)
                    {
                        if (!attributeGpVM.Attributes.Any(o => o.IsSelected))
                        {
                            msg = String.Format("Key_套餐商品F0存在必选F1_F2".Localize("Full", "套餐商品【{0}】存在必选{1}【{2}】，请设置！"),
                                editor.Caption,
                                ProductAttributeViewModel.GetFunctionName(),
                                attributeGpVM.GroupName);
                            return false;
                        }
                    }

                    if (attributeGpVM.MinTastes > 0)
                    {
                        if (attributeGpVM.Attributes.Where(o => o.IsSelected).Sum(o => o.Number) < attributeGpVM.MinTastes)
                        {
                            msg = String.Format("Key_套餐商品【F0】F1【F2】中需最少选择F3项".Localize("Full", "套餐商品【{0}】{1}【{2}】中需最少选择{3}项，请设置！"),
                                editor.Caption,
                                ProductAttributeViewModel.GetFunctionName(),
                                attributeGpVM.GroupName,
                                attributeGpVM.MinTastes);
                            return false;
                        }
                    }

                }

            }

            msg = string.Empty;
            return true;
        }

        /// <summary>
        /// 简洁版本编辑器会等选择对应的产品后再根据口味选择项目刷新编辑对象
        /// </summary>
        internal void ReloadProductEditors(bool isChangeQuantity = false)
        {
            ProductEditors = GetPackageProductEdiorViewModels(isChangeQuantity);
        }
        #endregion

        #region Attributles
        /// <summary>
        /// Cart used for stock checks and for quantities already in the cart.
        /// </summary>
        private IShoppingcart _shoppingcart;
        /// <summary>
        /// Results of an earlier edit of this combo. Stock checks subtract their quantities per
        /// product, so items already in the cart are not counted twice; null or empty means a new
        /// combo.
        /// </summary>
        private readonly IEnumerable<PackageProductEditorResultItem> _groupItems;
        #endregion


    }
    #endregion
}
