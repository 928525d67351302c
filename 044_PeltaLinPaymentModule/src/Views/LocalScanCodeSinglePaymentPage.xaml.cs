/*
 * Hosts a single-payment page where a payment code comes either from a scanner box or from a
 * manual-entry panel. The page passes the code to the payment's view model and then starts paying.
 * On load it hooks the window's mouse-up event and runs the pay-started handling. For a fast
 * payment process it then either pays at once with the code already recorded, or, if that code is
 * close to expiry, clears it and shows the expiration hint. While a payment runs, the close button
 * is hidden and a loading view shows the state tip; finishing the operation restores both. Both
 * Enter handlers share the `_isPaying` flag and go through `SetScanCode`, which refuses codes
 * while any payment operation is under way or while `AllowScanCode` is false.
 */
using System;
using System.CodeDom.Compiler;
using System.Windows.Controls;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Effects;
using System.Windows.Media.TextFormatting;
using System.Windows.Markup;
using PeltaLin.UIKit.Controls;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Commands;
using PeltaLin.PaymentModule.Properties;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// 本地扫码单一支付页面
    /// </summary>
    public partial class LocalScanCodeSinglePaymentPage : SinglePaymentPageBase
    {
        /// <summary>
        /// Defaults to true, and false makes SetScanCode refuse every code. OnSetPageData sets it
        /// false for fast payment processes. It becomes true again when such a payment completes,
        /// or when its recorded code is found expired on load.
        /// </summary>
        public static readonly DependencyProperty AllowScanCodeProperty = DependencyProperty.Register("AllowScanCode", typeof(bool), typeof(LocalScanCodeSinglePaymentPage), new PropertyMetadata(true));

        public bool AllowScanCode
        {
            get { return (bool)GetValue(AllowScanCodeProperty); }
            set { SetValue(AllowScanCodeProperty, value); }
        }
        
        private IManuallyConfirmPaymentProcess _manuallyConfirmPaymentProcess;

        /// <summary>
        /// A single tip view is reused by every loading view this page opens; OnSetPageData fills
        /// it from the payment's view model.
        /// </summary>
        private readonly PaymentStateTipView _paymentStateTipView = new PaymentStateTipView();
        
        public LocalScanCodeSinglePaymentPage()
        {
            InitializeComponent();

            // Cancel on the on-screen keyboard flips between the scan and manual panels. Confirm
            // submits the manual box exactly as if Enter had been pressed in it.
            KeyboardCtrl.CancelCommand = new RelayCommand(() =>
                                                              {
                                                                  SwitchPage();
                                                              });

            KeyboardCtrl.ConfirmCommand = new RelayCommand(() =>
                                                               {
                                                                   ManualInputPaymentCodeTextBoxPressEnter(
                                                                       ManualInputPaymentCodeTextBox, null);
                                                               });
        }

        protected override void OnSetPageData(ISinglePayment currentPayment)
        {
            base.OnSetPageData(currentPayment);

            _manuallyConfirmPaymentProcess = new ManuallyConfirmPaymentProcessViewModel(
                currentPayment,
                 currentPayment.PaymentViewModel.Controller);

            // A fast process pays with a code that is already recorded, so new scans stay blocked
            // until that payment finishes or its code is cleared as expired.
            if (this.PaymentProcess is IFastPaymentProcess)
            {
                this.AllowScanCode = false;
            }

            _paymentStateTipView.SetData(currentPayment.PaymentViewModel);
        }
        
        private Window _parentWindow;
        protected override void OnPageLoaded()
        {
            // Detaching from the previously stored window first means a reload into a different
            // window leaves no handler behind. The -= before += keeps a single subscription when
            // the window is the same one.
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

            // Runs the pay-started handling on every load, so the close button and loading view
            // match the payment's current IsPaying state.
            OnPayStarted();

            if (this.PaymentProcess is IFastPaymentProcess)
            {
                var localScanCodeRecordPaymentViewModel = CurrentPayment.PaymentViewModel as LocalScanCodeRecordPaymentViewModel;

                if (localScanCodeRecordPaymentViewModel != null)
                {
                    // A code counts as expired five seconds before its real expiration time.
                    // Example: an expiration of 60 s gives a limit of 55 s, so a code recorded 57
                    // s ago shows the hint, is cleared, re-enables scanning and skips PayAsync. If
                    // the expiration is 5 s or less the limit is not positive, the check is
                    // skipped and payment goes ahead.
                    var delayTime = localScanCodeRecordPaymentViewModel.GetScanCodeExpirationTime() -
                                    TimeSpan.FromSeconds(5);
                    var currentTime = DateTime.Now;
                    if (localScanCodeRecordPaymentViewModel.LastSetScanCodeTime != null &&
                        delayTime.TotalSeconds > 0)
                    {
                        // A recorded time that is later than the current clock skips the expiry
                        // check and pays.
                        if (currentTime > localScanCodeRecordPaymentViewModel.LastSetScanCodeTime)
                        {
                            var duration = currentTime -
                                           localScanCodeRecordPaymentViewModel.LastSetScanCodeTime.Value;
                            if (duration > delayTime)
                            {
                                ExpirationHint.Visibility = Visibility.Visible;
                                localScanCodeRecordPaymentViewModel.ClearScanCode();
                                AllowScanCode = true;
                                return;
                            }
                        }
                    }
                }

                // Also reached when the view model is not the local scan-code type or has no
                // recorded time.
                CurrentPayment.PayAsync();
            }
            else
            {
                // A non-fast process starts no payment here; it only plays the customer prompt and
                // waits for a code to be entered.
                var localScanCodeRecordPaymentViewModel = CurrentPayment.PaymentViewModel as LocalScanCodeRecordPaymentViewModel;
                if (localScanCodeRecordPaymentViewModel != null)
                {
                    localScanCodeRecordPaymentViewModel.PlayMessageOfPromptCustomerToPay();
                }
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
            
            // After the base unload, logs the pressed-key info held by Recorder1 and Recorder2.
            Logger.Info(
                LogBuilder.Create(CurrentPayment?.PaymentViewModel?.PaymentPageViewModel)
                    .AddUIBehavior(GetType().Name, "Recorder1")
                    .AddMessage(Recorder1.PressedKeysInfo));
            
            Logger.Info(
                LogBuilder.Create(CurrentPayment?.PaymentViewModel?.PaymentPageViewModel)
                    .AddUIBehavior(GetType().Name, "Recorder2")
                    .AddMessage(Recorder2.PressedKeysInfo));
        }

        string _paySessionId;
        protected override void OnPayStarted()
        {
            // Each start gets a new session id. The delayed close-button task compares against it,
            // so a later start stops an earlier pending reveal.
            _paySessionId = Guid.NewGuid().ToString();


            base.OnPayStarted();

            if (CurrentPayment != null &&
                CurrentPayment.IsPaying)
            {
                // The UI changes run synchronously on the dispatcher thread.
                Dispatcher.Invoke((Action) (() =>
                                  {
                                      HideCloseButton();

                                      // A background task waits 10 s and then sets CanClosePage
                                      // back to true, but only if no later pay start has replaced
                                      // the session id in the meantime.
                                      Task.Factory.StartNew(() =>
                                          {
                                              var currentSessionId = _paySessionId;
                                              Thread.Sleep((int) TimeSpan.FromSeconds(10).TotalMilliseconds);
                                              if (currentSessionId != _paySessionId)
                                              {
                                                  return;
                                              }

                                              Dispatcher.Invoke((Action) (() =>
                                                                          {
                                                                              ShowCloseButton();
                                                                          }));
                                          });


                                      // The id is kept so that completion or resume can close this
                                      // loading view.
                                      _loadingViewId = LoadingView?.Show(_paymentStateTipView);
                                      Keyboard.Focus(this);
                                  }));
            }
        }

        /// <summary>
        /// Closes any open loading view and opens a new one with the same tip view, so the page
        /// holds one id at a time.
        /// </summary>
        protected override void OnPayResumed()
        {
            if (_loadingViewId != null)
            {
                LoadingView?.Close(_loadingViewId);
            }
            
            _loadingViewId = LoadingView?.Show(_paymentStateTipView);
        }
        
        protected override void OnRepayStarted()
        {
            base.OnRepayStarted();
        }
        
        private string _loadingViewId;

        private bool _isPaying = false;
        /// <summary>
        /// Acts only once the payment is no longer paying: the close button returns, the loading
        /// view is closed and its id cleared, and a fast process may scan again. While IsPaying is
        /// still true nothing here changes.
        /// </summary>
        protected override void OnPaymentOperationCompleted(PaymentOperation paymentOperation, bool isSuccess)
        {
            base.OnPaymentOperationCompleted(paymentOperation, isSuccess);

            if (CurrentPayment != null &&
                !CurrentPayment.IsPaying)
            {
                ShowCloseButton();
                
                if (_loadingViewId != null)
                {
                    LoadingView?.Close(_loadingViewId);
                    _loadingViewId = null;
                }

                if (this.PaymentProcess is IFastPaymentProcess)
                {
                    this.AllowScanCode = true;
                }
            }
        }
        
        /// <summary>
        /// Sets CanClosePage to false. The page style is swapped by resource key only when the page
        /// is loaded; otherwise only the flag changes.
        /// </summary>
        private void HideCloseButton()
        {
            CanClosePage = false;

            if (IsLoaded)
            {
                Style = Application.Current.TryFindResource("Theme.PageEx.Style4") as Style;
                
            }
        }
        
        private void ShowCloseButton()
        {
            CanClosePage = true;
            if (IsLoaded)
            {
                Style = Application.Current.TryFindResource("Theme.PageEx.Style1") as Style;
                
            }
        }

        private void SwitchPageClick(object sender, RoutedEventArgs e)
        {
            SwitchPage();
        }

        private void SwitchPage()
        {
            // Only Page1 is toggled here. The branch then reads Page2's visibility, after the
            // flip, to decide which panel is now showing.
            Page1.Visibility = (Page1.Visibility ==  Visibility.Visible ? Visibility.Collapsed : Visibility.Visible);

            if (Page2.Visibility == Visibility.Visible)
            {
                // The manual panel opens empty and focused with the title bar hidden. Going back
                // focuses ScanCodeTbx and shows the title bar again.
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

        /// <summary>
        /// Returns true only when the view model is the local scan-code type, no pay, refund,
        /// cancel, repay or manual completion is running, AllowScanCode is true, and SearchScanCode
        /// accepts the code. Once the type matches, the expiration hint is hidden even if the code
        /// is then refused.
        /// </summary>
        private bool SetScanCode(string scanCode)
        {
            var localScanCodeRecordPaymentViewModel = CurrentPayment.PaymentViewModel as LocalScanCodeRecordPaymentViewModel;
            if (localScanCodeRecordPaymentViewModel != null)
            {
                ExpirationHint.Visibility = Visibility.Collapsed;
                if (CurrentPayment.IsPaying || CurrentPayment.IsRefunding || CurrentPayment.IsCanceling || CurrentPayment.IsRepaying || CurrentPayment.IsCompletingPaymentManually || !AllowScanCode)
                {
                    return false;
                }

                return localScanCodeRecordPaymentViewModel.SearchScanCode(scanCode, false);
            }
            return false;
        }

        private void PaymentCodeTextBoxPressEnter(object sender, EventArgs e)
        {
            var textBox = sender as TextBox;
            // Read-only boxes and calls made while _isPaying is set are ignored. The flag is set
            // and reset within this synchronous call.
            if (textBox != null && !textBox.IsReadOnly && !_isPaying)
            {
                _isPaying = true;

                // Empty text is not logged but is still passed to SetScanCode.
                if (!string.IsNullOrEmpty(textBox.Text))
                {
                    Logger.Info(
                        LogBuilder.Create(CurrentPayment?.PaymentViewModel?.PaymentPageViewModel)
                            .AddUIBehavior(GetType().Name, "InputCode")
                            .AddScanCodeMessage(textBox.Text));
                }

                // Counts the scan and starts paying only when the code was accepted.
                if (SetScanCode(textBox.Text))
                {
                    DataReportServicesFactory.DataReportService.ReportCounter(DataReportKey.支付页面_本地支付_扫码, 1);
                    CurrentPayment.PayAsync();
                }

                // The scan box is emptied whether or not the code was accepted, so the next scan
                // starts clean.
                textBox.Text = "";

                _isPaying = false;
            }
        }
        
        /// <summary>
        /// Works like the scan handler, except that an accepted code switches back to the scan
        /// panel before paying. A refused code stays in the box because its text is not cleared
        /// here.
        /// </summary>
        private void ManualInputPaymentCodeTextBoxPressEnter(object sender, EventArgs e)
        {
            var textBox = sender as TextBox;
            if (textBox != null && !textBox.IsReadOnly && !_isPaying)
            {
                _isPaying = true;

                if (!string.IsNullOrEmpty(textBox.Text))
                {
                    Logger.Info(
                        LogBuilder.Create(CurrentPayment?.PaymentViewModel?.PaymentPageViewModel)
                            .AddUIBehavior(GetType().Name, "ManualInputCode")
                            .AddScanCodeMessage(textBox.Text));
                }

                if (SetScanCode(textBox.Text))
                {
                    SwitchPage();
                    DataReportServicesFactory.DataReportService.ReportCounter(DataReportKey.支付页面_本地支付_扫码, 1);
                    CurrentPayment.PayAsync();
                }

                _isPaying = false;
            }
        }

        private void PreviewMouseUpHandler(object sender, MouseButtonEventArgs e)
        {
        }

        private void ScanCodeTextChanged(object sender, TextChangedEventArgs e)
        {
        }
    }
}
