/*
 * Hosts a product selector in search mode so the user can pick a product to put on the AIEventArgs
 * given to the constructor. The constructor builds the selector and turns off its extra nodes. It
 * then hands the selector an AIReplaceProductHandler holding the selector, those event args and
 * this window. When a product node is chosen, the handler stores the first product as
 * CurrentProduct and closes the window. A missing product, or one whose uId is not above zero,
 * raises a localized alert instead and leaves the window open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.ProductModule.Views.AI.ReplaceViews
{
    /// <summary>
    /// ReplaceProductWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ReplaceProductWindow : WindowEx
    {
        private AIEventArgs _aiEventArgs = null;
        /// <summary>
        /// Created in the constructor and placed in productSelectorGrid; the handler gets this same
        /// instance.
        /// </summary>
        private ProductSelectorView productSelectorView;
        public ReplaceProductWindow(PeltaLin.ProductModule.ViewModels.ReplaceProductViewModel replaceProductViewModel, AIEventArgs aIEventArgs)
        {
            InitializeComponent();
            this.DataContext = replaceProductViewModel;
            _aiEventArgs = aIEventArgs;
            productSelectorView = new ProductSelectorView();
            // Disables category, product-creation, promotion-combo and null-barcode nodes, combo
            // search and multi-spec merging, and opens straight in search mode.
            var productSelectorViewSetting = new ProductSelectorViewSetting
            {
                EnableShowCreateCategoryNode = false,
                EnableShowCreateProductNode = false,
                EnableShowPassProductCategoryNode = false,
                EnableShowPromotionComboNode = false,
                EnableMergeMultiSpecProduct = false,
                EnableShowNullBarcodeProductNode = false,
                SearchPromotionComboEnabled = false,
                StartMode = ProductSelectorMode.SearchProductSelector,
                ProductHandler = new AIReplaceProductHandler(productSelectorView, aIEventArgs, this)
            };
            productSelectorView.SetProductHandler(productSelectorViewSetting);
            productSelectorGrid.Children.Add(productSelectorView);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Only OnSelected acts; OnRemoved ignores removals and OnSearchKeyChanged always returns
        /// false.
        /// </summary>
        public class AIReplaceProductHandler : IProductHandler
        {
            private ProductSelectorView _productSelectorView;
            private AIEventArgs _aiEventArgs;
            private ReplaceProductWindow _replaceProductWindow;
            public AIReplaceProductHandler(ProductSelectorView productSelectorView, AIEventArgs aiEventArgs, ReplaceProductWindow replaceProductWindow)
            {
                _productSelectorView = productSelectorView;
                _aiEventArgs = aiEventArgs;
                _replaceProductWindow = replaceProductWindow;
            }

            public void OnRemoved(ProductSelectorFunctionEntry functionEntry, ProductSelectorEntry entry, NodeSelectedResult productSelected)
            {

            }

            public bool OnSearchKeyChanged(string keyword)
            {
                return false;
            }

            public void OnSelected(ProductSelectorFunctionEntry functionEntry, ProductSelectorEntry entry, NodeSelectedResult productSelected)
            {
                // Any other node type, or a result that is not a ProductSelectedResult, is ignored
                // silently and the window stays open.
                if (productSelected.NodeType.Equals("Product") && productSelected is ProductSelectedResult)
                {
                    var targetProduct = productSelected as ProductSelectedResult;
                    IEnumerable<Product> products = targetProduct.Products;
                    // A null or empty product list does nothing, so the user can keep searching.
                    if (products != null && products.Count() > 0)
                    {
                        var context = _productSelectorView.DataContext;
                        // Only the first product counts; if the result carries three products, the
                        // other two are dropped.
                        var currentProduct = products.ToList()[0];
                        // A product with uId 0 or below fails this check and falls to the alert
                        // branch below.
                        if (currentProduct != null && currentProduct.uId > 0)
                        {
                            _aiEventArgs.CurrentProduct = currentProduct;
                            _replaceProductWindow.Close();
                        }
                        else
                        {
                            var message = InstanceFactory.Current.GetInstance<PeltaLin.UIKit.Controls.IMessageController>();
                            // The alert is owned by this dialog rather than by another window.
                            message.SetOwner(_replaceProductWindow);
                            message.Alert("请选择商品".Localize());
                            return;
                        }
                    }

                }
            }
        }
    }
}
