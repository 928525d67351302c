/*
 * Two windows for binding UHF RFID tags to products. UhfRFIDBindPage sets up the
 * productSelectorView declared in its XAML, with the same filters as BindPage and pass-product
 * search also disabled. Its handler opens UhfRFIDBindDetail for the chosen product. The detail
 * window builds its view model from the product and selector and starts continuous RFID basket
 * reading once loaded, routing data to the view model. It raises a stop event on unload. Cancel,
 * or a confirm that succeeds, disposes the view model's RFID resources and then closes the window.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.ProductModule.Views.Controls;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using PosTouch;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using PeltaLin.ProductModule.ViewModels.RFIDBinding;

namespace PeltaLin.ProductModule.Views.RFIDBinding
{
    /// <summary>
    /// UhfRFIDBindDetail.xaml 的交互逻辑
    /// </summary>
    public partial class UhfRFIDBindDetail : WindowEx
    {
        /// <summary>
        /// Created in the constructor; its RFID resources are released in CloseWindow.
        /// </summary>
        UhfRFIDBindDetailViewModel viewModel;
        public UhfRFIDBindDetail(Product product, ProductSelector productSelector)
        {
            InitializeComponent();
            this.viewModel = new UhfRFIDBindDetailViewModel(product, productSelector);
            // DataContext赋值时会触发ProductImagePath变更通知的处理，但是要等到控件Loaded事件发生才能获取ProductImageCtrl
            ProductImageLoader loader = new ProductImageLoader();
            // The image control is passed in directly with the view model's current image path.
            loader.CheckProductImagePath(this.ProductImageCtrl, ProductType.Product, viewModel.ProductImagePath);
        
            base.DataContext = viewModel;
            // Reading starts only after Loaded. The stop handler is registered inside this task,
            // so a stop event is raised only if a start event was raised first.
            this.ExecuteOneTimeTaskOnControlLoaded(() =>
            {
                var extDeviceEvent = new ExtDeviceModuleEvent();
                var extDeviceArgs = new ExtDeviceModuleArgs(ExtDeviceEventAction.RFIDBasketReadContinue);
                // Basket reads are delivered to the view model's RFIDData.
                extDeviceArgs.GetRFIDBasketDataAction = this.viewModel.RFIDData;
                extDeviceEvent.RaiseEvent(extDeviceArgs);

                this.ExecuteOneTimeTaskOnControlUnloaded(() =>
                {
                    var unsubscribeEvent = new ExtDeviceModuleEvent();
                    var unsubscribeArgs = new ExtDeviceModuleArgs(ExtDeviceEventAction.RFIDBasketReadStop);
                    // The stop request clears the data callback instead of passing RFIDData.
                    unsubscribeArgs.RFIDDataCallBackAction = null;
                    unsubscribeEvent.RaiseEvent(unsubscribeArgs);
                });
            });
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            CloseWindow();
        }

        private void CloseWindow()
        {
            // The view model releases its RFID resources before the window closes.
            this.viewModel.RFIDDispose();
            this.Close();
        }

        private void ConfirmBindButton_Click(object sender, RoutedEventArgs e)
        {
            // A false result keeps the window open so the user can retry or cancel.
            var result = this.viewModel.ConfirmBindCommand();
            if (result)
            {
                CloseWindow();
            }
        }
    }

    public partial class UhfRFIDBindPage : WindowEx
    {
        public UhfRFIDBindPage()
        {
            // InitializeComponent must run first, because it creates the productSelectorView that
            // the handler below captures.
            InitializeComponent();
            ProductSelectorViewSetting setting = new ProductSelectorViewSetting
            {
                EnableShowCreateCategoryNode = false,
                EnableShowCreateProductNode = false,
                EnableShowPassProductCategoryNode = false,
                EnableShowPromotionComboNode = false,
                EnableMergeMultiSpecProduct = false,
                EnableShowNullBarcodeProductNode = false,
                SearchPromotionComboEnabled = false,
                SearchPassProductEnabled = false,
                StartMode = ProductSelectorMode.Standard,
                ProductHandler = new RFIDProductHandler(productSelectorView)
            };
            // Cell sizes come from a custom converter, which BindPage does not set.
            productSelectorView.ItemSizeConverter = new ProductItemCellSizeConverter();
            productSelectorView.SetProductHandler(setting);
        }

        /// <summary>
        /// Repeats BindPage's handler rules but opens UhfRFIDBindDetail.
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
                if (productSelected.NodeType.Equals("Product") && productSelected is ProductSelectedResult)
                {
                    IEnumerable<Product> products = (productSelected as ProductSelectedResult).Products;
                    if (products != null && products.Count() > 0)
                    {
                        var productSelector = productSelectorView.DataContext as ProductSelector;
                        // Only the first selected product is used, as in BindPage.
                        var product = products.ToList()[0];
                        IProductRepository productRepository = ObjectsContainer.GetObject<IProductRepository>();
                        var dialogService = InstanceFactory.Current.GetInstance<IMessageController>();
                        // Current-price products are rejected before weighing products, so a
                        // product that is both gets only this alert.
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

                        Window bindDetail = new UhfRFIDBindDetail(product, productSelector);
                        bindDetail.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                        bindDetail.SetOwner(Window.GetWindow(productSelectorView));
                        // Blocks until the detail window closes.
                        bindDetail.ShowDialog();
                    }
                }
            }
        }
    }
}
