/*
 * Stored-value card payment page. SetPageData requires the card view model and its page view
 * model; if either is null it throws before any binding changes. The balance text binds to the
 * card payment and the rest of the page to the shared page view model. The deduction button turns
 * on the deduction discount view.
 */
using System;
using System.Windows;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.PaymentModule.Views.SimplePayment
{
    public partial class CustomerBalancePage : PageEx
    {
        private PaymentPageViewModel _paymentPageViewModel = null;
        private StoredValueCardPaymentViewModel _storedValueCardPaymentViewModel = null;

        public CustomerBalancePage()
        {
            InitializeComponent();
        }

        public void SetPageData(StoredValueCardPaymentViewModel storedValueCardPaymentViewModel)
        {
            if (storedValueCardPaymentViewModel == null)
            {
                throw new ArgumentNullException();
            }

            if (storedValueCardPaymentViewModel.PaymentPageViewModel == null)
            {
                throw new ArgumentNullException();
            }

            this._storedValueCardPaymentViewModel = storedValueCardPaymentViewModel;
            this._paymentPageViewModel = storedValueCardPaymentViewModel.PaymentPageViewModel;

            this.CustomerBalanceTxt.DataContext = this._storedValueCardPaymentViewModel;
            this.DataContext = this._paymentPageViewModel;
        }

        private void DeductionClick(object sender, RoutedEventArgs e)
        {
            this.DeductionDiscountView.EnableDeductionDiscount();
        }
    }
}
