/*
 * Payment page for a locally scanned payment code inside a multi-payment flow. A code arrives from
 * the scan text box, or from the manual-entry box on the second page. SetScanCode refuses the code
 * while the payment is busy or scanning is off; otherwise it passes the code to the view model,
 * and PayAsync is called when that succeeds. On load, a fast payment process first checks whether
 * an earlier captured code is too old and otherwise pays at once; other processes play a prompt to
 * the customer. Each pay start hides the close button, shows a loading overlay and arms a
 * 10-second timer, and completion closes the overlay.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Persistence;
using PeltaLin.UIKit.Commands;
using PeltaLin.UIKit.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// 多支付页面
    /// </summary>
    public partial class LocalScanCodeMultiPaymentView : MultiPaymentPageBase
    {   
        /// <summary>
        /// Defaults to true. A fast payment process sets it to false in OnSetPageData and sets it
        /// back to true when a payment operation finishes or a stored code has expired.
        /// </summary>
        public static readonly DependencyProperty AllowScanCodeProperty = DependencyProperty.Register("AllowScanCode", typeof(bool), typeof(LocalScanCodeMultiPaymentView), new PropertyMetadata(true));

        /// <summary>
        /// false时，不允许扫码付款或输入付款码
        /// </summary>
        public bool AllowScanCode
        {
            get { return (bool)GetValue(AllowScanCodeProperty); }
            set { SetValue(AllowScanCodeProperty, value); }
        }

        /// <summary>
        /// Created once per page, filled in OnSetPageData and shown as the content of the loading
        /// overlay on every pay start.
        /// </summary>
        PaymentStateTipView _paymentStateTipView = new PaymentStateTipView();
        IManuallyConfirmPaymentProcess _manuallyConfirmPaymentProcess;
        /// <summary>
        /// Kept so PreviewMouseUpHandler can be detached from the same window on a reload or
        /// unload, even if the page has since moved to another window.
        /// </summary>
        Window _parentWindow;
        /// <summary>
        /// Id returned by LoadingView.Show, needed to close that overlay later; null means no
        /// overlay from this page is open.
        /// </summary>
        string _loadingViewId;
        /// <summary>
        /// Blocks a second Enter from being handled while one of the two Enter handlers is still
        /// running.
        /// </summary>
        bool _isPaying;
        /// <summary>
        /// Replaced by a new GUID on every pay start; a pending timer compares its own copy with it
        /// to tell whether it is stale.
        /// </summary>
        string _paySessionId;

        public LocalScanCodeMultiPaymentView()
        {
            InitializeComponent();
            // The keypad's cancel key toggles the pages the same way the back button does.
            this.KeyboardCtrl.CancelCommand = new RelayCommand(() =>
            {
                SwitchPage();
            });
            // The keypad's confirm key goes through the manual-entry handler with that text box as
            // the sender, so the same read-only and re-entry checks apply.
            this.KeyboardCtrl.ConfirmCommand = new RelayCommand(() =>
            {
                ManualInputPaymentCodeTextBoxPressEnter(this.ManualInputPaymentCodeTextBox, null);
            });
        }

        protected override void OnSetPageData(ISinglePayment currentPayment)
        {
            base.OnSetPageData(currentPayment);

            // While a fast payment is set up, scans and typed codes are refused until the
            // operation completes or the stored code is found expired.
            if (this.PaymentProcess is IFastPaymentProcess)
            {
                this.AllowScanCode = false;
            }

            _manuallyConfirmPaymentProcess = new ManuallyConfirmPaymentProcessViewModel(currentPayment, currentPayment.PaymentViewModel.Controller);
            _paymentStateTipView.SetData(currentPayment.PaymentViewModel);
        }

        protected override void OnPageLoaded()
        {
            // Detach from the previous window before looking up the current one, so a page that is
            // loaded again does not keep a stale subscription.
            if (_parentWindow != null)
            {
                _parentWindow.PreviewMouseUp -= PreviewMouseUpHandler;
            }

            _parentWindow = Window.GetWindow(this);

            if (_parentWindow != null)
            {
                // Remove before adding, so repeated loads on the same window leave exactly one
                // handler.
                _parentWindow.PreviewMouseUp -= PreviewMouseUpHandler;
                _parentWindow.PreviewMouseUp += PreviewMouseUpHandler;
            }

            CurrentPayment.RepayStarted -= RepayStartedHandler;
            CurrentPayment.RepayStarted += RepayStartedHandler;

            if (!(this.PaymentProcess is IFastPaymentProcess))
            {
                var paymentViewModel = CurrentPayment.PaymentViewModel as LocalScanCodeRecordPaymentViewModel;
                if (paymentViewModel != null)
                {
                    paymentViewModel.PlayMessageOfPromptCustomerToPay();
                }
            }
            else
            {
                var scanCodePaymentViewModel = CurrentPayment.PaymentViewModel as LocalScanCodeRecordPaymentViewModel;
                if (scanCodePaymentViewModel != null)
                {
                    // Five seconds are taken off the code's lifetime as a margin. For example, a
                    // lifetime of 60 s means the code counts as expired 55 s after it was set. A
                    // lifetime of 5 s or less gives a result of 0 or below, and then the check is
                    // skipped.
                    var scanCodeExpirationTime = scanCodePaymentViewModel.GetScanCodeExpirationTime() - TimeSpan.FromSeconds(5);
                    var curTime = DateTime.Now;
                    //如果扫描解析出来的有效时间不为默认值，且过期时间大于0秒，则判断是否已经过期
                    if (scanCodePaymentViewModel.LastSetScanCodeTime != null && scanCodeExpirationTime.TotalSeconds > 0)
                    {
                        // If the clock reads earlier than the capture time, the age check is
                        // skipped and the payment goes ahead.
                        if (curTime > scanCodePaymentViewModel.LastSetScanCodeTime.Value)
                        {
                            var existTimeSpan = curTime - scanCodePaymentViewModel.LastSetScanCodeTime.Value;
                            //判断是否已过期
                            if (existTimeSpan > scanCodeExpirationTime)
                            {
                                // An expired code is not paid: the hint is shown, the code is
                                // cleared and scanning is enabled again, so the customer must
                                // present a new code.
                                this.ExpirationHint.Visibility = Visibility.Visible;
                                //清空支付码重新进入支付页面
                                scanCodePaymentViewModel.ClearScanCode();
                                this.AllowScanCode = true;
                                return;
                            }
                        }
                    }
                }
                // Also reached when the view model is not a LocalScanCodeRecordPaymentViewModel or
                // no capture time was recorded.
                CurrentPayment.PayAsync();
            }
        }

        void RepayStartedHandler(object sender, EventArgs e)
        {
        }

        protected override void OnPayStarted()
        {
            // Set even when the payment is not actually paying, which still cancels any timer left
            // from an earlier start.
            _paySessionId = Guid.NewGuid().ToString();
            if (CurrentPayment != null && CurrentPayment.IsPaying)
            {
                Dispatcher.Invoke(new Action(() =>
                {
                    HideCloseButton();
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        // The session id is read when the task begins. If a later pay start
                        // replaces _paySessionId during the wait, this timer does nothing.
                        var sessionId = _paySessionId;

                        //等待10秒
                        System.Threading.Thread.Sleep((int)TimeSpan.FromSeconds(10).TotalMilliseconds);

                        if (sessionId != this._paySessionId)
                        {
                            return;
                        }

                        Dispatcher.Invoke(new Action(() =>
                        {
                            // After the page has unloaded, the close button is left alone.
                            if (!this.IsLoaded) return;
                            //超时，显示返回按钮
                            ShowCloseButton();
                        }));
                    });

                    // If LoadingView is null, the id stays null and OnPaymentOperationCompleted
                    // has nothing to close.
                    _loadingViewId = LoadingView?.Show(_paymentStateTipView);
                    Keyboard.Focus(this);
                }));
            }
        }

        protected override void OnPageUnloaded()
        {
            if (_parentWindow != null)
            {
                _parentWindow.PreviewMouseUp -= PreviewMouseUpHandler;
                _parentWindow = null;
            }

            base.OnPageUnloaded();

            CurrentPayment.RepayStarted -= RepayStartedHandler;

            // Logs the PressedKeysInfo of Recorder1 and Recorder2 when the page goes away.
            Logger.Info(LogBuilder.Create(CurrentPayment.PaymentViewModel.PaymentPageViewModel).AddUIBehavior(GetType().Name, "Recorder1").AddMessage(Recorder1.PressedKeysInfo));
            Logger.Info(LogBuilder.Create(CurrentPayment.PaymentViewModel.PaymentPageViewModel).AddUIBehavior(GetType().Name, "Recorder2").AddMessage(Recorder2.PressedKeysInfo));
        }

        protected override void OnPaymentOperationCompleted(PaymentOperation paymentOperation, bool isSuccess)
        {
            // Runs only after the payment has stopped paying. It restores the close button and
            // closes the overlay once, because the id is cleared after it is used.
            if (CurrentPayment != null && !CurrentPayment.IsPaying)
            {
                ShowCloseButton();

                if (this._loadingViewId != null)
                {
                    LoadingView?.Close(this._loadingViewId);
                    this._loadingViewId = null;
                }

                if (this.PaymentProcess is IFastPaymentProcess)
                {
                    this.AllowScanCode = true;
                }
            }
        }

        private void SwitchPageClick(object sender, RoutedEventArgs e)
        {
            this.SwitchPage();
        }

        private void BackClick(object sender, RoutedEventArgs e)
        {
            this.SwitchPage();
        }

        /// <summary>
        /// Flips Page1's visibility, then reads Page2's current visibility. If Page2 is visible,
        /// the manual box is emptied and focused and the processing bar is hidden; otherwise the
        /// bar is shown.
        /// </summary>
        private void SwitchPage()
        {
            if (this.Page1.Visibility == Visibility.Visible)
            {
                this.Page1.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.Page1.Visibility = Visibility.Visible;
            }

            if (this.Page2.Visibility == Visibility.Visible)
            {
                this.ManualInputPaymentCodeTextBox.Text = "";
                Keyboard.Focus(ManualInputPaymentCodeTextBox);
                this.HideProcessingBar();
            }
            else
            {
                this.ShowProcessingBar();
            }
        }

        /// <summary>
        /// Returns false without searching when the view model is not a
        /// LocalScanCodeRecordPaymentViewModel, or when the payment is paying, refunding,
        /// canceling, repaying or completing manually, or when AllowScanCode is false. Otherwise it
        /// returns SearchScanCode's result, and empty text is also passed on.
        /// </summary>
        protected bool SetScanCode(string scanCode)
        {
            var paymentViewModel = this.CurrentPayment.PaymentViewModel as LocalScanCodeRecordPaymentViewModel;
            if (paymentViewModel != null)
            {
                if (this.CurrentPayment.IsPaying || this.CurrentPayment.IsRefunding || this.CurrentPayment.IsCanceling || this.CurrentPayment.IsRepaying || this.CurrentPayment.IsCompletingPaymentManually || !AllowScanCode)
                {
                    return false;
                }
                return paymentViewModel.SearchScanCode(scanCode, false);
            }

            return false;
        }

        private void PaymentCodeTextBoxPressEnter(object sender, EventArgs e)
        {
            var textBox = sender as TextBox;

            if (textBox != null && !textBox.IsReadOnly && !_isPaying)
            {
                _isPaying = true;

                // Only non-empty input is logged, but empty input still goes through SetScanCode.
                if (!string.IsNullOrEmpty(textBox.Text))
                {
                    Logger.Info(LogBuilder.Create(CurrentPayment.PaymentViewModel.PaymentPageViewModel)
                        .AddUIBehavior(GetType().Name, "InputCode")
                        .AddScanCodeMessage(textBox.Text));
                }
                if (SetScanCode(textBox.Text))
                {
                    // The counter is reported before PayAsync is called, as soon as the code is
                    // accepted.
                    DataReportServicesFactory.DataReportService.ReportCounter(DataReportKey.PaySuccess2, 1);
                    CurrentPayment.PayAsync();
                }
                // The scan box is cleared whatever the outcome, so the next scan does not append
                // to the old text.
                textBox.Text = "";
                _isPaying = false;
            }
        }

        private void ManualInputPaymentCodeTextBoxPressEnter(object sender, EventArgs e)
        {
            var textBox = sender as TextBox;

            if (textBox != null && !textBox.IsReadOnly && !_isPaying)
            {
                _isPaying = true;

                if (!string.IsNullOrEmpty(textBox.Text))
                {
                    Logger.Info(LogBuilder.Create(CurrentPayment.PaymentViewModel.PaymentPageViewModel)
                        .AddUIBehavior(GetType().Name, "ManualInputCode")
                        .AddScanCodeMessage(textBox.Text));
                }
                // On success the handler returns to the first page, whose SwitchPage call empties
                // this box. On failure the typed text stays in the box.
                if (SetScanCode(textBox.Text))
                {
                    this.SwitchPage();
                    DataReportServicesFactory.DataReportService.ReportCounter(DataReportKey.PaySuccess2, 1);
                    CurrentPayment.PayAsync();
                }
                _isPaying = false;
            }
        }

        private void PreviewMouseUpHandler(object sender, MouseButtonEventArgs e)
        {
        }
    }
}
