/*
 * Lets the cashier apply a fixed deduction amount as the ticket discount, typed on a popup
 * keyboard, and expects its DataContext to be a PaymentPageViewModel. EnableDeductionDiscount
 * switches the ticket discount to the deduction method, shows the control and enters edit mode.
 * Keyboard confirm or Enter applies the typed amount and leaves edit mode. Cancel leaves edit mode
 * and puts back the amount the view model already holds. After each change to the discount, the
 * payment captured in _selectedPayment is selected again through its SelectCommand.
 */
using PeltaLin.Core;
using PeltaLin.Domain;
using PeltaLin.UIKit.Controls;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace PeltaLin.PaymentModule.Views.SimplePayment
{
    /// <summary>
    /// DeductionDiscountView.xaml 的互動邏輯
    /// </summary>
    public partial class DeductionDiscountView : UserControl
    {
        /// <summary>
        /// First entry of SelectedPayments, captured by EnableDeductionDiscount. It stays null
        /// until that runs or when nothing is selected, and then every reselection step is skipped.
        /// </summary>
        PaymentViewModel _selectedPayment;

        public DeductionDiscountView()
        {
            InitializeComponent();

            // Keyboard confirm takes the same path as pressing Enter in the text box. The handler
            // ignores its arguments, so passing nulls is fine.
            KeyboardCtrl.ConfirmCommand = new ActionCommand(() =>
            {
                DeductionTbxPressEnter(null, null);
            });

            // Leaves edit mode without applying the typed text and puts back the amount currently
            // held by TicketDiscountViewModel.
            KeyboardCtrl.CancelCommand = new ActionCommand(() =>
            {
                TurnOffEditDeductionAmountMode();

                var ticketDiscountViewModel = (DataContext as PaymentPageViewModel)?.TicketDiscountViewModel;
                if (ticketDiscountViewModel != null)
                {
                    DeductionTbx.Text = ticketDiscountViewModel.DeductionAmount.ToString();

                }
            });
        }

        /// <summary>
        /// Invoked as the last step of entering and of leaving edit mode.
        /// </summary>
        public Action TurnOnEditDeductionAmountModeCallback { get; set; }
        public Action TurnOffEditDeductionAmountModeCallback { get; set; }

        public void EnableDeductionDiscount()
        {
            var paymentPageViewModel = DataContext as PaymentPageViewModel;
            _selectedPayment = paymentPageViewModel?.SelectedPayments.FirstOrDefault();

            if (paymentPageViewModel != null)
            {
                // With no discount in effect, a deduction of "0" is applied. When a discount of
                // another method is in effect, it is unselected and the payment reselected before
                // zero is applied. An existing deduction keeps its amount.
                if (!paymentPageViewModel.TicketDiscountViewModel.IsEffected)
                {
                    DiscountByDeductionAmount("0");

                }
                else if (paymentPageViewModel.TicketDiscountViewModel.CurrentDiscountMethod != DiscountMethods.Deduction)
                {
                    paymentPageViewModel.TicketDiscountViewModel.Unselect();

                    _selectedPayment?.SelectCommand.Execute(null);

                    DiscountByDeductionAmount("0");

                }
            }

            Visibility = System.Windows.Visibility.Visible;

            TurnOnEditDeductionAmountMode();

        }

        /// <summary>
        /// Clears the discount only when the active one is a deduction, so a discount of another
        /// method is left in place. Edit mode is turned off and the control hidden in every case.
        /// </summary>
        public void DisableDeductionDiscount()
        {
            var paymentPageViewModel = DataContext as PaymentPageViewModel;
            if (paymentPageViewModel.TicketDiscountViewModel.IsEffected == true
                && paymentPageViewModel.TicketDiscountViewModel.CurrentDiscountMethod == DiscountMethods.Deduction)
            {
                paymentPageViewModel.TicketDiscountViewModel.Unselect();

                _selectedPayment?.SelectCommand.Execute(null);
            }
            TurnOffEditDeductionAmountMode();
            
            Visibility = System.Windows.Visibility.Collapsed;
        }

        private void UnselectDiscountClick(object sender, RoutedEventArgs e)
        {
            DisableDeductionDiscount();
        }

        private void DeductionTbxPressEnter(object sender, EventArgs e)
        {
            // The raw text is passed on unparsed, so any checking of the amount happens inside
            // TicketDiscountViewModel.
            DiscountByDeductionAmount(DeductionTbx.Text);
            TurnOffEditDeductionAmountMode();
        }

        private void GridMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            EnableDeductionDiscount();
        }

        /// <summary>
        /// Does nothing when DataContext is not a PaymentPageViewModel. Otherwise it applies the
        /// amount and then reselects the captured payment.
        /// </summary>
        private void DiscountByDeductionAmount(string deductionAmount)
        {
            var paymentPageViewModel = DataContext as PaymentPageViewModel;
            if (paymentPageViewModel != null)
            {
                paymentPageViewModel.TicketDiscountViewModel.DiscountByDeductionAmount(deductionAmount);
                _selectedPayment?.SelectCommand.Execute(null);
            }
        }

        /// <summary>
        /// Opens the keyboard popup, masks the window when it is a NavigationWindowEx, and makes
        /// the text box clickable. It selects all of its text so that typing replaces the old
        /// amount, and enables the focus-keeping behavior.
        /// </summary>
        private void TurnOnEditDeductionAmountMode()
        {

            // for keyboard launch
            KeyboardPopup.IsOpen = true;

            var window = Window.GetWindow(this) as PeltaLin.UIKit.Controls.NavigationWindowEx;
            if (window != null)
            {
                window.IsMaskEnabled = true;
            }
            
            DeductionTbx.IsHitTestVisible = true;
            DeductionTbx.SwallowTabKey = true;
            DeductionTbx.SelectAll();
            AlwaysGetKeyboardFocusBehavior.IsEnabled = true;

            TurnOnEditDeductionAmountModeCallback?.Invoke();
        }

        /// <summary>
        /// Undoes each step of TurnOnEditDeductionAmountMode, leaving the text box unclickable
        /// until edit mode is entered again.
        /// </summary>
        private void TurnOffEditDeductionAmountMode()
        {

            // for keyboard launch
            KeyboardPopup.IsOpen = false;

            var window = Window.GetWindow(this) as PeltaLin.UIKit.Controls.NavigationWindowEx;
            if (window != null)
            {
                window.IsMaskEnabled = false;
            }

            DeductionTbx.SwallowTabKey = false;
            AlwaysGetKeyboardFocusBehavior.IsEnabled = false;
            DeductionTbx.IsHitTestVisible = false;
           
            TurnOffEditDeductionAmountModeCallback?.Invoke();
        }
    }
}
