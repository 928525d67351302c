/*
 * Runs the waiting stage of a POS scan-code payment. A code entered in the payment code box is
 * looked up through the view model when Enter is pressed, and only a match starts the asynchronous
 * payment. The control subscribes to the process view model's start and completion events on load
 * and drops them on unload. Those events toggle the processing display, the keyboard-focus
 * behavior and a manual-complete button. SetPageData has to run before the control loads, since
 * OnLoaded dereferences the process view model it stores.
 */
using System;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using System.Windows.Controls;
using System.Windows.Input;
using PosCheckout;
using System.Windows.Interactivity;
using PeltaLin.UIKit.Behaviors;
using System.Windows.Media.Effects;
using System.Windows;

namespace PeltaLin.PaymentModule.Views.SimplePayment
{
    public partial class ThirdPayPosScanCodeWaittingPaymentPage : UserControlEx
    {
        /// <summary>
        /// Set only by SetPageData; OnLoaded and OnUnloaded use it without a null check.
        /// </summary>
        private PaymentsProcessViewModel _paymentProcessViewModel;  
        private ThirdPayPosScanCodePaymentViewModel _thirdPayPosScanCodePaymentViewModel;

        /// <summary>
        /// Created once with the control and reused for every navigation; SetPageData refreshes its
        /// data each time.
        /// </summary>
        private InputMobilePaymentCodePage _inputMobilePaymentCodePage = new InputMobilePaymentCodePage();

        public ThirdPayPosScanCodeWaittingPaymentPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The parent page calls these two methods when amount editing ends and begins, enabling or
        /// disabling AlwaysGetKeyboardFocusBehavior.
        /// </summary>
        public void TurnOnScanCodeMode()
        {
            this.AlwaysGetKeyboardFocusBehavior.IsEnabled = true;
        }

        public void TurnOffScanCodeMode()
        {
            this.AlwaysGetKeyboardFocusBehavior.IsEnabled = false;
        }

        /// <summary>
        /// Both checks are needed because the process view model and the data context are both
        /// taken from PaymentPageViewModel.
        /// </summary>
        public void SetPageData(ThirdPayPosScanCodePaymentViewModel thirdPayPosScanCodePaymentViewModel)
        {
            if (thirdPayPosScanCodePaymentViewModel == null)
            {
                throw new ArgumentNullException();
            }

            if (thirdPayPosScanCodePaymentViewModel.PaymentPageViewModel == null)
            {
                throw new ArgumentNullException();
            }

            _paymentProcessViewModel = thirdPayPosScanCodePaymentViewModel.PaymentPageViewModel.PaymentsProcessViewModel;
            this.DataContext = thirdPayPosScanCodePaymentViewModel.PaymentPageViewModel;
            _thirdPayPosScanCodePaymentViewModel = thirdPayPosScanCodePaymentViewModel;
            _inputMobilePaymentCodePage.SetPageData(_thirdPayPosScanCodePaymentViewModel);
        }

        protected override void OnLoaded()
        {
            base.OnLoaded();

            // Removing before adding leaves exactly one subscription per handler even if Loaded
            // fires again when the control is shown a second time.
            _paymentProcessViewModel.PaymentProcessStarted -= PaymentProcessViewModelPaymentProcessStarted;
            _paymentProcessViewModel.PaymentProcessStarted += PaymentProcessViewModelPaymentProcessStarted;
            _paymentProcessViewModel.PaymentProcessCompleted -= PaymentProcessViewModelPaymentProcessCompleted;
            _paymentProcessViewModel.PaymentProcessCompleted += PaymentProcessViewModelPaymentProcessCompleted;
        }

        protected override void OnUnloaded()
        {
            base.OnUnloaded();

            // Clears any pending delayed reveal from an earlier payment, so the button cannot pop
            // up after the control has left view.
            this.ManualCompletePaymentBtn.Visibility = Visibility.Hidden;
            this.ManualCompletePaymentBtn.ClearBehaviors();

            _paymentProcessViewModel.PaymentProcessStarted -= PaymentProcessViewModelPaymentProcessStarted;
            _paymentProcessViewModel.PaymentProcessCompleted -= PaymentProcessViewModelPaymentProcessCompleted;
        }

        private void PaymentProcessViewModelPaymentProcessStarted(object sender, EventArgs e)
        {
            // Acts only when the processing flag agrees with the event; a start event arriving
            // after processing has already ended is ignored.
            if (_paymentProcessViewModel != null && _paymentProcessViewModel.IsPaymentProcessing)
            {
                this.WaittingPaymentView.IsProcessing = true;
                // Focus grabbing is paused and focus moved onto the control itself while the
                // payment is in progress.
                this.AlwaysGetKeyboardFocusBehavior.IsEnabled = false;

                Keyboard.Focus(this);

                this.ManualCompletePaymentBtn.Visibility = Visibility.Hidden;
                // The manual-complete button stays hidden until the payment has been processing
                // for 30 seconds.
                this.ManualCompletePaymentBtn.AddBehavior(new DelayedVisibilityBehavior() { DelayedVisibility = Visibility.Visible, DelaySeconds = 30});
            }
        }

        private void PaymentProcessViewModelPaymentProcessCompleted(object sender, PaymentOperationCompletedEventArgs e)
        {
            if (_paymentProcessViewModel != null && !_paymentProcessViewModel.IsPaymentProcessing)
            {
                this.WaittingPaymentView.IsProcessing = false;
                this.AlwaysGetKeyboardFocusBehavior.IsEnabled = true;

                // A failed Pay shows the button at once, dropping the pending delay, and a
                // successful CancelPayment hides it. Any other outcome leaves the button and its
                // pending delay unchanged.
                if (e.CurrentPaymentOperation == PaymentOperation.Pay && e.IsSuccess == false)
                {
                    this.ManualCompletePaymentBtn.ClearBehaviors();
                    this.ManualCompletePaymentBtn.Visibility = Visibility.Visible;
                    return;
                }
                if (e.CurrentPaymentOperation == PaymentOperation.CancelPayment && e.IsSuccess == true)
                {
                    this.ManualCompletePaymentBtn.ClearBehaviors();
                    this.ManualCompletePaymentBtn.Visibility = Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// Read-only boxes are ignored. The box is cleared after every attempt, matched or not, so
        /// the next code starts from empty text.
        /// </summary>
        private void PaymentCodeTextBoxPressEnter(object sender, EventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox != null && textBox.IsReadOnly == false)
            {
                var scanCode = SetScanCode(textBox.Text);
                if (scanCode)
                {
                    _paymentProcessViewModel.StartPayAsync(null);
                }
                textBox.Text = "";
            }
        }

        private void GoToInputPaymentCodePageClick(object sender, RoutedEventArgs e)
        {

            // The region name must match the one registered in the payment window service; if no
            // region is found, the click does nothing.
            var frame = _thirdPayPosScanCodePaymentViewModel.PaymentPageViewModel.Controller.PaymentWindowService.GetNavigationRegionService("PeltaLin.PaymentModule.Views.SimplePaymentPage.PaymentPageRegion");

            if (frame != null)
            {
                frame.Navigate(_inputMobilePaymentCodePage);
            }
        }
 
        /// <summary>
        /// Returns false when no view model has been set, so Enter pressed before SetPageData
        /// starts no payment.
        /// </summary>
        private bool SetScanCode(string scanCode)
        {
            if (_thirdPayPosScanCodePaymentViewModel != null)
            {
                return _thirdPayPosScanCodePaymentViewModel.SearchScanCode(scanCode);
            }

            return false;
        }
    }

}
