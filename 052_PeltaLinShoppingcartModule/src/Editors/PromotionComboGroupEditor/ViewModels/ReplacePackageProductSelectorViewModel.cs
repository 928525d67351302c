/*
 * Drives the product picker used to replace one item of a package group. The constructor records
 * the original item's name, its combo product's sell price and its quantity. It also builds a
 * selector setting that names this object as the ProductHandler. When a product is picked,
 * OnSelected may cap the quantity by stock, asks GetReplaceQuantity for a quantity and builds a
 * ReplacePackageGroupItemViewModel. It hands that item to the group's SetReplacementItem, then
 * calls CloseWindow if one is set. OwnerHandle is used as the owner of the quantity dialog.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.ShoppingcartModule.Editors.PromotionComboGroupEditor.Views;
using PeltaLin.UIKit.Controls;
using System;
using System.Linq;

namespace PeltaLin.ShoppingcartModule.Editors.PromotionComboGroupEditor.ViewModels
{
    public class ReplacePackageProductSelectorViewModel : PeltaLin.Core.Bindable, IProductHandler
    {
        private readonly ShoppingcartModule.Editors.PromotionComboGroupEditor.ViewModels.PackageGroupItemViewModel groupItemViewModel;

        private string sourceProductName;
        private decimal sourceProductPrice;
        private decimal sourceQuantity;
        private ProductSelectorViewSetting selectorViewSetting;

        private Domain.Repositories.IUserOptionRepository userOptionRepository;

        public ReplacePackageProductSelectorViewModel(ShoppingcartModule.Editors.PromotionComboGroupEditor.ViewModels.PackageGroupItemViewModel groupItemViewModel)
        {
            this.groupItemViewModel = groupItemViewModel;

            // The repository is resolved once from the current InstanceFactory and is read on each
            // selection to check the stock option.
            userOptionRepository = PeltaLin.Core.InstanceFactory.Current.GetInstance<PeltaLin.Domain.Repositories.IUserOptionRepository>();

            // These write the fields directly, so no PropertyChanged is raised while the object is
            // being built.
            InitializeSourceProductProperties();
            ConfigureSelectorViewSetting();
        }

        #region Args

        /// <summary>
        /// The hadnle of owner window.
        /// </summary>
        public IntPtr OwnerHandle { get; set; }

        /// <summary>
        /// The callback for closing the window.
        /// </summary>
        public Action CloseWindow { get; set; }
        #endregion

        #region Properties
        public string SourceProductName
        {
            get { return sourceProductName; }
            set
            {
                sourceProductName = value;
                RaiseNotifyPropertyChanged("SourceProductName");
            }
        }

        public decimal SourceProductPrice
        {
            get { return sourceProductPrice; }
            set
            {
                sourceProductPrice = value;
                RaiseNotifyPropertyChanged("SourceProductPrice");
            }
        }

        public decimal SourceQuantity
        {
            get { return sourceQuantity; }
            set
            {
                sourceQuantity = value;
                RaiseNotifyPropertyChanged("SourceQuantity");
            }
        }

        public PeltaLin.Domain.Objects.ProductSelectorViewSetting SelectorViewSetting
        {
            get { return selectorViewSetting; }
            set
            {
                selectorViewSetting = value;
                RaiseNotifyPropertyChanged("SelectorViewSetting");
            }
        }

        #endregion

        #region IProductHandler Members

        /// <summary>
        /// 点击商品事件
        /// 将此商品替换原始商品
        /// </summary>
        /// <param name="functionEntry"></param>
        /// <param name="entry"></param>
        /// <param name="productSelected"></param>
        public void OnSelected(Domain.Objects.ProductSelectorFunctionEntry functionEntry, Domain.Objects.ProductSelectorEntry entry, Domain.Objects.NodeSelectedResult productSelected)
        {
            // Only a ProductSelectedResult with at least one product is handled, and only its
            // first product is used. Any other input returns without changes.
            var selectedResult = productSelected as ProductSelectedResult;
            if (selectedResult == null || selectedResult.Products == null || !selectedResult.Products.Any())
                return;

            var product = selectedResult.Products.First();
            decimal? availableQuantity = null;
            // The stock limit applies only when noStock and isCaseProduct are both 0, the product
            // has no timing setting, and the user option forbids selling below zero stock. In
            // every other case availableQuantity stays null and the quantity is not capped by
            // stock.
            if (product.noStock == 0 && product.isCaseProduct == 0 && PosTouch.ProductSettingManager.GetTimingProduct(product.uId, null) == null)
            {
                var option = userOptionRepository.Get();
                if (option.DisableSaleWithStockBelowZero())
                {
                    availableQuantity = product.stock;
                }
            }

            //获取替换数量
            decimal qty = GetReplaceQuantity(availableQuantity);
            // Zero means the dialog was cancelled or stock was below 1, so the original item is
            // left in place and the window stays open.
            if (qty == 0)
                return;

            var item = new ShoppingcartModule.Editors.PromotionComboGroupEditor.ViewModels.ReplacePackageGroupItemViewModel(this.groupItemViewModel, product);
            // Passes the chosen quantity together with the original's quantity. For example, with
            // 3 originally and 2 chosen, the new item can take 2 of the 3.
            item.OnReplaceQuantityChanged(this.groupItemViewModel, qty,
                this.SourceQuantity);
            // The group puts the new item in the original's place; the original stays reachable
            // through the new item's sourceItem.
            this.groupItemViewModel.groupViewModel.SetReplacementItem(this.groupItemViewModel, item); //替换原始商品
            CloseWindow?.Invoke();
        }

        /// <summary>
        /// Removal and keyword changes do nothing here. Returning false from OnSearchKeyChanged
        /// leaves the keyword to the selector.
        /// </summary>
        public void OnRemoved(Domain.Objects.ProductSelectorFunctionEntry functionEntry, Domain.Objects.ProductSelectorEntry entry, Domain.Objects.NodeSelectedResult productSelected)
        {
        }

        public bool OnSearchKeyChanged(string keyword)
        {
            return false;
        }
        #endregion

        #region Initialization
        private void InitializeSourceProductProperties()
        {
            this.sourceProductName = groupItemViewModel.ProductName;
            this.sourceProductPrice = groupItemViewModel.comboProduct.Product.sellPrice;
            this.sourceQuantity = groupItemViewModel.Quantity;
        }

        /// <summary>
        /// 配置产品选择页面配置
        /// </summary>
        private void ConfigureSelectorViewSetting()
        {
            // Limits the picker to ordinary products: creation, pass-product and promotion-combo
            // nodes and searches are off. It merges multi-spec products and requests stock data,
            // which OnSelected reads from product.stock.
            this.selectorViewSetting = new ProductSelectorViewSetting
            {
                EnableCategoryHideFromClient = true,
                EnableMergeMultiSpecProduct = true,
                EnableSearchBoxClickToSearchView = true,
                EnableShowCreateCategoryNode = false,
                EnableShowCreateProductNode = false,
                EnableShowMultistageCategory = true,
                EnableShowNullBarcodeProductNode = false,
                EnableShowPassProductCategoryNode = false,
                EnableShowPromotionComboNode = false,
                SearchPassProductEnabled = false,
                SearchPromotionComboEnabled = false,
                StartMode = ProductSelectorMode.Standard,
                ProductHandler = this,
                ReqeustStockProduct = true
            };
        }
        #endregion

        private decimal GetReplaceQuantity(decimal? stock)
        {
            // With a quantity of 1 or less there is nothing to split, so 1 is returned without
            // asking, or zero when the available stock is below 1.
            if (this.SourceQuantity > 1)
            {
                //商品数量 大于 1 的情况下，弹出数量编辑窗口
                var value = this.SourceQuantity;
                // Example: an original quantity of 5 with 3 in stock opens the dialog with both
                // maximum and starting value at 3. Without a stock limit both are 5.
                if (stock.HasValue && stock.Value < value)
                    value = stock.Value;
                var dialog = new SetReplaceQuantityPage
                {
                    Maximum = (double)value,
                    Minimum = 0,
                    Value = (double)value
                };
                NavigationWindowService.ShowDialogWindow(dialog, this.OwnerHandle);
                // Any result other than Yes counts as cancelled and returns 0. A confirmed value
                // is returned as entered, so it can be fractional or 0.
                if (dialog.DialogResult == MessageBoxResult.Yes)
                {
                    return (decimal)dialog.Value;
                }
                else
                    return 0m;
            }
            else if (stock.HasValue && stock.Value < 1)
                return 0m;
            else
                return 1;
        }
    }
}
