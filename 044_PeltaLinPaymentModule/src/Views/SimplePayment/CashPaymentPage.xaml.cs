/*
 * Cash entry page that binds the requested-amount box to the cash payment and the rest of the page
 * to the shared page view model. Quick buttons set fixed amounts, and deduction and wipe-zero are
 * handed to the child views. When either child view leaves its edit mode, focus goes back to the
 * requested-amount box.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.PaymentModule.Views.SimplePayment
{
    /// <summary>
    /// CashPaymentPage.xaml 的交互逻辑
    /// </summary>
    public partial class CashPaymentPage : PageEx
    {
        private CashPaymentViewModel _cashPaymentViewModel = null;
        private PaymentPageViewModel _paymentPageViewModel = null;

        public CashPaymentPage()
        {
            InitializeComponent();

            // The callbacks are registered once, so leaving deduction editing or payable-amount
            // editing always returns keyboard focus to the requested-amount box.
            DeductionDiscountView.TurnOffEditDeductionAmountModeCallback = () =>
            {
                Keyboard.Focus(RequestPayAmountTbx);
            };

            PayableAmountView.TurnOffEditPayableAmountModeCallback = () =>
            {
                Keyboard.Focus(RequestPayAmountTbx);
            };
        }

        public void SetPageData(CashPaymentViewModel cashPaymentViewModel)
        {
            // Both the cash view model and its page view model are required. If either is null, it
            // throws before any field or binding changes.
            if (cashPaymentViewModel == null)
            {
                throw new ArgumentNullException();
            }

            if (cashPaymentViewModel.PaymentPageViewModel == null)
            {
                throw new ArgumentNullException();
            }

            this._cashPaymentViewModel = cashPaymentViewModel;
            this._paymentPageViewModel = cashPaymentViewModel.PaymentPageViewModel;

            this.RequestPayAmountTbx.DataContext = this._cashPaymentViewModel;
            this.DataContext = this._paymentPageViewModel;
        }

        private void DeductionClick(object sender, RoutedEventArgs e)
        {
            this.DeductionDiscountView.EnableDeductionDiscount();
        }

        /// <summary>
        /// The quick buttons replace RequestPayAmount rather than adding to it, and they need
        /// SetPageData to have run first.
        /// </summary>
        private void OneHundredClick(object sender, RoutedEventArgs e)
        {
            int value = 100;
            this._cashPaymentViewModel.RequestPayAmount = value;
        }

        private void HalfHundredClick(object sender, RoutedEventArgs e)
        {
            int value = 50;
            this._cashPaymentViewModel.RequestPayAmount = value;
        }

        /// <summary>
        /// The payable amount is floored, so for example 87.6 becomes 87.
        /// </summary>
        private void WipeZeroClick(object sender, RoutedEventArgs e)
        {
            PayableAmountView.WipeZero();
        }
    }
}
