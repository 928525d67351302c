/*
 * Text box for a payment's requested amount, kept in step by hand with the RequestPayAmount of a
 * PaymentViewModel. On load it caches the view model from DataContext, shows the amount with at
 * most two decimals, and follows later amount changes. It also registers a scan-gun handler that
 * can start a prescan payment. Text the user types is checked in TextChanged and written back to
 * the view model. Enter or losing focus confirms the amount, and a focus event takes keyboard
 * focus when this box belongs to the only selected payment. Key presses are recorded and logged
 * when the control unloads.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using PeltaLin.Core;
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.PaymentModule.Events;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit.ScanGun;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Text;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// Interaction logic for RequestPayAmountTextBox.xaml
    /// </summary>
    public partial class RequestPayAmountTextBox : PeltaLin.UIKit.Controls.TextBoxEx
    {
        #region Constructors

        public RequestPayAmountTextBox()
        {
            this.InitializeComponent();


            // Loaded can fire more than once; the handler removes its subscriptions before adding
            // them again.
            this.Loaded += RequestPayAmountTextBoxLoadedHandler;
            // On unload the view model subscription is removed and the recorded key string is
            // logged, tagged with the payment code.
            this.ExecuteOneTimeTaskOnControlUnloaded(() =>
            {
                if (this._paymentViewModel != null)
                {
                    this._paymentViewModel.PropertyChanged -= this.PaymentViewModelPropertyChangedHanlder;
                }

                Logger.Info(LogBuilder.Create(_paymentViewModel?.PaymentPageViewModel).AddUIBehavior($"{this.GetType().Name}({this._paymentViewModel?.PaymentCode})", "Recorder").AddMessage(this._pressedKeysInfo.ToString()));

            });

            // Each instance subscribes here. The checks below let only a loaded, visible box take
            // focus, and only when it is the focus item of the single selected payment on a page
            // that is not obsolete and the event names this text box id.
            EventAggregatorFactory.GetInstance().GetEvent<LetTextBoxFocusEvent>().Subscribe(args =>
            {
                if (!this.IsLoaded)
                {
                    return;
                }

                if (!this.IsVisible)
                {
                    return;
                }

                if (this._paymentViewModel == null)
                {
                    return;
                }

                var paymentPageViewModel = this._paymentViewModel.PaymentPageViewModel;

                if (paymentPageViewModel == null)
                {
                    return;
                }

                if (paymentPageViewModel.IsObsolete)
                {
                    return;
                }

                // Example: with two payments selected for a split payment, no box takes focus.
                if (paymentPageViewModel.SelectedPayments.Count() != 1)
                {
                    return;
                }

                if (args.TextBoxId != "PeltaLin.PaymentModule.Events.LetTextBoxFocusEventArgs.PaymentDetailRequestPayAmountTextBox")
                {
                    return;
                }

                if (this._paymentViewModel.IsFocusItem)
                {
                    Keyboard.Focus(this);
                }
            });
        }

        #endregion Constructors
        #region EventHandlers

        private void RequestPayAmountTextBoxLoadedHandler(object sender, RoutedEventArgs e)
        {
            // DataContext is expected to be a PaymentViewModel here, since the following lines
            // dereference it.
            this._paymentViewModel = this.DataContext as PaymentViewModel;

            // "0.##" drops trailing zeros: 12.50 shows as "12.5", 12 as "12", and a null amount as
            // an empty string. Text is only assigned when it differs, because assigning it raises
            // TextChanged.
            var requestPayAmountText = this._paymentViewModel.RequestPayAmount?.ToString("0.##") ?? "";
            if (this.Text != requestPayAmountText)
            {
                this.Text = requestPayAmountText;
            }

            this._paymentViewModel.PropertyChanged -= this.PaymentViewModelPropertyChangedHanlder;
            this._paymentViewModel.PropertyChanged += this.PaymentViewModelPropertyChangedHanlder;

            ScanGunManager.SetInputMode(this, ScanGunInputMode.Longzhong);

            // Removing before adding keeps one scan handler after repeated loads.
            ScanGunManager.RemoveScanCodeHandler(this, this.OnScanCode);
            ScanGunManager.AddScanCodeHandler(this, this.OnScanCode);
        }

        /// <summary>
        /// A scanned code starts a prescan payment only when this box's DataContext is a
        /// third-party POS scan payment that is the single selected payment and the page has a
        /// prescan process; otherwise the code is ignored.
        /// </summary>
        private void OnScanCode(object sender, ScanCodeRoutedEventArgs e)
        {
            var scanCode = e.ScanCode;

            if (string.IsNullOrEmpty(scanCode))
            {
                return;
            }

            var thirdPayPosScanCodePaymentViewModel = this.DataContext as ThirdPayPosScanCodePaymentViewModel;

            if (thirdPayPosScanCodePaymentViewModel != null
                &&
                thirdPayPosScanCodePaymentViewModel.PaymentPageViewModel.SelectedPayments.Any(o => o == thirdPayPosScanCodePaymentViewModel)
                &&
                thirdPayPosScanCodePaymentViewModel.PaymentPageViewModel.SelectedPayments.Count() == 1
               )
            {
                var prescanCodeProcess = thirdPayPosScanCodePaymentViewModel.PaymentPageViewModel.PrescanThirdPayPosScanCodePaymentProcess;

                if (prescanCodeProcess != null)
                {
                    Logger.Info(LogBuilder.Create(thirdPayPosScanCodePaymentViewModel?.PaymentPageViewModel).AddUIBehavior(this.GetType().Name, "PrescanInputCode").AddScanCodeMessage(scanCode));
                    prescanCodeProcess.ScanCode = scanCode;

                    // When CanExecute refuses, nothing is reported or started; when it allows, the
                    // counter goes up by one and the pay command runs.
                    if (prescanCodeProcess.CanExecute(out var errMsg))
                    {
                        DataReportServicesFactory.DataReportService.ReportCounter(DataReportKey.CountOfPrescanCode, 1);
                        prescanCodeProcess.StartPayCommand.Execute(null);
                    }
                }
                else
                {
                    return;
                }
            }
        }


        /// <summary>
        /// Only RequestPayAmount changes matter, and the text is rewritten only when the formatted
        /// amount differs from it.
        /// </summary>
        private void PaymentViewModelPropertyChangedHanlder(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {

            if (e.PropertyName.Equals("RequestPayAmount"))
            {
                var requestPayAmountText = this._paymentViewModel.RequestPayAmount?.ToString("0.##") ?? "";

                if (this.Text != requestPayAmountText)
                {
                    this.Text = requestPayAmountText;
                }
            }
        }

        /// <summary>
        /// Every key is appended before base handling, so typing 1, 2 and Enter records
        /// "D1|D2|Return|". Enter confirms at once and sets the flag that stops the next focus loss
        /// from confirming again.
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            string msg = "";

            _pressedKeysInfo.Append(e.Key.ToString());
            _pressedKeysInfo.Append("|");

            base.OnPreviewKeyDown(e);

            if (e.Key == Key.Return)
            {
                _hasConfirmedPayAmountOnPressEnterKey = true;
                ConfirmPayAmount(out msg);
            }
        }
     
        /// <summary>
        /// Writes the parsed text to the view model only when it parses; otherwise the previous
        /// amount stays and is still confirmed. Throws InvalidOperationException when DataContext
        /// is not a PaymentViewModel.
        /// </summary>
        public bool ConfirmPayAmount(out string msg)
        {
            msg = string.Empty;


            var payment = this.DataContext as PaymentViewModel;


            if (payment == null)
            {
                throw new InvalidOperationException();
            }
            if (decimal.TryParse(this.Text, out decimal temp))
            {
                payment.RequestPayAmount = temp;
            }

            return payment.ConfirmPayAmount(out msg);
        }

        /// <summary>
        /// Confirms on focus loss unless Enter already did, then clears the flag so the next focus
        /// loss confirms again.
        /// </summary>
        private void RequestPayAmountLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            string msg = "";

            /* 修复bug:焦点切换到textbox导致判断错误 */
            if (this.DataContext is PaymentViewModel && !_hasConfirmedPayAmountOnPressEnterKey)
            {
                ConfirmPayAmount(out msg);
            }

            _hasConfirmedPayAmountOnPressEnterKey = false;
        }

        /// <summary>
        /// Checks each edit and pushes only complete, non-negative amounts to the view model.
        /// Partial input such as an empty box or a trailing dot stays in the box untouched.
        /// </summary>
        private void RequestPayAmountTextChanged(object sender, TextChangedEventArgs e)
        {
            var textBox = sender as TextBox;

            if (textBox == null)
            {
                return;
            }

            var paymentViewModel = textBox.DataContext as PaymentViewModel;

            if (paymentViewModel == null)
            {
                return;
            }

            // Once the current payment process is running, or its order is being paid, any edit is
            // undone by refreshing from the view model.
            if ((paymentViewModel.PaymentPageViewModel.CurrentPaymentProcess?.IsProcessing ?? false)
                ||
                ViewModel.PayingOrders.IsPayingOrder(paymentViewModel.PaymentPageViewModel.CurrentPaymentProcess?.OrderSn))
            {
                Logger.Info(LogBuilder.Create(this._paymentViewModel?.PaymentPageViewModel).AddMessage("付款流程开始后，无法修改请求支付的金额"));
                paymentViewModel.RefreshRequestPayAmount();
                return;
            }

            // Empty text is left alone so the user can clear the box and retype; the view model
            // keeps its old amount.
            var requestPayAmountText = textBox.Text;

            /* 修复bug:不输入就刷新界面 */
            if (string.IsNullOrEmpty(requestPayAmountText))
            {
                return;
            }

            /* 修复bug:输入多个小数点时可以成功填充数额 */
            if (Regex.Matches(requestPayAmountText, "\\.").Count > 1)
            {
                // A second dot, as in "1.2.3", makes the view model refresh the amount. The caret
                // is then placed using the length of the rejected text.
                paymentViewModel.RefreshRequestPayAmount();
                textBox.CaretIndex = requestPayAmountText.Length;
                return;
            }

            // A single inserted '.' is left pending at any position; typing it into "125" to get
            // "1.25" does not update the view model until the next edit.
            if (e.Changes.Count == 1)
            {
                System.Windows.Controls.TextChange change = e.Changes.First();
                if (change.AddedLength == 1 && textBox.Text.ElementAt(change.Offset) == '.')
                {
                    return;
                }
            }

            /* 修复bug:不能输入小数点 */
            if (requestPayAmountText.LastOrDefault() == '.')
            {
                // A trailing dot, as in "12.", is kept without updating the view model so decimals
                // can still be typed after it.
                return;
            }
            // For payment code 2, a zero value such as "0" or "0.0" stays in the box and is not
            // written to the view model.
            if (paymentViewModel.PaymentCode == 2 && decimal.TryParse(requestPayAmountText, out decimal checkDecimal) && checkDecimal == 0)
            {
                return;
            }

            // When the parsed value equals the view model's amount, only the caret moves to the
            // end. Otherwise the value is written and refreshed. Negative or unparsable text such
            // as "-5" or "abc" is replaced from the view model and fully selected, so the next
            // keystroke overwrites it.
            if (decimal.TryParse(requestPayAmountText, out decimal requestPayAmount) && requestPayAmount >= 0)
            {
                if (requestPayAmount == paymentViewModel.RequestPayAmount)
                {
                    textBox.CaretIndex = requestPayAmountText.Length;
                }
                else
                {
                    paymentViewModel.RequestPayAmount = requestPayAmount;

                    paymentViewModel.RefreshRequestPayAmount();
                }
            }
            else
            {
                paymentViewModel.RefreshRequestPayAmount();
                textBox.SelectAll();
            }
        }

        #endregion EventHandlers

        /// <summary>
        /// Cached in the Loaded handler; the focus subscription and the unload task read it.
        /// </summary>
        PaymentViewModel _paymentViewModel;
        /// <summary>
        /// Set by Enter and cleared on each focus loss.
        /// </summary>
        bool _hasConfirmedPayAmountOnPressEnterKey;
        /// <summary>
        /// Grows for the control's whole lifetime and is written to the log on unload.
        /// </summary>
        private StringBuilder _pressedKeysInfo = new StringBuilder();
    }
}
