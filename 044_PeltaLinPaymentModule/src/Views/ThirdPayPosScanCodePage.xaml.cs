/*
 * Collects a payment code for a third-party payment and closes once one is obtained, leaving it in
 * ScanCode. A code can come from the scan text box, from the manual-entry page with its on-screen
 * keyboard, or from a face-pay request whose result gets a "facecode:" prefix. On load it also
 * starts a background touch-pay scan when the service is enabled and the payment, or any item of
 * an aggregate package, supports it. _obtainedScanCode records whether a code was captured, and if
 * it is still unset on close, the touch-pay session is stopped. Without SetPageData before load,
 * none of this is started.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.PaymentModule.Implementations;
using PeltaLin.UIKit.Behaviors;
using PeltaLin.UIKit.Commands;
using PeltaLin.UIKit.Controls;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using PeltaLin.PaymentModule.Properties;
using Keyboard = System.Windows.Input.Keyboard;
using PeltaLin.UIKit;

namespace PeltaLin.PaymentModule.Views
{
    public partial class ThirdPayPosScanCodePage : WindowPage
    {
        /// <summary>
        /// Resolved once per page from ObjectsContainer; used both to start the touch-pay scan and
        /// to stop it on close.
        /// </summary>
        private readonly IAlipayTouchPaymentService _alipayTouchPaymentService = ObjectsContainer.GetObject<IAlipayTouchPaymentService>(false);

        /// <summary>
        /// Holds the title bar height while the bar is hidden; null means the bar is shown at its
        /// own height.
        /// </summary>
        private Double? _titleBarHeight;
        /// <summary>
        /// 本次采集到了收款条码
        /// </summary>
        private bool _obtainedScanCode;
        /// <summary>
        /// Kept alongside DataContext because the touch-pay code reads Payment and Context from it.
        /// </summary>
        private PaymentViewModel _paymentViewModel;
        public ThirdPayPosScanCodePage()
        {
            InitializeComponent();
            // Cancel on the on-screen keyboard switches back to the other page rather than closing
            // the window.
            KeyboardCtrl.CancelCommand = new RelayCommand(() =>
            {
                SwitchPage();
            });
            // Confirm submits the manual-entry box as if Enter had been pressed in it; the null
            // event args are never read.
            KeyboardCtrl.ConfirmCommand = new RelayCommand(() =>
            {
                PaymentCodeTextBoxPressEnter(ManualInputPaymentCodeTextBox, null);
            });
            // Close-button clicks are only logged here; the work done on close happens in
            // OnWindowClosed.
            this.AddHandler(WindowStateButtonBar.CloseButtonClickEvent, new RoutedEventHandler((s, e) =>
            {
                Logger.Info(LogBuilder.Create((DataContext as PaymentViewModel)?.PaymentPageViewModel)
                    .AddUIBehavior(this.GetType().Name + ".CloseButton", "Click")
                    .AddMessage("关闭窗口"));
            }));
        }

        public string ScanCode { get; set; }

        public void SetPageData(PaymentViewModel paymentViewModel)
        {
            // The null-conditional means a null view model gives a null title and clears the
            // stored model.
            Title = paymentViewModel?.PaymentName;
            this.DataContext = paymentViewModel;
            _paymentViewModel = paymentViewModel;
        }

        private void SwitchPageClick(object sender, RoutedEventArgs e)
        {
            SwitchPage();
        }
        private void SwitchPage()
        {
            // The branch below tests Page2, not Page1: while Page2 shows, the manual box is
            // emptied and focused and the title bar is hidden; otherwise focus returns to the scan
            // box and the bar comes back.
            Page1.Visibility = Page1.Visibility == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
            if (Page2.Visibility == Visibility.Visible)
            {
                ManualInputPaymentCodeTextBox.Text = "";
                Keyboard.Focus(ManualInputPaymentCodeTextBox);
                HideTitleBar();
            }
            else
            {
                Keyboard.Focus(ScanCodeTbx);
                ShowTitleBar();
            }
        }

        private void PaymentCodeTextBoxPressEnter(object sender, EventArgs e)
        {
            TextBox textBox = sender as TextBox;
            // Read-only boxes are ignored entirely, including the refocus at the end.
            if (null != textBox && !textBox.IsReadOnly)
            {
                if (!string.IsNullOrEmpty(textBox.Text))
                {
                    Logger.Info(LogBuilder.Create((DataContext as PaymentViewModel).PaymentPageViewModel)
                      .AddUIBehavior(this.GetType().Name, textBox == ManualInputPaymentCodeTextBox? "ManualInputCode":"InputCode")
                      .AddScanCodeMessage(textBox.Text));
                }

                // ScanCode is overwritten even by empty text. Only non-empty text counts the scan,
                // clears the box, marks the code obtained and closes the window; empty input just
                // keeps focus in the box.
                ScanCode = textBox.Text;
                if (!string.IsNullOrEmpty(ScanCode))
                {
                    DataReportServicesFactory.DataReportService.ReportCounter(DataReportKey.InputScanCount, 1);
                    textBox.Text = "";
                    _obtainedScanCode = true;
                    CloseWindow();
                }
                Keyboard.Focus(textBox);
            }
        }

        protected void HideTitleBar()
        {
            // Saving only when nothing is saved yet makes repeated hides harmless; a second hide
            // would otherwise store 0 and the real height would be lost.
            if (!_titleBarHeight.HasValue)
            {
                _titleBarHeight = TitleBarHeight;
                TitleBarHeight = 0;
            }
        }

        protected void ShowTitleBar()
        {
            // Restores the saved height and clears it so the next hide saves afresh; calling this
            // while the bar is shown does nothing.
            if (_titleBarHeight.HasValue)
            {
                TitleBarHeight = _titleBarHeight.Value;
                _titleBarHeight = null;
            }
        }

        protected override void OnLoaded()
        {
            base.OnLoaded();
            // Only the scan-code view model triggers the voice prompt, the face code and touch
            // pay; any other DataContext just logs the load.
            ThirdPayPosScanCodePaymentViewModel paymentViewModel = DataContext as ThirdPayPosScanCodePaymentViewModel;
            if (paymentViewModel != null)
            {
                paymentViewModel.PlayMessageOfPromptCustomerToPay();
                //此处请求创建 FaceCode
                GetFaceCode();
                GetTouchPayScanCode();
            }
            Logger.Info(LogBuilder.Create((DataContext as PaymentViewModel)?.PaymentPageViewModel)
                .AddUIBehavior(this.GetType().Name, "Loaded"));
        }

        /// <summary>
        /// 生成人脸识别码
        /// </summary>
        private void GetFaceCode()
        {
            var payment = (DataContext as ThirdPayPosScanCodePaymentViewModel);
            if (payment == null) { return; }

            // A null task means no face-pay request was started, and the page waits for the other
            // inputs.
            var fc=payment.StartFacePay();
            if (fc!=null)
            {
                // The continuation may run off the UI thread, which is why CloseWindow goes
                // through Dispatcher.Invoke below.
                fc.ContinueWith(t =>
                {
                    // Cancelled, failed or null results are dropped silently, leaving the keyboard
                    // and touch paths open.
                    if (t.IsCanceled || t.IsFaulted)
                    {
                        return;
                    }

                    var r = t.Result;
                    if (r == null)
                    {
                        return;
                    }

                    if (r.Status == ResponseStatus.Succeeded)
                    {
                        // The "facecode:" prefix marks this ScanCode as coming from face pay
                        // rather than from a text box.
                        ScanCode = "facecode:" + r.Data.faceCodeText;
                        _obtainedScanCode = true;
                        Dispatcher.Invoke(new Action(() =>
                        {
                            CloseWindow();
                        }));
                    }
                    else
                    {
                        r.GetMessage();
                    }
                });
            }
        }

        protected override void OnWindowClosed()
        {
            base.OnWindowClosed();
            // Touch pay is stopped only when no code was captured and the service is enabled and
            // supports this payment; the stop call is not awaited.
            if (!_obtainedScanCode)
            {
                //如果未采集到收款码,则取消触屏收款
                if (_alipayTouchPaymentService.IsTouchPayEnabled() && _alipayTouchPaymentService.IsTouchPaymentSupported(_paymentViewModel.Payment))
                {
                    _alipayTouchPaymentService.StopTouchPayAsync();
                }
            }
            // The two recorders' pressed-key details are logged on every close, whether or not a
            // code was captured.
            Logger.Info(LogBuilder.Create((DataContext as PaymentViewModel).PaymentPageViewModel)
                .AddUIBehavior(this.GetType().Name, "Recorder1")
                .AddMessage(Recorder1.PressedKeysInfo));
            Logger.Info(LogBuilder.Create((DataContext as PaymentViewModel).PaymentPageViewModel)
                .AddUIBehavior(this.GetType().Name, "Recorder2")
                .AddMessage(Recorder2.PressedKeysInfo));
            Logger.Info(LogBuilder.Create((DataContext as PaymentViewModel)?.PaymentPageViewModel)
                .AddUIBehavior(this.GetType().Name, "Closed"));
        }

        #region 处理触屏支付的数据
        /// <summary>
        /// 如果收款是第三方,且接了聚合,使用当前输入的收款码,生成触屏收款的条码,调用第三方收款接口实现聚合收款
        /// </summary>
        private void GetTouchPayScanCode()
        {
            bool success = false;
            var message = string.Empty;
            bool useCustomerPay;
            string tradeNo;
            // Reset at the start so a flag left from an earlier load cannot skip the stop in
            // OnWindowClosed.
            _obtainedScanCode = false;
            var payment = _paymentViewModel?.Payment;
            if (payment == null)
            {
                return;
            }

            if (!_alipayTouchPaymentService.IsTouchPayEnabled())
            {
                return;
            }

            //非组合支付，且不支持触屏支付播报
            if (!(payment is AggregatePaymentPackage))
            {
                if (!_alipayTouchPaymentService.IsTouchPaymentSupported(payment))
                {
                    return;
                }
            }
            //组合支付且所有支付方式均不支持触屏支付播报
            else
            {
                bool flag = false;
                var payments = (payment as AggregatePaymentPackage).GetPayments();
                foreach (var item in payments)
                {
                    if (_alipayTouchPaymentService.IsTouchPaymentSupported(item))
                    {
                        flag = true;
                        break;
                    }
                }
                if (!flag)
                {
                    return;
                }
            }

            tradeNo = _paymentViewModel.Context.GetOrderTradeNo();
            // Customer pay is used when there is no customer or the customer's UId is 0.
            useCustomerPay = _paymentViewModel.Context.Customer == null || _paymentViewModel.Context.Customer.UId == 0;

            //开启线程进行扫码操作
            Task.Factory.StartNew(() =>
            {
                success = _alipayTouchPaymentService.GetScanCodeByTouch(payment.PayAmount, tradeNo, useCustomerPay, ref message);
            });
        }
        #endregion
    }
}
