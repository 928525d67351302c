/*
 * Drives a window that binds RFID data to one product. The constructor builds an
 * RFIDBindingViewModel from the product and selector, loads the product picture into
 * ProductImageCtrl and makes the view model the DataContext. When the control first loads, the
 * constructor raises an external-device event that asks for continuous RFID basket reads and
 * passes the view model's RFIDData as the callback. Cancel, and a confirm that succeeds, both
 * close through CloseWindow.
 */
using System.Windows;
using System.Windows.Controls;
using PeltaLin.Domain.Objects;
using PeltaLin.ProductModule.ViewModels.RFIDBinding;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using PeltaLin.Domain.Events;

namespace PeltaLin.ProductModule.Views.RFIDBinding
{
    /// <summary>
    /// BindDetail.xaml 的交互逻辑
    /// </summary>
    public partial class BindDetail : WindowEx
    {
        private RFIDBindingViewModel viewModel;

        public BindDetail(Product product, ProductSelector productSelector)
        {
            InitializeComponent();
            viewModel = new RFIDBindingViewModel(product, productSelector);
            var imageHelper = new Controls.ProductImageLoader();
            // The picture lookup always uses ProductType.Normal, whatever the product's own type.
            imageHelper.CheckProductImagePath(ProductImageCtrl, PeltaLin.Domain.Objects.ProductType.Normal, viewModel.ProductImagePath);

            this.DataContext = viewModel;

            this.ExecuteOneTimeTaskOnControlLoaded(() =>
            {
                ExtDeviceModuleArgs args = new ExtDeviceModuleArgs(ExtDeviceEventAction.RFIDBasketReadContinue);
                // Read results reach the view model only through this callback.
                args.SettingRFIDDataCallBackAction = viewModel.RFIDData;
                new ExtDeviceModuleEvent().RaiseEvent(args);

                this.ExecuteOneTimeTaskOnControlUnloaded(() =>
                {
                    
                });
            });

        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.CloseWindow();
        }

        private void ConfirmBindButton_Click(object sender, RoutedEventArgs e)
        {
            // When ConfirmBindCommand returns false, the window stays open so the user can retry
            // or cancel.
            if (this.viewModel.ConfirmBindCommand())
            {
                this.CloseWindow();
            }
        }

        private void CloseWindow()
        {
            // RFIDDispose runs before Close, so RFID work tied to the view model is released on
            // both exit paths.
            this.viewModel.RFIDDispose();
            this.Close();
        }

    }
}
