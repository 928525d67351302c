/*
 * Runs a WPF checkout page that takes a customer's payment code, either from a scanner text box or
 * from a manual keypad panel, and then starts the payment. OnSetPageData prepares the page for one
 * payment, and OnPageLoaded attaches to the parent window and opens a pay session. For a fast
 * payment process, loading either pays with the stored code or discards it as expired; otherwise
 * it plays a voice prompt and starts touch payment. _paySessionId, _isPaying and AllowScanCode are
 * the state the handlers share to drop stale timers, repeat Enter presses and codes that arrive
 * while an operation is running.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.PaymentModule.Implementations;

namespace PeltaLin.PaymentModule.Views
{
    public partial class ThirdPayPosScanCodeSinglePaymentPage : SinglePaymentPageBase
    {
        /// <summary>
        /// Rebuilt in OnSetPageData for each payment set on the page.
        /// </summary>
        private IManuallyConfirmPaymentProcess _manuallyConfirmPaymentProcess;

        /// <summary>
        /// Kept so the mouse-up handler can be detached from the same window on reload or unload.
        /// </summary>
        private Window _parentWindow;
        /// <summary>
        /// A single tip view, shown in every loading overlay this page opens.
        /// </summary>
        private readonly PaymentStateTipView _paymentStateTipView = new PaymentStateTipView();

        /// <summary>
        /// 签约收款码地收款页面
        /// </summary>
        public ThirdPayPosScanCodeSinglePaymentPage()
        {
            InitializeComponent();

            // Keypad Cancel toggles between the two entry panels, and Confirm submits the manual
            // text box as if Enter had been pressed there.
            KeyboardCtrl.CancelCommand = new UIKit.Commands.RelayCommand(() => SwitchPage());
            KeyboardCtrl.ConfirmCommand = new UIKit.Commands.RelayCommand(() => ManualInputPaymentCodeTextBoxPressEnter(ManualInputPaymentCodeTextBox, null));
        }

        public const string Const_PaymentCode_InputBoxKey = "Const_PaymentCode_InputBox";
        public const string Const_RequestPayAmount_TitleKey = "Const_RequestPayAmount_Title";
        public const string Const_PaymentIconKey = "Const_PaymentIcon";
        public const string Const_PaymentPromptKey = "Const_PaymentPrompt";
        public const string Const_Switch_ScanInputPageKey = "Const_Switch_ScanInputPage";

        #region Payment

        /// <summary>
        /// Id returned by LoadingView.Show, needed to close that overlay; null when this page has
        /// none open.
        /// </summary>
        private string _loadingViewId;
        /// <summary>
        /// Re-entrancy guard shared by both Enter handlers; set and cleared within the same call.
        /// </summary>
        private bool _isPaying;
        /// <summary>
        /// A fresh GUID for each OnPayStarted; the delayed close-button task compares it to see
        /// whether a newer session began.
        /// </summary>
        private string _paySessionId;
        /// <summary>
        /// Set once a code is accepted; if still false on unload, touch payment is stopped.
        /// </summary>
        private bool _obtainedScanCode;

        /// <summary>
        /// Defaults to true; SetScanCode rejects every code while it is false.
        /// </summary>
        public static readonly DependencyProperty AllowScanCodeProperty =
            DependencyProperty.Register("AllowScanCode", typeof (bool), typeof (ThirdPayPosScanCodeSinglePaymentPage),
                new PropertyMetadata(true));

        private readonly IAlipayTouchPaymentService _alipayTouchPaymentService =
            ObjectsContainer.GetObject<IAlipayTouchPaymentService>();

        public bool AllowScanCode
        {
            get { return (bool) GetValue(AllowScanCodeProperty); }
            set { SetValue(AllowScanCodeProperty, value); }
        }

        protected override void OnSetPageData(ISinglePayment currentPayment)
        {
            base.OnSetPageData(currentPayment);
            // A new process object per payment, bound to that payment's controller.
            _manuallyConfirmPaymentProcess = new ManuallyConfirmPaymentProcessViewModel(currentPayment,
                currentPayment.PaymentViewModel.Controller);

            // A fast process already holds a code, so scanning stays disabled until loading finds
            // the code expired or an operation completes.
            if (PaymentProcess is IFastPaymentProcess)
            {
                this.AllowScanCode = false;
            }

            _paymentStateTipView.SetData(currentPayment.PaymentViewModel);
        }

        protected override void OnPageLoaded()
        {
            // Detaches from any earlier window first, and removes the handler before adding it, so
            // it is never attached twice.
            if (this._parentWindow != null)
            {
                this._parentWindow.PreviewMouseUp -= PreviewMouseUpHandler;
            }
            this._parentWindow = Window.GetWindow(this);
            if (this._parentWindow != null)
            {
                this._parentWindow.PreviewMouseUp -= PreviewMouseUpHandler;
                this._parentWindow.PreviewMouseUp += PreviewMouseUpHandler;
            }

            this.OnPayStarted();

            //关闭过期提示时间过短会导致客户接收不到提示；这里取当前过期时间-5秒作为临界值，如果过期时间超过这个值，则认为需要提示客户支付超时
            if (PaymentProcess is IFastPaymentProcess)
            {
                ThirdPayPosScanCodePaymentViewModel paymentViewModel = CurrentPayment.PaymentViewModel as ThirdPayPosScanCodePaymentViewModel;
                if (paymentViewModel != null)
                {
                    // Example: a 60 s expiration gives a 55 s threshold, so a code set 56 s ago
                    // counts as expired. With 5 s or less the threshold is not positive and
                    // payment proceeds at once.
                    var timeoutPromptTime = paymentViewModel.GetScanCodeExpirationTime() - TimeSpan.FromSeconds(5);
                    var currentTime = DateTime.Now;

                    if (paymentViewModel.LastSetScanCodeTime != null &&
                        timeoutPromptTime.TotalSeconds > 0 &&
                        currentTime > paymentViewModel.LastSetScanCodeTime &&
                        currentTime - paymentViewModel.LastSetScanCodeTime.Value > timeoutPromptTime)
                    {
                        // Shows the hint, drops the old code and re-enables scanning, so the
                        // cashier scans again instead of paying with a stale code.
                        this.ExpirationHint.Visibility = Visibility.Visible;

                        //清除之前收款码
                        paymentViewModel.ClearScanCode();
                        this.AllowScanCode = true;
                    }
                    else
                    {
                        // The stored code is still fresh, so payment starts with it.
                        CurrentPayment.PayAsync();
                    }
                }
                else
                {
                    CurrentPayment.PayAsync();
                }
            }
            else
            {
                ThirdPayPosScanCodePaymentViewModel paymentViewModel = CurrentPayment.PaymentViewModel as ThirdPayPosScanCodePaymentViewModel;
                if (paymentViewModel != null)
                {
                    // Non-fast flow: prompt the customer by voice, then try to get a code by
                    // touch.
                    paymentViewModel.PlayMessageOfPromptCustomerToPay();
                    this.StartPaymentByTouch();
                }
            }
        }

        protected override void OnPageUnloaded()
        {
            if (this._parentWindow != null)
            {
                this._parentWindow.PreviewMouseUp -= PreviewMouseUpHandler;
                this._parentWindow = null;
            }
            base.OnPageUnloaded();

            // Stops touch payment only when no code was obtained and the service is enabled and
            // supports this payment.
            if (!_obtainedScanCode &&
                this._alipayTouchPaymentService.IsTouchPayEnabled() &&
                this._alipayTouchPaymentService.IsTouchPaymentSupported(CurrentPayment.PaymentViewModel.Payment))
            {
                this._alipayTouchPaymentService.StopTouchPayAsync();
            }
            
            // Logs the keys captured by both recorders when the page closes.
            Logger.Info(LogBuilder.Create(this.CurrentPayment?.PaymentViewModel?.PaymentPageViewModel)
                .AddUIBehavior(this.GetType().Name, nameof(Recorder1))
                .AddMessage(this.Recorder1.PressedKeysInfo));
            Logger.Info(LogBuilder.Create(this.CurrentPayment?.PaymentViewModel?.PaymentPageViewModel)
                .AddUIBehavior(this.GetType().Name, nameof(Recorder2))
                .AddMessage(this.Recorder2.PressedKeysInfo));
        }

        protected override void OnPayStarted()
        {
            // A new session id is set before the base call, so any earlier delayed task sees a
            // different id and does nothing.
            this._paySessionId = Guid.NewGuid().ToString();
            base.OnPayStarted();

            // Only when the base call left the payment in the paying state.
            if (CurrentPayment != null && CurrentPayment.IsPaying)
            {
                // Runs on the UI thread because it changes the style and the focus.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    this.HideCloseButton();

                    //10秒后显示返回按钮
                    Task.Factory.StartNew((() =>
                    {
                        // Example: if OnPayStarted runs again within 10 s, the id changes, the
                        // first task returns, and only the newest session reveals the button.
                        var paySessionId = this._paySessionId;
                        // Blocks a thread-pool thread for the 10 s wait.
                        System.Threading.Thread.Sleep((int)TimeSpan.FromSeconds(10).TotalMilliseconds);
                        if (paySessionId != this._paySessionId) return;

                        this.Dispatcher.Invoke((new Action(() => { this.ShowCloseButton(); })));
                    }));

                    // The overlay id is stored so that OnPayResumed or completion can close it.
                    this._loadingViewId = LoadingView?.Show(_paymentStateTipView);
                    Keyboard.Focus(this);
                }));
            }
        }

        protected override void OnPayResumed()
        {
            // Closes the current overlay before opening a new one, so only one stays on screen.
            if (this._loadingViewId != null)
            {
                LoadingView?.Close(this._loadingViewId);
            }
            this._loadingViewId = LoadingView?.Show(_paymentStateTipView);
        }

        protected override void OnRepayStarted()
        {
            base.OnRepayStarted();

            // A repay starts a fresh touch attempt, which also resets _obtainedScanCode.
            this.StartPaymentByTouch();
        }

        protected override void OnPaymentOperationCompleted(PaymentOperation paymentOperation, bool isSuccess)
        {
            base.OnPaymentOperationCompleted(paymentOperation, isSuccess);
            // Acts only once the payment has stopped paying, whether it succeeded or failed.
            if (CurrentPayment != null && !CurrentPayment.IsPaying)
            {
                this.ShowCloseButton();

                if (this._loadingViewId != null)
                {
                    LoadingView?.Close(this._loadingViewId);
                    this._loadingViewId = null;
                }

                // A fast process may accept a new code after an operation ends.
                if (PaymentProcess is IFastPaymentProcess)
                {
                    this.AllowScanCode = true;
                }
            }
        }

        #endregion

        private void HideCloseButton()
        {
            // CanClosePage always changes; the style is swapped only while loaded, and a missing
            // resource leaves the Style null.
            this.CanClosePage = false;
            if (this.IsLoaded)
                this.Style = Application.Current.TryFindResource("Theme.PageEx.Style4") as Style;
        }

        private void ShowCloseButton()
        {
            this.CanClosePage = true;
            if (this.IsLoaded)
                this.Style = Application.Current.TryFindResource("Theme.PageEx.Style1") as Style;
        }

        private void SwitchPageClick(object sender, RoutedEventArgs e)
        {
            SwitchPage();
        }

        private void SwitchPage()
        {
            // After Page1 is toggled, Page2's visibility decides where focus goes and whether the
            // title bar shows.
            Page1.Visibility = Page1.Visibility == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;

            if (Page2.Visibility == Visibility.Visible)
            {
                // The manual box starts empty each time that panel opens.
                ManualInputPaymentCodeTextBox.Text = ""; //清除原有数据
                Keyboard.Focus(ManualInputPaymentCodeTextBox);
                this.HideTitleBar();
            }
            else
            {
                Keyboard.Focus(this.ScanCodeTbx);
                this.ShowTitleBar();
            }
        }

        /// <summary>
        /// Returns true only when the view model is the scan-code type, no pay, refund, cancel,
        /// repay or manual completion is running, scanning is allowed, and SearchScanCode accepts
        /// the code.
        /// </summary>
        private bool SetScanCode(string scanCode)
        {
            ThirdPayPosScanCodePaymentViewModel paymentViewModel =
                CurrentPayment.PaymentViewModel as ThirdPayPosScanCodePaymentViewModel;

            if (paymentViewModel != null)
            {
                // The expiration hint is hidden on any attempt, even one that is rejected
                // afterwards.
                this.ExpirationHint.Visibility = Visibility.Collapsed;
                if (CurrentPayment.IsPaying || CurrentPayment.IsRefunding || CurrentPayment.IsCanceling ||
                    CurrentPayment.IsRepaying || CurrentPayment.IsCompletingPaymentManually || !this.AllowScanCode)
                {
                    return false;
                }

                return paymentViewModel.SearchScanCode(scanCode, false);
            }

            return false;
        }

        private void PaymentCodeTextBoxPressEnter(object sender, EventArgs e)
        {
            // Ignores read-only boxes and presses made while a submission is still in progress.
            if (sender is TextBox paymentCodeTextBox && !paymentCodeTextBox.IsReadOnly && !this._isPaying)
            {
                this._isPaying = true;
                // Empty input is not logged, but it still goes to SetScanCode.
                if (!string.IsNullOrEmpty(paymentCodeTextBox.Text))
                {
                    Logger.Info(LogBuilder.Create(this.CurrentPayment?.PaymentViewModel?.PaymentPageViewModel)
                        .AddUIBehavior(this.GetType().Name, "InputCode")
                        .AddScanCodeMessage(paymentCodeTextBox.Text));
                }
                if (SetScanCode(paymentCodeTextBox.Text))
                {
                    // Marking the code as obtained keeps unload from stopping touch payment.
                    this._obtainedScanCode = true;
                    DataReportServicesFactory.DataReportService.ReportCounter(DataReportKey.ThirdPayScanCodeTotalAmount);
                    CurrentPayment.PayAsync();
                }
                // The scanner box is always cleared, so the next scan starts empty whether or not
                // this one was accepted.
                paymentCodeTextBox.Text = "";
                this._isPaying = false;
            }
        }

        private void ManualInputPaymentCodeTextBoxPressEnter(object sender, EventArgs e)
        {
            if (sender is TextBox paymentCodeTextBox && !paymentCodeTextBox.IsReadOnly && !this._isPaying)
            {
                this._isPaying = true;
                if (!string.IsNullOrEmpty(paymentCodeTextBox.Text))
                {
                    Logger.Info(LogBuilder.Create(this.CurrentPayment?.PaymentViewModel?.PaymentPageViewModel)
                        .AddUIBehavior(this.GetType().Name, "ManualInputCode")
                        .AddScanCodeMessage(paymentCodeTextBox.Text));
                }
                if (SetScanCode(paymentCodeTextBox.Text))
                {
                    this._obtainedScanCode = true;
                    // Returns to the scanner panel before the payment starts.
                    SwitchPage();
                    DataReportServicesFactory.DataReportService.ReportCounter(DataReportKey.ThirdPayScanCodeTotalAmount);
                    CurrentPayment.PayAsync();
                }
                this._isPaying = false;
            }
        }

        private void PreviewMouseUpHandler(object sender, MouseButtonEventArgs e)
        {
            
        }

        private void ScanCodeTextChanged(object sender, TextChangedEventArgs e)
        {
            
        }

        private void StartPaymentByTouch()
        {
            // Reset first, so each touch attempt starts with no code obtained.
            this._obtainedScanCode = false;

            var payment = CurrentPayment?.PaymentViewModel?.Payment;
            if (payment == null)
            {
                return;
            }

            if (!this._alipayTouchPaymentService.IsTouchPayEnabled())
            {
                return;
            }
            // A single payment must itself be supported; for an aggregate, one supported child is
            // enough.
            var aggregatePayment = payment as AggregatePaymentPackage;
            if (aggregatePayment == null)
            {
                if (!_alipayTouchPaymentService.IsTouchPaymentSupported(payment)) return;
            }
            else
            {
                bool supported = false;
                foreach (var p in aggregatePayment.GetPayments())
                {
                    if (this._alipayTouchPaymentService.IsTouchPaymentSupported(p))
                    {
                        supported = true;
                        break;
                    }
                }
                if (!supported)
                {
                    return;
                }
            }
            var message = string.Empty;
            var success = false;
            // Customer pay is used when there is no customer or the customer's UId is 0.
            var useCustomerPay = this.CurrentPayment.PaymentViewModel.Context.Customer == null ||
                                 this.CurrentPayment.PaymentViewModel.Context.Customer.UId == 0;
            var tradeNo = this.CurrentPayment.PaymentViewModel.Context.GetOrderSN();
            // The touch call runs on a thread-pool task so the UI thread keeps working while it
            // waits.
            Task.Factory.StartNew(() =>
            {
                success = this._alipayTouchPaymentService.GetScanCodeByTouch(
                    payment.PayAmount,
                    useCustomerPay, out var touchResult, out message);
            });
        }
    }
}
