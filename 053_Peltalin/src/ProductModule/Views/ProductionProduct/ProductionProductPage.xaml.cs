/*
 * Shows a page for choosing a production product. A category browser and a search view sit stacked
 * in one host panel, and the page swaps between them by visibility. Both selectors share one
 * handler: when a production product is picked, it looks the product up in the repository and
 * opens its detail page as a dialog. The constructor builds all of this. The Unloaded handler
 * undoes the wiring by detaching the view events, clearing both selectors' Handler, emptying the
 * host and unsubscribing itself, so it runs only once.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Repositories.Implementations;
using PeltaLin.ProductModule.Models;
using PeltaLin.ProductModule.ViewModels.ProductionProduct;
using PeltaLin.UIKit.Controls;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.ProductModule.Views.ProductionProduct
{
    public partial class ProductionProductPage : WindowPage
    {
        /// <summary>
        /// These are kept as fields so the view toggles and the Unloaded cleanup reach the same
        /// instances that CreateSelectors built.
        /// </summary>
        private ProductCategroySelectorView categorySelectorView = null;
        private SearchProductSelectorView searchSelectorView = null;
        private SearchProductSelector searchSelector = null;
        private ProductCategorySelector categorySelector = null;

        public ProductionProductPage()
        {
            InitializeComponent();
            // The missing-products tip is decided once here and is not checked again while the
            // page stays open.
            MissingProductTip.Visibility = new ProductionProductRepository().HasMissingProductionProducts() ? Visibility.Visible : Visibility.Collapsed;
            CreateSelectors();
            this.Unloaded += Page_Unloaded;
        }

        private void CreateSelectors()
        {
            ProductSelectorViewSetting viewSetting = new ProductSelectorViewSetting
            {
                EnableShowCreateCategoryNode = false,
                EnableShowCreateProductNode = false,
                EnableShowPassProductCategoryNode = false,
                EnableShowPromotionComboNode = false,
                EnableMergeMultiSpecProduct = false,
                EnableShowNullBarcodeProductNode = false,
                SearchPromotionComboEnabled = false,
                EnableShowMultistageCategory = false,
                StartMode = ProductSelectorMode.Standard
            };

            // One handler instance serves both selectors, so a pick from either view reaches
            // OpenDetail the same way.
            ProductionProductHandler handler = new ProductionProductHandler(this);

            searchSelector = new SearchProductSelector
            {
                Handler = handler
            };
            searchSelector.ProductDataProvider = new ProductionProductSearchDataProvider();

            // RefreshItemSize is skipped in the designer, so the page can render there without it.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                searchSelector.RefreshItemSize();
            }

            searchSelectorView = new SearchProductSelectorView
            {
                DataContext = searchSelector,
                Visibility = Visibility.Hidden
            };
            searchSelectorView.GotoProductCategroySelectorView += this.Search_GotoCategory;

            categorySelector = new ProductCategorySelector(viewSetting)
            {
                Handler = handler
            };
            categorySelector.ProductDataProvider = new ProductionProductCategoryDataProvider();

            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                categorySelector.RefreshItemSize();
            }

            // The category view gets the search selector through its constructor, alongside its
            // own selector given through DataContext.
            categorySelectorView = new ProductCategroySelectorView(searchSelector)
            {
                DataContext = categorySelector,
                EnableQuickShowKeyboard = viewSetting.EnableSearchBoxClickToSearchView
            };
            categorySelectorView.GotoSearchProductView += this.Category_GotoSearch;

            // Both views share this host, and only one is visible at a time; Category_GotoSearch
            // and Search_GotoCategory flip them.
            ProductSelectorHost.Children.Add(categorySelectorView);
            ProductSelectorHost.Children.Add(searchSelectorView);
        }

        private void Category_GotoSearch(object sender, RoutedEventArgs e)
        {
            categorySelectorView.Visibility = Visibility.Hidden;
            searchSelectorView.Visibility = Visibility.Visible;
        }

        private void Search_GotoCategory(object sender, RoutedEventArgs e)
        {
            searchSelectorView.Visibility = Visibility.Hidden;
            categorySelectorView.Visibility = Visibility.Visible;
        }

        private void OpenDetail(long productionUid)
        {
            PeltaLin.Domain.Objects.ProductionProduct productionProduct = ((IProductionProductRepository)new ProductionProductRepository()).GetProductionProduct(productionUid);
            // A null record, or a record without its Product, stops here with a message asking for
            // a manual sync, and no dialog opens.
            if (productionProduct == null || productionProduct.Product == null)
            {
                PeltaLin.UIKit.Controls.MessageBox.Show(Window.GetWindow(this), "生产制作配置或商品尚未同步，请手动同步后重试。".Localize("PeltaLin.ProductModule"), "系统消息".Localize("PeltaLin.ProductModule"), PeltaLin.UIKit.Controls.MessageBoxButton.OK);
                return;
            }

            INavigationWindowService navigationWindow;
            // The record is wrapped first in an entry view model and then in a page view model,
            // and the detail page is shown as a dialog owned by this page's window.
            PeltaLin.UIKit.Controls.NavigationWindowService.ShowDialogWindow(new ProductionProductDetailPage(new ProductionProductViewModel(new ProductionProductEntryViewModel(productionProduct))), Window.GetWindow(this), out navigationWindow);
        }

        private void Back_Click(object sender, RoutedEventArgs e)
        {
            base.NavigationWindowService.CloseWindow();
        }

        private void Page_Unloaded(object sender, RoutedEventArgs e)
        {
            if (categorySelectorView != null)
            {
                categorySelectorView.GotoSearchProductView -= this.Category_GotoSearch;
            }
            if (searchSelectorView != null)
            {
                searchSelectorView.GotoProductCategroySelectorView -= this.Search_GotoCategory;
            }
            if (categorySelector != null)
            {
                categorySelector.Handler = null;
            }
            if (searchSelector != null)
            {
                searchSelector.Handler = null;
            }
            // This removes both selector views from the page; together with the handler resets
            // above, it drops the links between the selectors and this page.
            ProductSelectorHost.Children.Clear();
            this.Unloaded -= Page_Unloaded;
        }

        private sealed class ProductionProductHandler : IProductHandler
        {
            private readonly ProductionProductPage page;

            public ProductionProductHandler(ProductionProductPage page)
            {
                this.page = page;
            }

            public void OnSelected(ProductSelectorFunctionEntry functionEntry, ProductSelectorEntry entry, NodeSelectedResult productSelected)
            {
                // Only a ProductionProductSelectedResult with a positive ProductionUid opens a
                // detail; other result types, or a uid of 0 or less, are ignored.
                if (productSelected is ProductionProductSelectedResult productionResult && productionResult.ProductionUid > 0)
                {
                    page.OpenDetail(productionResult.ProductionUid);
                }
            }

            public void OnRemoved(ProductSelectorFunctionEntry functionEntry, ProductSelectorEntry entry, NodeSelectedResult productSelected)
            {
            }

            public bool OnSearchKeyChanged(string keyword)
            {
                return false;
            }
        }
    }
}
