/*
 * Matches a scanned customer to the current payment. The constructor wraps the customer and turns
 * on balance-first use when they hold money. InitData attaches the customer to the payment context
 * and refreshes the page's discounts, customer editor and coupons. Confirm then finalizes any
 * selected coupons, while Cancel undoes the customer selection. State is shared through
 * PaymentPageViewModel and Context.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using System.Linq;
namespace PeltaLin.PaymentModule
{
    internal class ScanCodeMatchCustomerViewModel : Bindable
    {
        public ScanCodeMatchCustomerViewModel(PaymentPageViewModel paymentPageViewModel, PaymentCaculateContext context, Customer customer, PaymentViewModel payment)
        {
            PaymentPageViewModel = paymentPageViewModel;
            this.Context = context;
            _customer = customer;
            _paymentViewModel = payment;
            CurrentCustomer = new CustomerItemViewModel(customer);
            // Only a positive balance turns on balance-first use; a zero or negative balance
            // leaves the flag false.
            if (CurrentCustomer.Money > 0m)
            {
                this.UseCustomerBalanceFirst = true;
            }
        }
        public CustomerItemViewModel CurrentCustomer { get; }
        public PaymentPageViewModel PaymentPageViewModel { get; }
        public PaymentCaculateContext Context { get; }
        public bool UseCustomerBalanceFirst
        {
            get => _useCustomerBalanceFirst;
            set {
                _useCustomerBalanceFirst = value;
                this.RaiseNotifyPropertyChanged("UseCustomerBalanceFirst");
            }
        }
        bool _useCustomerBalanceFirst;
        Customer _customer;
        PaymentViewModel _paymentViewModel;
        /// <summary>
        /// True when the context has no customer yet or its customer's UId is 0.
        /// </summary>
        public bool CanExecute() => Context.Customer == null || Context.Customer.UId == 0;
        public bool InitData(out string msg)
        {
            // On failure, msg carries the reason, selected payments are cleared and no refresh
            // runs.
            if (!this.Context.ChangeCustomerWithPayment(this._paymentViewModel.Payment, this._customer, true, out msg))
            {
                this.PaymentPageViewModel.ClearSelectedPayments(false);
                return false;
            }
            this.PaymentPageViewModel.RefreshOrderDiscountAndPayments(this._paymentViewModel);
            this.PaymentPageViewModel.CustomerEditViewModel.Refresh();
            this.PaymentPageViewModel.CouponSelectViewModel.Select(false);
            return true;
        }
        public void Confirm()
        {
            // Coupon confirmation runs only if at least one customer coupon is selected.
            if (this.PaymentPageViewModel.CouponSelectViewModel.CustomerCouponItems.Any(o => o.IsSelected))
            {
                this.PaymentPageViewModel.CouponSelectViewModel.Confirm();
            }
        }
        public void Cancel()
        {
            this.PaymentPageViewModel.CustomerEditViewModel.Unselect();
            // Cancel clears the flag even when the constructor set it.
            this.UseCustomerBalanceFirst = false;
        }
    }
}
