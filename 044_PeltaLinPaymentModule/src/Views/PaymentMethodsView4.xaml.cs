/*
 * Shows payment or refund method toggle buttons through the base view with fixed spacing and
 * button size, and merges an extra color dictionary while refund methods exist. A button click
 * logs the chosen method. It stops before selection for one scan-code payment on the PIN-free
 * entrance; otherwise it runs the item's SelectCommand.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.PaymentModule.Implementations;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// PaymentMethodsView4.xaml 的交互逻辑
    /// </summary>
    public partial class PaymentMethodsView4 : OperateMethodsViewBase
    {
        /// <summary>
        /// Loaded once in the constructor; the same instance is then added to and removed from the
        /// merged dictionaries on each update.
        /// </summary>
        ResourceDictionary _resource;

        public PaymentMethodsView4()
        {
            // Set before InitializeComponent, so any value the XAML assigns to these properties on
            // this element replaces them.
            SetValue(PaymentOptions.ColumnSpacingProperty, 8.0);
            SetValue(PaymentOptions.PaymentMethodButtonWidthProperty, 160.0);
            SetValue(PaymentOptions.PaymentMethodButtonHeightProperty, 40.0);

            InitializeComponent();
            _resource = new ResourceDictionary();
            _resource.Source = new Uri($"pack://application:,,,/PeltaLin.PaymentModule;component/Views/PaymentDetail/Colors.xaml", UriKind.Absolute); ;
        }

        protected override void OnOperateMethodDatasUpdated(ObservableCollection<OperateMethodData> operateMethodDatas)
        {
            // Removing first keeps the dictionary from being merged twice across repeated updates;
            // removing an instance that is not present does nothing.
            Resources.MergedDictionaries.Remove(_resource);
            if (RefundMethods != null && RefundMethods.Any())
            {
                Resources.MergedDictionaries.Add(_resource);
            }
            base.OnOperateMethodDatasUpdated(operateMethodDatas);
        }

        private void PaymentMethodButtonClick(object sender, RoutedEventArgs e)
        {
            var toggleButton = sender as ToggleButton;
            var operateMethodData = toggleButton?.DataContext as OperateMethodData;
            if (operateMethodData == null) return;
            var paymentViewModel = operateMethodData.DataSource as PaymentViewModel;
            if (paymentViewModel != null)
            {
                Logger.Info(LogBuilder.Create(paymentViewModel.PaymentPageViewModel)
                    .AddUIBehavior(GetType().Name + "." + paymentViewModel.PaymentName + "按钮", "Click")
                    .AddDescriptionTag("支付按钮")
                    .AddDescriptionTag(paymentViewModel.PaymentPageViewModel.UseSinglePaymentMode ? "单一支付" : "组合支付"));

                //无密支付通道更换
                if (paymentViewModel.PaymentPageViewModel.Entrance == PaymentEntrance.ScanCodeWithoutPin)
                {
                    // A ThirdPayPosScanCode payment on this entrance shows a controller message
                    // and returns before SelectCommand, so that method is never selected here.
                    if ((paymentViewModel as ThirdPayPosScanCodePaymentViewModel)?.Payment is ThirdPayPosScanCode)
                    {
                        paymentViewModel.PaymentPageViewModel.Controller.ShowMessage("当前支付通道需升级，请联系400-000-0000".Localize());
                        return;
                    }
                }
            }
            else
            {
                var refundViewModel = (toggleButton?.DataContext as OperateMethodData)?.DataSource as RefundViewModel;
                if (refundViewModel != null)
                {
                    Logger.Info(LogBuilder.Create(refundViewModel.PaymentPageViewModel)
                        .AddUIBehavior(GetType().Name + "." + refundViewModel.PaymentName + "按钮", "Click")
                        .AddDescriptionTag("退款按钮"));
                }
            }
            // Reached for refunds, for permitted payments, and for a data source that is neither
            // view model, which is selected without logging.
            operateMethodData.SelectCommand.Execute(null);
        }
    }
}
