/*
 * Drives the view where the cashier scans or types the customer's payment code. Codes come from
 * the scan box, or from the manual-entry page that SwitchPage toggles, and both paths go through
 * SetScanCode. SetScanCode rejects a code while the payment is busy or AllowScanCode is false; on
 * success the handler starts PayAsync. Under a fast payment process, scanning is turned off in
 * OnSetPageData and load either pays with the stored code or shows an expiry hint. Otherwise, load
 * plays a prompt and starts a background touch-payment lookup. OnPayStarted opens a loading view
 * and a 10-second close-button timer keyed by a session id, and OnPaymentOperationCompleted closes
 * the loading view.
 */
using PeltaLin.Domain;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// ThirdPay Pos Scan Code Multi Payment View - 代码部分
    /// </summary>
    public partial class ThirdPayPosScanCodeMultiPaymentView
    {
        /// <summary>
        /// Defaults to true; when false, SetScanCode refuses every code. Fast processes set it
        /// false and back to true when the operation completes or the stored code has expired.
        /// </summary>
        public static readonly DependencyProperty AllowScanCodeProperty = DependencyProperty.Register(nameof(AllowScanCode), typeof(bool), typeof(ThirdPayPosScanCodeMultiPaymentView), new PropertyMetadata(true));

        public bool AllowScanCode
        {
            get { return (bool)GetValue(AllowScanCodeProperty); }
            set { SetValue(AllowScanCodeProperty, value); }
        }

        #region 私有字段

        /// <summary>
        /// Set once either text box gets a code accepted; on unload, touch pay is stopped only
        /// while this is still false.
        /// </summary>
        private bool _obtainedScanCode = false;

        private IManuallyConfirmPaymentProcess _manuallyConfirmPaymentProcess;
        private Window _parentWindow;
        private string _loadingViewId;
        /// <summary>
        /// Reentrancy guard shared by both Enter handlers, so one press is handled at a time.
        /// </summary>
        private bool _isPaying;
        /// <summary>
        /// Resolved from ObjectsContainer once, when the view is constructed, and used by load,
        /// unload and the touch-payment start.
        /// </summary>
        private IAlipayTouchPaymentService _alipayTouchPaymentService = ObjectsContainer.GetObject<IAlipayTouchPaymentService>(false);
        /// <summary>
        /// Replaced on each pay start, so only the latest close-button timer can act.
        /// </summary>
        private string _paySessionId;
        /// <summary>
        /// One tip view per page: it is filled in OnSetPageData and shown inside the loading view
        /// while paying.
        /// </summary>
        private PaymentStateTipView _paymentStateTipView = new PaymentStateTipView();
        #endregion


        #region 公开方法

        /// <summary>
        /// 构造函数
        /// </summary>
        public ThirdPayPosScanCodeMultiPaymentView()
        {
            InitializeComponent();

            // The on-screen keyboard's Cancel toggles pages like the back button, and Confirm
            // submits the manual box as if Enter were pressed.
            KeyboardCtrl.CancelCommand = new UIKit.Commands.RelayCommand(()=> { SwitchPage();});
            KeyboardCtrl.ConfirmCommand = new UIKit.Commands.RelayCommand(() => { ManualInputPaymentCodeTextBoxPressEnter(ManualInputPaymentCodeTextBox, null); });
        }

        protected override void OnSetPageData(ISinglePayment currentPayment)
        {
            base.OnSetPageData(currentPayment);

            // A fast process disables scanning on this view; a code captured earlier is used
            // instead.
            if (PaymentProcess is IFastPaymentProcess)
            {
                this.AllowScanCode = false;
            }

            _manuallyConfirmPaymentProcess = new ManuallyConfirmPaymentProcessViewModel(currentPayment, currentPayment.PaymentViewModel.Controller);
            _paymentStateTipView.SetData(currentPayment.PaymentViewModel);
        }
        #endregion

        #region 私有方法

        /// <summary>
        /// 页面加载时执行的操作。
        /// </summary>
        protected override void OnPageLoaded()
        {
            // The handler is detached from the previous window before the current one is looked
            // up, so loading into another window leaves nothing on the old one.
            if (_parentWindow != null)
            {
                _parentWindow.PreviewMouseUp -= PreviewMouseUpHandler;
            }
            _parentWindow = Window.GetWindow(this);
            if (_parentWindow != null) 
            {
                _parentWindow.PreviewMouseUp -= PreviewMouseUpHandler;
                _parentWindow.PreviewMouseUp += PreviewMouseUpHandler;
            }

            // Remove-then-add keeps a single RepayStarted subscription across reloads.
            CurrentPayment.RepayStarted -= RepayStartedHandler;
            CurrentPayment.RepayStarted += RepayStartedHandler;

            if (PaymentProcess is IFastPaymentProcess)
            {
                if (CurrentPayment.PaymentViewModel is ThirdPayPosScanCodePaymentViewModel fastViewModel)
                {
                    // Five seconds are taken off the expiry as a margin. With a 60 s expiry the
                    // limit is 55 s, so a code set 70 s ago shows the hint, clears the code,
                    // re-enables scanning and skips payment. If the expiry is 5 s or less, the
                    // check is skipped.
                    var expirationTimeSpan = fastViewModel.GetScanCodeExpirationTime() - TimeSpan.FromSeconds(5);
                    var now = DateTime.Now;
                    // Requiring now to be later than the set time keeps a backward clock change
                    // from counting as expiry.
                    if (fastViewModel.LastSetScanCodeTime.HasValue && expirationTimeSpan.TotalSeconds > 0 && now > fastViewModel.LastSetScanCodeTime.Value && now - fastViewModel.LastSetScanCodeTime.Value > expirationTimeSpan)
                    {
                        this.ExpirationHint.Visibility = Visibility.Visible;
                        fastViewModel.ClearScanCode();
                        AllowScanCode = true;
                        return;
                    }
                }

                // Reached when no expiry applies: payment starts straight away with the stored
                // code.
                CurrentPayment.PayAsync();
            }
            else
            {
                if (CurrentPayment.PaymentViewModel is ThirdPayPosScanCodePaymentViewModel viewModel)
                {
                    // Outside a fast process, the customer is prompted and a touch lookup runs
                    // alongside manual scanning.
                    viewModel.PlayMessageOfPromptCustomerToPay();
                    StartPaymentByTouch();
                }
            }
        }

        /// <summary>
        /// 页面卸载时执行的操作。
        /// </summary>
        protected override void OnPageUnloaded()
        {
            if (_parentWindow != null)
            {
                _parentWindow.PreviewMouseUp -= PreviewMouseUpHandler;
                _parentWindow = null;
            }
            base.OnPageUnloaded();

            CurrentPayment.RepayStarted -= RepayStartedHandler;
            // Touch pay is stopped only if no code was obtained and the service reports it is
            // enabled and supported for this payment.
            if (!_obtainedScanCode && _alipayTouchPaymentService.IsTouchPayEnabled() == true && _alipayTouchPaymentService.IsTouchPaymentSupported(this.CurrentPayment.PaymentViewModel.Payment) == true)
            {
                _alipayTouchPaymentService.StopTouchPayAsync();
            }

            // Logs the key-press records of both recorders when the view unloads.
            Logger.Info(LogBuilder.Create(this.CurrentPayment.PaymentViewModel.PaymentPageViewModel).AddUIBehavior(this.GetType().Name, nameof(Recorder1)).AddMessage(this.Recorder1.PressedKeysInfo));
            Logger.Info(LogBuilder.Create(this.CurrentPayment.PaymentViewModel.PaymentPageViewModel).AddUIBehavior(this.GetType().Name, nameof(Recorder2)).AddMessage(this.Recorder2.PressedKeysInfo));
        }

        /// <summary>
        /// 支付开始时执行的操作。
        /// </summary>
        protected override void OnPayStarted()
        {
            _paySessionId = Guid.NewGuid().ToString();

            if (CurrentPayment != null && CurrentPayment.IsPaying)
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    HideCloseButton();
                    Task.Factory.StartNew(new Action(() =>
                    {
                        var sessionId = _paySessionId;
                        Thread.Sleep((int)TimeSpan.FromSeconds(10).TotalMilliseconds);
                        if (sessionId != _paySessionId)
                        {
                            return;
                        }
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            // A view unloaded during the wait does not show the button.
                            if (!this.IsLoaded)
                            {
                                return;
                            }

                            ShowCloseButton();
                        }));
                    }));                    

                    // The id is kept so OnPaymentOperationCompleted can close this specific
                    // loading view.
                    _loadingViewId = this.LoadingView?.Show(_paymentStateTipView);

                    // Keyboard focus returns to the view after the loading view opens.
                    Keyboard.Focus(this);
                }));
            }
        }

        /// <summary>
        /// 重新支付开始时执行的操作。
        /// </summary>
        private void RepayStartedHandler(object obj, EventArgs args)
        {
            // A repay restarts the touch lookup, which also resets _obtainedScanCode.
            StartPaymentByTouch();
        }

        /// <summary>
        /// 支付操作完成时处理。
        /// </summary>
        /// <param name="paymentOperation">支付操作</param>
        /// <param name="isSuccess">是否成功</param>
        protected override void OnPaymentOperationCompleted(PaymentOperation paymentOperation, bool isSuccess)
        {
            // All clean-up waits until the payment is no longer paying; fast processes then allow
            // scanning again.
            if (CurrentPayment != null && !CurrentPayment.IsPaying )
            {
                ShowCloseButton();

                if (_loadingViewId != null)
                {
                    this.LoadingView?.Close(_loadingViewId);
                    _loadingViewId = null;
                }

                if (PaymentProcess is IFastPaymentProcess)
                {
                    this.AllowScanCode = true;
                }
            }
        }

        /// <summary>
        /// 切换页面按钮点击事件
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">事件数据</param>
        private void SwitchPageClick(object sender, RoutedEventArgs e)
        {
            SwitchPage();
        }

        private void BackClick(object sender, RoutedEventArgs e)
        {
            SwitchPage();
        }

        /// <summary>
        /// 切换页面
        /// </summary>        
        private void SwitchPage()
        {
            // Only Page1 is toggled here. The branch then reads Page2: if it is visible, the
            // manual box is emptied and focused and the processing bar hidden; otherwise the bar
            // is shown.
            Page1.Visibility = Page1.Visibility == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;

            if (Page2.Visibility == Visibility.Visible)
            {
                this.ManualInputPaymentCodeTextBox.Text = "";
                Keyboard.Focus(this.ManualInputPaymentCodeTextBox);
                HideProcessingBar();
            }
            else
            {
                ShowProcessingBar();
            }
        }

        /// <summary>
        /// 设置扫描码
        /// </summary>
        /// <param name="scanCode">扫描码</param>
        /// <returns>设置是否成功</returns>
        protected bool SetScanCode(string scanCode)
        {
            if (CurrentPayment.PaymentViewModel is ThirdPayPosScanCodePaymentViewModel viewModel)
            {
                // Any busy state, or disabled scanning, rejects the code without reaching the view
                // model. A view model of another type also returns false below.
                if (CurrentPayment.IsPaying
                    || CurrentPayment.IsRefunding
                    || CurrentPayment.IsCanceling
                    || CurrentPayment.IsRepaying
                    || CurrentPayment.IsCompletingPaymentManually
                    || !AllowScanCode)
                {
                    return false;
                }
                // The result of SearchScanCode, called with false, decides whether the caller
                // starts payment.
                return viewModel.SearchScanCode(scanCode, false);
            }
            return false;
        }

        /// <summary>
        /// 支付码输入框回车事件
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">事件数据</param>
        private void PaymentCodeTextBoxPressEnter(object sender, EventArgs e)
        {
            // Read-only boxes and presses during a pending submission are ignored; the guard is
            // released at the end of the block.
            if (sender is TextBox textBox && !textBox.IsReadOnly && _isPaying == false)
            {
                _isPaying = true;
                // Empty text is not logged but is still passed to SetScanCode.
                if (!string.IsNullOrEmpty(textBox.Text))
                {
                    Logger.Info(LogBuilder.Create(this.CurrentPayment.PaymentViewModel.PaymentPageViewModel).AddUIBehavior(this.GetType().Name, "InputCode").AddScanCodeMessage(textBox.Text));
                }
                // On acceptance the code is marked obtained, the scan counter is raised by 1 and
                // payment starts.
                if (SetScanCode(textBox.Text))
                {
                    _obtainedScanCode = true;
                    PeltaLin.Domain.Services.DataReportServicesFactory.DataReportService.ReportCounter(DataReportKey.ScanQRCodeCount, 1);
                    CurrentPayment.PayAsync();
                }
                // The scan box is always emptied, accepted or not, so the next scan starts clean.
                textBox.Text = "";
                _isPaying = false;
            }
        }

        /// <summary>
        /// 手动输入的支付码输入框回车事件处理程序
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">事件参数</param>
        private void ManualInputPaymentCodeTextBoxPressEnter(object sender, EventArgs e)
        {
            if (sender is TextBox textBox && !textBox.IsReadOnly && _isPaying == false)
            {
                _isPaying = true;
                if (!string.IsNullOrEmpty(textBox.Text))
                {
                    Logger.Info(LogBuilder.Create(this.CurrentPayment.PaymentViewModel.PaymentPageViewModel).AddUIBehavior(this.GetType().Name, "ManualInputCode").AddScanCodeMessage(textBox.Text));
                }
                if (SetScanCode(textBox.Text))
                {                    
                    _obtainedScanCode = true;
                    // Switching back before paying leaves the manual page; its text is not cleared
                    // here but on the next switch that shows Page2.
                    SwitchPage();
                    PeltaLin.Domain.Services.DataReportServicesFactory.DataReportService.ReportCounter(DataReportKey.ScanQRCodeCount, 1);
                    CurrentPayment.PayAsync();
                }
                _isPaying = false;
            }
        }

        private void PreviewMouseUpHandler(object sender, MouseButtonEventArgs e)
        {
        }

        private void StartPaymentByTouch()
        {
            // Reset first, so every early return below leaves the flag false.
            _obtainedScanCode = false;
            var payment = this.CurrentPayment?.PaymentViewModel?.Payment;
            if (payment == null)
            {
                return;
            }

            if (_alipayTouchPaymentService.IsTouchPayEnabled() == false)
            {
                return;
            }

            // For an aggregate package, at least one of its payments must support touch pay; a
            // plain payment must support it itself.
            var aggregatePaymentPackage = payment as Implementations.AggregatePaymentPackage;
            if (aggregatePaymentPackage != null)
            {
                var hasSupportedTouchPayment = false;
                foreach (var singlePayment in aggregatePaymentPackage.GetPayments())
                {
                    if (_alipayTouchPaymentService.IsTouchPaymentSupported(singlePayment) == true)
                    {
                        hasSupportedTouchPayment = true;
                        break;
                    }
                }
                if (hasSupportedTouchPayment == false)
                {
                    return;
                }
            }
            else
            {
                if (_alipayTouchPaymentService.IsTouchPaymentSupported(payment) == false)
                {
                    return;
                }
            }

            string scanCode = string.Empty;
            string message = string.Empty;
            bool success = false;
            // The customer-pay flag is true when the context has no customer or the customer's UId
            // is 0.
            var useCustomerPay = this.CurrentPayment.PaymentViewModel.Context.Customer == null || this.CurrentPayment.PaymentViewModel.Context.Customer.UId == 0;
            var tradeNo = this.CurrentPayment.PaymentViewModel.Context.GetOrderSN();

            // The lookup runs on a background task with the payment's PayAmount and that flag, so
            // the UI thread does not wait for it.
            Task.Factory.StartNew(() =>
            {
                success = _alipayTouchPaymentService.GetScanCodeByTouch(payment.PayAmount, useCustomerPay, out var touchResult, out message);
            });
        }

        #endregion
    }
}
