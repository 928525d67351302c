/*
 * Drives the page where the customer scans a QR code shown on the customer display. On load, the
 * page binds its QRCodeImage property one way to the payment view model's image, pushes any image
 * it already has to the customer screen, and starts payment. Each later image change goes through
 * the property callback: a new image is sent to the customer screen and restarts a 10-second timer
 * for the close button, and a null image hides the screen. OnSetPageData must run before the
 * manual-confirm button is used, because it builds the process that button executes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Newtonsoft.Json;
using PeltaLin.UIKit.Commands;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.Domain.Events;
using System.Windows.Media.Imaging;
using System.Windows.Data;
using PeltaLin.Domain;
using System.Threading.Tasks;
using System.Threading;
using System.Runtime.CompilerServices;
using System.Windows.Threading;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// 第三方客扫支付页面 - 代码部分
    /// </summary>
    public partial class ThirdPayCustomerScanCodeMultiPaymentPage
    {
        /// <summary>
        /// Registered with a null default and a change callback, so every value the binding
        /// delivers reaches the callback; a null value clears the customer screen instead of
        /// showing it.
        /// </summary>
        public static readonly DependencyProperty QRCodeImageProperty = DependencyProperty.Register("QRCodeImage", typeof(BitmapImage), typeof(ThirdPayCustomerScanCodeMultiPaymentPage), new PropertyMetadata(null, QRCodeImagePropertyChangedCallback));

        /// <summary>
        /// QRCode图片。
        /// </summary>
        public BitmapImage QRCodeImage
        {
            get { return (BitmapImage)GetValue(QRCodeImageProperty); }
            set { SetValue(QRCodeImageProperty, value); }
        }

        #region 私有成员
        
        private bool _hasReceivedPayResut;
        private IManuallyConfirmPaymentProcess _manuallyConfirmPaymentProcess;
        private string _paySessionId;

        #endregion

        #region 公开方法

        /// <summary>
        /// 初始化 ThirdPayCustomerScanCodeMultiPaymentPage 类的新实例。
        /// </summary>
        public ThirdPayCustomerScanCodeMultiPaymentPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// QRCode图片改变时执行的操作。
        /// </summary>
        /// <param name="d">依赖于d属性的对象</param>
        /// <param name="e">依赖属性更改的事件参数</param>
        private static void QRCodeImagePropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The callback is static, so it recovers the page instance from d before touching
            // instance state.
            if (d is ThirdPayCustomerScanCodeMultiPaymentPage view)
            {
                // Any value that is not a BitmapImage, null included, falls to the else branch and
                // clears the customer screen.
                if (e.NewValue is BitmapImage qrCodeImage)
                {
                    // The close-button timer is restarted before the image is pushed, so each new
                    // code gives the customer a fresh 10-second window.
                    view.OnQRCodeImageShown();
                    view.DisplayQRCodeImageOnCustomerScreen();
                }
                else
                {
                    view.ClearQRCodeImageOnCustomerScreen();
                }
            }
        }

        /// <summary>
        /// 设置当前付款。
        /// </summary>
        /// <param name="currentPayment">当前付款</param>
        protected override void OnSetPageData(ISinglePayment currentPayment)
        {
            base.OnSetPageData(currentPayment);
            // Built from the payment's own view-model controller; ManualCompletePaymentClick calls
            // Execute on this field, so the page data has to be set first.
            _manuallyConfirmPaymentProcess = new ManuallyConfirmPaymentProcessViewModel(currentPayment, currentPayment.PaymentViewModel.Controller);
        }
        #endregion

        #region 私有方法

        /// <summary>
        /// 页面加载时执行的操作。
        /// </summary>
        protected override void OnPageLoaded()
        {
            Binding binding = new Binding();
            // The path text is "PaymentViewModel.QRCodeImage"; no Source is set, so WPF resolves
            // it against the page's DataContext, and OneWay means the page never writes an image
            // back to the view model.
            binding.Path = new PropertyPath($"{nameof(CurrentPayment.PaymentViewModel)}.{nameof(ThirdPayCustomerScanCodePaymentViewModel.QRCodeImage)}");
            binding.Mode = BindingMode.OneWay;
            this.SetBinding(QRCodeImageProperty, binding);

            // Pushes an image the view model may already hold; if there is none, or the page is
            // not loaded, the customer screen is cleared instead.
            DisplayQRCodeImageOnCustomerScreen();

            // Payment starts only after the binding exists, so an image produced by the payment
            // reaches the page through the callback.
            CurrentPayment.PayAsync();
        }

        /// <summary>
        /// 页面卸载时执行的操作。
        /// </summary>
        protected override void OnPageUnloaded()
        {
            base.OnPageUnloaded();

            ClearQRCodeImageOnCustomerScreen();
        }

        /// <summary>
        /// 当展示二维码时的事件处理程序。
        /// </summary>
        private void OnQRCodeImageShown()
        {
            // A fresh id on every image invalidates any 10-second task still pending from an
            // earlier image.
            _paySessionId = Guid.NewGuid().ToString();

            if (CurrentPayment != null && CurrentPayment.IsPaying)
            {
                // Invoke runs the block on the UI thread and waits for it, because the button
                // calls below touch UI elements.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    // If the transaction was already exited, the close button appears at once and
                    // no timer is started.
                    if (CurrentPayment.HasExitedTransaction)
                    {
                        ShowCloseButton();
                    }
                    else
                    {
                        HideCloseButton();
                        Task.Factory.StartNew(new Action(() =>
                        {
                            // The id is read when the task starts and compared after the wait; if
                            // a newer image replaced the field, this task exits and only the
                            // newest timer can show the button.
                            var sessionId = _paySessionId;
                            // Blocks a thread-pool thread for 10 000 ms rather than the UI thread.
                            Thread.Sleep((int)TimeSpan.FromSeconds(10).TotalMilliseconds);
                            if (sessionId != _paySessionId)
                            {
                                return;
                            }
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                ShowCloseButton();
                            }));
                        }));
                    }
                }));
            }
        }

        /// <summary>
        /// 收到支付结果时执行的操作。
        /// </summary>
        protected override void OnPayResultReceived()
        {
            // After a Paid result has been seen, later results are ignored until
            // OnPaymentOperationCompleted resets the flag.
            if (_hasReceivedPayResut)
            {
                return;
            }

            // Only a Paid status sets the flag; any other status leaves it false, so the next
            // result is checked again.
            if (CurrentPayment.PaymentViewModel.Payment.PayStatus == PeltaLin.Domain.Objects.PayStatus.Paid)
            {
                _hasReceivedPayResut = true;
            }
        }

        /// <summary>
        /// 支付操作完成时处理。
        /// </summary>
        /// <param name="paymentOperation">支付操作</param>
        /// <param name="isSuccess">是否成功</param>
        protected override void OnPaymentOperationCompleted(PaymentOperation paymentOperation, bool isSuccess)
        {
            // Resetting here lets the next payment operation record its own result.
            _hasReceivedPayResut = false;

            if (CurrentPayment != null && !CurrentPayment.IsPaying)
            {
                ShowCloseButton();
            }
        }

        /// <summary>
        /// 重试按钮点击事件
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">事件数据</param>
        private void RetryClick(object sender, RoutedEventArgs e)
        {
            // Retry restarts payment only from the Canceled state; clicks in any other state do
            // nothing.
            if (CurrentPayment != null && CurrentPayment.PayStatus == PayStatus.Canceled)
            {
                CurrentPayment.PayAsync();
            }
        }

        private void ClearQRCodeImageOnCustomerScreen()
        {
            // Sends a ShowAdText Hide event with no payload; every path that removes the QR code
            // from the customer display uses this call.
            CustomerDisplayModuleEvent.Current.RaiseEvent(new CustomerDisplayModuleArgs(EventOperateType.ShowAdText, EventAction.Hide, null, null, 0, null));
        }

        private void DisplayQRCodeImageOnCustomerScreen()
        {
            // The image is sent only when the page is loaded, the view model is the customer-scan
            // type and it holds an image; failing any check clears the screen.
            if (IsLoaded)
            {
                if (CurrentPayment?.PaymentViewModel is ThirdPayCustomerScanCodePaymentViewModel viewModel)
                {
                    if (viewModel?.QRCodeImage != null)
                    {
                        // The picture comes from the payment's GetQRCCode rather than from the
                        // bound BitmapImage, along with the payment name and PayableAmount; the
                        // early return skips the clear below.
                        CustomerDisplayModuleEvent.Current.RaiseEvent(new CustomerDisplayModuleArgs(paymentQRCode: string.Empty, paymentMethod: viewModel.PaymentName, image: (viewModel.Payment as IQRCCodePayment).GetQRCCode(), screenQRTotalAmount: viewModel.PayableAmount));
                        return;
                    }
                }
            }

            ClearQRCodeImageOnCustomerScreen();
        }

        private void ManualCompletePaymentClick(object sender, RoutedEventArgs e)
        {
            // Clicks are ignored while the button is fully transparent, so a hidden button cannot
            // confirm payment.
            if ((sender as FrameworkElement)?.Opacity > 0)
            {
                var errorMsg = string.Empty;
                // On failure, a message box appears only if Execute returned text; a failure with
                // an empty message is silent.
                if (!_manuallyConfirmPaymentProcess.Execute(out errorMsg))
                {
                    if (!string.IsNullOrEmpty(errorMsg))
                    {
                        UIKit.Controls.MessageBox.OKShow(Window.GetWindow(this), errorMsg, "提示".Localize());
                    }
                }
            }        
        }
        #endregion
    }
}
