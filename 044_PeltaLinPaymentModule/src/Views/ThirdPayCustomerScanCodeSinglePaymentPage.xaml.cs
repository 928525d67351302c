/*
 * Runs the customer-scan payment page: on load it binds the QRCodeImage dependency property
 * one-way to the payment view model's QRCodeImage and starts payment. Each new BitmapImage in that
 * property starts a new pay session and pushes the payment's QR code to the customer display,
 * while a null value clears that display. A session hides the close button and shows it again
 * after ten seconds, unless a newer image has started another session. The manual-confirm click
 * uses a process built in OnSetPageData, so page data must be set before that click can run.
 */
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.UIKit.Controls;
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// 第三方支付，用户扫码支付界面
    /// <para>如 微信支付宝扫码收款 等 - PeltaLin.PaymentModule.Views.ReceivePayment.SinglePayment.ThirdPayCustomerScanCodeSinglePaymentPage</para>
    /// </summary>
    public partial class ThirdPayCustomerScanCodeSinglePaymentPage
	{
        /// <summary>二维码属性</summary>
        public static readonly DependencyProperty QRCodeImageProperty =
            DependencyProperty.Register(
                nameof(QRCodeImage),
                typeof(BitmapImage),
                typeof(ThirdPayCustomerScanCodeSinglePaymentPage),
                new PropertyMetadata(null, QRCodeImagePropertyChangedCallback)
            );

        /// <summary>二维码</summary>
        public BitmapImage QRCodeImage
	    {
	        get => (BitmapImage)GetValue(QRCodeImageProperty);
	        set => SetValue(QRCodeImageProperty, value);
	    }

	    /// <summary>二维码属性值改变</summary>
	    private static void QRCodeImagePropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
	    {
	        // The callback is static, so the owning page is recovered from the dependency object
	        // before its instance methods are called.
	        if (d is ThirdPayCustomerScanCodeSinglePaymentPage control)
	        {
	            // Any value that is not a BitmapImage, including null, clears the customer display
	            // instead of showing it.
	            if (e.NewValue is BitmapImage)
	            {
	                // The session is restarted before the display is updated, so the close-button
	                // timer always belongs to the image being shown.
	                control.OnQRCodeImageShown();
	                control.DisplayQRCodeImageOnCustomerScreen();
	            }
	            else
	            {
	                control.ClearQRCodeImageOnCustomerScreen();
	            }
	        }
	    }

        #region Initizlize
	    /// <summary>
	    /// Set only once a Paid status is seen, and reset in OnPaymentOperationCompleted; while it
	    /// is true, OnPayResultReceived returns at once.
	    /// </summary>
	    private bool _hasReceivedPayResut = false;
	    /// <summary>
	    /// Stays null until OnSetPageData runs; ManualCompletePaymentClick calls Execute on it
	    /// without a null check.
	    /// </summary>
	    private IManuallyConfirmPaymentProcess _manuallyConfirmPaymentProcess;
        /// <summary>
        /// Token for the current QR session; the delayed task compares its captured copy with this
        /// field to learn whether a newer image has replaced its own.
        /// </summary>
        private string _paySessionId;

        /// <summary>构造函数</summary>
        public ThirdPayCustomerScanCodeSinglePaymentPage()
        {
            InitializeComponent();
        }

        /// <summary>设置页面数据</summary>
        protected override void OnSetPageData(ISinglePayment currentPayment)
        {
            base.OnSetPageData(currentPayment);
            //初始化手动确认支付流程
            _manuallyConfirmPaymentProcess = new ManuallyConfirmPaymentProcessViewModel(currentPayment, currentPayment.PaymentViewModel.Controller);
        }
        #endregion

        #region Override Method
        /// <summary>页面加载事件</summary>
        protected override void OnPageLoaded()
        {
            //绑定二维码图片
            SetBinding(QRCodeImageProperty,  new Binding { Path=new PropertyPath("PaymentViewModel.QRCodeImage"), Mode = BindingMode.OneWay });

            //显示二维码在副屏
            DisplayQRCodeImageOnCustomerScreen();
            //扫描支付方式界面加载完成后开始支付
            CurrentPayment.PayAsync();
        }

        /// <summary>页面卸载事件</summary>
        protected override void OnPageUnloaded()
        {
            base.OnPageUnloaded();

            //清除客显二维码
            ClearQRCodeImageOnCustomerScreen();
        }

        /// <summary>二维码图片显示在副屏事件</summary>
        private void OnQRCodeImageShown()
        {
            // A fresh id invalidates any timer from an earlier image: if the QR code refreshes 4
            // seconds in, the first timer wakes at 10 seconds, sees a different id and returns,
            // and the second timer shows the button at 14 seconds.
            _paySessionId = Guid.NewGuid().ToString();

            if (CurrentPayment != null && CurrentPayment.IsPaying)
            {
                // Close-button state and Style are UI properties, so the branch runs on the
                // dispatcher thread.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    // Once the transaction has exited, closing is allowed at once and no timer is
                    // started.
                    if (CurrentPayment.HasExitedTransaction)
                    {
                        ShowCloseButton();
                        return;
                    }
                    else
                    {
                        HideCloseButton();
                        // The wait runs on a pool thread so the ten-second sleep does not block
                        // the UI.
                        System.Threading.Tasks.Task.Factory.StartNew(() =>
                        {
                            // Captures the session id when the task starts; the check after the
                            // sleep compares against this copy.
                            string id = _paySessionId;
                            System.Threading.Thread.Sleep((int)TimeSpan.FromSeconds(10).TotalMilliseconds);
                            if (id != _paySessionId)
                            {
                                return;
                            }
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                ShowCloseButton();
                            }));
                        });
                    }
                }));
            }
        }

        /// <summary>支付结果返回时触发</summary>
        protected override void OnPayResultReceived()
        {
            // After a Paid result is recorded, later result notifications are ignored until the
            // operation completes.
            if (_hasReceivedPayResut) return;

            var paymentViewModel = CurrentPayment.PaymentViewModel;
            if (paymentViewModel.Payment.PayStatus == PayStatus.Paid)
            {
                _hasReceivedPayResut = true;
            }
        }

        /// <summary>支付结果已经返回到页面时触发回调</summary>
        protected override void OnPaymentOperationCompleted(PaymentOperation paymentOperation, bool isSuccess)
        {
            // Cleared on every completion so the next payment attempt can record its result again.
            _hasReceivedPayResut = false;
            if (CurrentPayment != null && !CurrentPayment.IsPaying)
            {
                // Restores the same style that ShowCloseButton uses, but leaves CanClosePage
                // unchanged.
                Style = System.Windows.Application.Current?.TryFindResource("Theme.PageEx.Style1") as Style;
            }
        }
        #endregion

        #region Events
        /// <summary>重新支付</summary>
        private void RetryClick(object sender, RoutedEventArgs e)
        {
            // Retry is offered only for a canceled payment; other states ignore the click.
            if (CurrentPayment != null && CurrentPayment.PayStatus == PeltaLin.Domain.Objects.PayStatus.Canceled)
            {
                CurrentPayment.PayAsync();
            }
        }

        #endregion

        /// <summary>清除二维码客显</summary>
        private void ClearQRCodeImageOnCustomerScreen()
        {
            // Raises a ScanPay event with null for the last two arguments, and is used whenever
            // the QR code should leave the customer display.
            CustomerDisplayModuleEvent.Current.RaiseEvent(new CustomerDisplayModuleArgs(EventOperateType.ScanPay, EventAction.ComplexPaymentChange, null, null));
        }

        /// <summary>显示二维码客显</summary>
        private void DisplayQRCodeImageOnCustomerScreen()
        {
            // When the page is not loaded, or no QR image is available yet, every path falls
            // through to clearing the display.
            if (IsLoaded)
            {
                var pVM = CurrentPayment?.PaymentViewModel as ThirdPayCustomerScanCodePaymentViewModel;
                if (pVM != null)
                {
                    if (pVM?.QRCodeImage != null)
                    {
                        // The display receives the image produced by the payment's GetQRCCode,
                        // cast to System.Drawing.Image, not the bound BitmapImage.
                        var image = (pVM.Payment as IQRCCodePayment).GetQRCCode();
                        CustomerDisplayModuleEvent.Current.RaiseEvent(new CustomerDisplayModuleArgs("", pVM.PaymentName, (Image)image, pVM.PayableAmount));
                        return;
                    }
                }
            }
            ClearQRCodeImageOnCustomerScreen();
        }

        /// <summary>手动确认支付成功</summary>
        private void ManualCompletePaymentClick(object sender, RoutedEventArgs e)
        {
            //检查button是否可见
            if (sender is FrameworkElement view && view.Opacity > 0)
            {
                // Opacity above zero stands in for visibility, so a transparent button does
                // nothing when clicked.
                string message = string.Empty;
                bool success = _manuallyConfirmPaymentProcess.Execute(out message);

                // Only a failure with a message shows a dialog; a success, or a failure with an
                // empty message, produces no feedback here.
                if (success == false && string.IsNullOrEmpty(message) == false)
                {
                    PeltaLin.UIKit.Controls.MessageBox.OKShow(Window.GetWindow(this), message, LocalizeExtensions.Localize("提示", "PeltaLin.PaymentModule"));
                    return;
                }
            }
        }

        ///<summary>隐藏关闭按钮</summary>
        private void HideCloseButton()
        {
            // CanClosePage and the Style4 theme together hide the close option; the style is only
            // swapped once the page is loaded.
            CanClosePage = false;
            if (IsLoaded)
            {
                Style = Application.Current.TryFindResource("Theme.PageEx.Style4") as Style;
            }
        }

        ///<summary>显示关闭按钮</summary>
        private void ShowCloseButton()
        {
            // Re-enables closing and switches to the Style1 theme, but only updates the style if
            // the page is loaded.
            CanClosePage = true;
            if (IsLoaded)
            {
                Style = Application.Current.TryFindResource("Theme.PageEx.Style1") as Style;
            }
        }
    }
}
