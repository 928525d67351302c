/*
 * Code-behind for the page where a product to split is picked. Two selector views are stacked in
 * the CategoreProduct panel: a categorized browser and a keyword search view. Each view's
 * navigation event hides the sender and shows the other, and the search view starts hidden. Both
 * selectors use ProductSeparableHandler. On selecting a separable product, that handler applies a
 * configuration check that can block products with no stock, then opens the new-split view for the
 * chosen product. The search selector must be built first, because the category view's constructor
 * receives it.
 */
using PeltaLin;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.UIKit.Controls;
using PeltaLin.ProductModule;
using PeltaLin.ProductModule.Models;
using PeltaLin.ProductModule.Views;
using PeltaLin.UIKit;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Peltalin.ProductSeparableModule.ViewModels;
using MessageBox = PeltaLin.UIKit.Controls.MessageBox;
using MessageBoxButton = PeltaLin.UIKit.Controls.MessageBoxButton;

namespace Peltalin.ProductSeparableModule
{
    /// <summary>
    /// ProductSeparablePage.xaml 的交互逻辑
    /// </summary>
    public partial class ProductSeparablePage : WindowPage
    {
        private ProductCategroySelectorView productCategroySelectorView;
        private SearchProductSelectorView searchProductSelectorView;
        private SearchProductSelector searchProductSelector;

        public ProductSeparablePage()
        {
            this.InitializeComponent();

            // The settings hide the create, pass-through, promotion-combo and null-barcode nodes,
            // turn off multi-spec merging and promotion search, and start in categorized mode with
            // multistage categories shown.
            var _setting = new ProductSelectorViewSetting()
            {
                EnableShowCreateCategoryNode = false,
                EnableShowCreateProductNode = false,
                EnableShowPassProductCategoryNode = false,
                EnableShowPromotionComboNode = false,
                EnableMergeMultiSpecProduct = false,
                EnableShowNullBarcodeProductNode = false,
                SearchPromotionComboEnabled = false,
                EnableShowMultistageCategory = true,
                StartMode = ProductSelectorMode.Categorized
            };

            // Order matters: CreateSearchProductSelector assigns searchProductSelector, which
            // CreateProductCategroySelectorView passes to the ProductCategroySelectorView
            // constructor. Swapping these calls would pass null.
            this.CreateSearchProductSelector();
            this.CreateProductCategroySelectorView(_setting);

            this.ExecuteOneTimeTaskOnControlLoaded(() =>
            {
                bool tagvalue = (this.DataContext as ProductSeparableViewModel).IsKeyboardEnabled;
            });
        }

        private void CreateProductCategroySelectorView(ProductSelectorViewSetting _setting)
        {
            // Each selector gets its own ProductSeparableHandler instance. The category selector
            // reads products from ProductSeparableDataProvider, while search uses
            // ProductSeparableSearchDataProvider.
            ProductCategorySelector productCategroySelector = new PeltaLin.ProductModule.ProductCategorySelector(_setting) { Handler = new ProductSeparableHandler() };
            productCategroySelector.ProductDataProvider = new ProductSeparableDataProvider();
            // RefreshItemSize is skipped in the designer, so the page can still render there.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                //设置商品大小，非设计模式才可用
                productCategroySelector.RefreshItemSize();
            }
            this.productCategroySelectorView = new ProductCategroySelectorView(this.searchProductSelector);
            this.productCategroySelectorView.EnableQuickShowKeyboard = _setting.EnableSearchBoxClickToSearchView;
            this.productCategroySelectorView.DataContext = productCategroySelector;
            this.productCategroySelectorView.GotoSearchProductView += ProductCategroySelectorView_GotoSearchProductView;
            // Added after the search view, so both share the panel and only visibility decides
            // which one shows.
            this.CategoreProduct.Children.Add(this.productCategroySelectorView);
        }

        private void ProductCategroySelectorView_GotoSearchProductView(object sender, RoutedEventArgs e)
        {
            // The sender is the category view raising the event, and it is hidden through that
            // reference. Both null checks let the switch run even if either element is missing.
            UIElement productCategroySelectorView = sender as UIElement;
            if (productCategroySelectorView != null)
            {
                productCategroySelectorView.Visibility = Visibility.Hidden;
            }
            if (this.searchProductSelectorView != null)
            {
                this.searchProductSelectorView.Visibility = Visibility.Visible;
            }
        }

        private void CreateSearchProductSelector()
        {
            this.searchProductSelector = new SearchProductSelector { Handler = new ProductSeparableHandler() };
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                //设置商品最大大小，非设计模式才可用
                searchProductSelector.RefreshItemSize();
            }
            this.searchProductSelector.ProductDataProvider = new ProductSeparableSearchDataProvider();
            this.searchProductSelectorView = new SearchProductSelectorView();
            // Hidden at start so the categorized view shows first, until GotoSearchProductView
            // switches them.
            this.searchProductSelectorView.Visibility = Visibility.Hidden;
            this.searchProductSelectorView.DataContext = this.searchProductSelector;
            this.searchProductSelectorView.GotoProductCategroySelectorView += SearchProductSelectorView_GotoProductCategroySelectorView;
            this.CategoreProduct.Children.Add(this.searchProductSelectorView);
        }

        private void SearchProductSelectorView_GotoProductCategroySelectorView(object sender, RoutedEventArgs e)
        {
            // Mirror of the category-to-search switch: hide the raising search view, then show the
            // category view.
            UIElement elem = sender as UIElement;
            if (elem != null)
            {
                elem.Visibility = Visibility.Hidden;
            }
            if (this.productCategroySelectorView != null)
            {
                this.productCategroySelectorView.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 返回列表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BackCommand_MouseUp(object sender, MouseButtonEventArgs e)
        {
            NavigationWindowService.CloseWindow();
        }

        /// <summary>
        /// 查询拆分记录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void QueryLogs_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Opens the split-history query view; this page stays open.
            ViewController.Current.OpenQuerySeparableLogsView();
        }

        /// <summary>
        /// 分割商品界面交互的handle处理
        /// </summary>
        public class ProductSeparableHandler : IProductHandler
        {
            public ProductSeparableHandler()
            {
            }

            public void OnRemoved(ProductSelectorFunctionEntry functionEntry, ProductSelectorEntry entry, NodeSelectedResult productSelected)
            {
            }

            /// <summary>
            /// Returns false for every keyword without looking at it.
            /// </summary>
            public bool OnSearchKeyChanged(string keyword)
            {
                return false;
            }

            public void OnSelected(ProductSelectorFunctionEntry functionEntry, ProductSelectorEntry entry, NodeSelectedResult productSelected)
            {
                // Only product nodes whose result is a SeparableProductSelectedResult are handled.
                // Any other selection does nothing, with no message.
                if (productSelected.NodeType.Equals(ProductSelectedNodeType.Product) && productSelected is SeparableProductSelectedResult)
                {
                    SeparableProductSelectedResult selectedResult = productSelected as SeparableProductSelectedResult;
                    var products = (selectedResult as ProductSelectedResult).Products;
                    long SeparableUId = selectedResult.SeparableUId;
                    // Only the first product of the result is used, together with the result's
                    // SeparableUId.
                    if (products != null && products.Count() > 0)
                    {
                        Product product = products.ToList<Product>()[0];
                        if (product != null)
                        {
                            //是否允许负库存分割
                            var isMinuStockSeparable = PeltaLin.Core.InstanceFactory.GetObject<IUserConfigRepository>().EqualsValue(PeltaLin.Domain.Objects.UserConfigKeys.IsMinuStockSeparable, "0", "0");
                            if (!isMinuStockSeparable)
                            {
                                // With the check active, stock 0 or -3 shows the warning with no
                                // owner window (IntPtr.Zero) and returns without opening the split
                                // view, while stock 2 passes.
                                if (product.stock <= 0)
                                {
                                    MessageBox.Show(IntPtr.Zero, "分割商品数量不允许超过库存，请确认！".Localize("Peltalin.ProductSeparableModule"), "系统消息".Localize("Peltalin.ProductSeparableModule"), MessageBoxButton.OK);
                                    return;
                                }
                            }

                            // The SeparableUId from the selection and the chosen product go to the
                            // view that builds the new split.
                            ViewController.Current.OpenNewSeparableView(SeparableUId, product);
                        }
                    }
                }
            }
        }
    }
}
