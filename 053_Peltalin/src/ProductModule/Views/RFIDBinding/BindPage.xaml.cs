/*
 * Builds an RFID tag-binding page around a product selector. Category and product creation,
 * pass-product categories, promotion combos, multi-spec merging and null-barcode nodes are all
 * switched off. The page creates the selector, gives it a handler that keeps a reference to that
 * same selector, and adds the selector as its child. When a product is picked, the handler rejects
 * current-price and weighing products with an alert. Otherwise it opens a modal BindDetail window
 * for the product, centred on the selector's window.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.POSExternalDeviceServiceFramework;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using PosTouch;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace PeltaLin.ProductModule.Views.RFIDBinding
{
    public partial class BindPage
    {
        ProductSelectorView productSelectorView;

        public BindPage()
        {
            InitializeComponent();
            // The selector is created before the setting because the handler constructor needs
            // this instance.
            productSelectorView = new ProductSelectorView();
            ProductSelectorViewSetting setting = new ProductSelectorViewSetting
            {
                EnableShowCreateCategoryNode = false,
                EnableShowCreateProductNode = false,
                EnableShowPassProductCategoryNode = false,
                EnableShowPromotionComboNode = false,
                EnableMergeMultiSpecProduct = false,
                EnableShowNullBarcodeProductNode = false,
                SearchPromotionComboEnabled = false,
                StartMode = ProductSelectorMode.Standard,
                ProductHandler = new RFIDProductHandler(productSelectorView)
            };
            productSelectorView.SetProductHandler(setting);
            this.AddChild(productSelectorView);
        }

        /// <summary>
        /// Reacts only to selection; removals and search-key changes do nothing.
        /// </summary>
        public class RFIDProductHandler : IProductHandler
        {
            ProductSelectorView productSelectorView;

            public RFIDProductHandler(ProductSelectorView productSelectorView)
            {
                this.productSelectorView = productSelectorView;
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
                // Only "Product" nodes carried as a ProductSelectedResult are handled; any other
                // node type or result falls through with no effect.
                if (productSelected.NodeType.Equals("Product") && productSelected is ProductSelectedResult)
                {
                    IEnumerable<Product> products = (productSelected as ProductSelectedResult).Products;
                    if (products != null && products.Count() > 0)
                    {
                        // The selector's data context is passed on to the detail window as a
                        // ProductSelector.
                        var productSelector = productSelectorView.DataContext as ProductSelector;
                        // Only the first product is bound; a selection of three products opens the
                        // detail window for the first one alone.
                        var product = products.ToList()[0];
                        IProductRepository productRepository = ObjectsContainer.GetObject<IProductRepository>();
                        var dialogService = InstanceFactory.Current.GetInstance<IMessageController>();
                        // The current-price check runs first, so a product that is both
                        // current-price and weighed shows the current-price alert.
                        if (ProductSettingManager.GetIsCurr(product.uId))
                        {
                            dialogService.Alert(LocalizeExtensions.Localize("时价商品暂不支持绑定标签"));
                            return;
                        }
                        else if (productRepository.IsWeighProduct(product.uId))
                        {
                            dialogService.Alert(LocalizeExtensions.Localize("称重商品暂不支持绑定标签"));
                            return;
                        }

                        Window bindDetail = new BindDetail(product, productSelector);
                        bindDetail.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                        bindDetail.SetOwner(Window.GetWindow(productSelectorView));
                        // Blocks until the detail window closes, so only one binding window is
                        // open per selection.
                        bindDetail.ShowDialog();
                    }
                }
            }
        }
    }
}
