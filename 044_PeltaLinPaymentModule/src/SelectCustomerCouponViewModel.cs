/*
 * Supports a payment-time step for a member customer that offers coupons, a balance top-up,
 * customer details or quitting the payment. CanExecute decides whether the step applies: the
 * customer must have a nonzero UId and either a coupon usable in the order or too little card
 * balance for the payable amount. InitData and Confirm go through the page's
 * CouponSelectViewModel. QuitPayment only sets IsQuitPayment for the caller to read. GotoRecharge
 * runs cashier authorization and the controller's recharge, then refreshes the page's customer.
 */
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit;
using PeltaLin.Domain.Events;
using System.Windows;

namespace PeltaLin.PaymentModule
{
    internal class SelectCustomerCouponViewModel : Bindable
    {    

        public SelectCustomerCouponViewModel(PaymentPageViewModel paymentPageViewModel, PaymentCaculateContext context)
        {
            this.PaymentPageViewModel = paymentPageViewModel;
            Context = context;
            // CurrentCustomer stays null when the step does not apply.
            if (CanExecute())
            {
                CurrentCustomer = new CustomerItemViewModel(Context.Customer);
            }
        }

        public CustomerItemViewModel CurrentCustomer
        {
            get;
        }

        public PaymentPageViewModel PaymentPageViewModel
        {
            get;
        }

        public PaymentCaculateContext Context
        {
            get;
        }

        /// <summary>
        /// Null until QuitPayment sets it to true; nothing here sets it to false.
        /// </summary>
        public bool? IsQuitPayment
        {
            get;
            set;
        }

        public bool HasSufficientBalance
        {
            get
            {
                // A card balance of 50 against a payable amount of 80 gives false.
                return Context.Customer.GetCardMoney() >= Context.PayableAmount;
            }
        }
        

        public bool CanExecute()
        {
            bool result = false;
            // A null customer or a UId of 0 returns false before HasSufficientBalance is read,
            // since that property dereferences Customer.
            if (Context.Customer != null && Context.Customer.UId != 0)
            {
                if (PaymentPageViewModel.CouponSelectViewModel.CustomerCouponItems.Any(o => o.EnableUseInOrder == true)
                    || !HasSufficientBalance)
                {
                    result = true;
                }
            }
            return result;
        }

        public bool InitData(out string msg)
        {
            msg = string.Empty;
            // msg is always empty; the result comes entirely from Select(false).
            return PaymentPageViewModel.CouponSelectViewModel.Select(false);
        }

        public void Confirm()
        {
            // Confirm is forwarded only when at least one customer coupon is selected; otherwise
            // nothing is applied.
            if (PaymentPageViewModel.CouponSelectViewModel.CustomerCouponItems.Any(o => o.IsSelected == true))
            {
                PaymentPageViewModel.CouponSelectViewModel.Confirm();
            }
        }

        public void Cancel()
        {

        }

        public void QuitPayment()
        {
            IsQuitPayment = true;
        }

        public void ShowCustomerDetail()
        {
            var customer = Context?.Customer;
            if (customer != null)
            {
                RequestCustomerEvent customerEvent = new RequestCustomerEvent();
                RequestCustomerArgs args = new RequestCustomerArgs()
                {
                    SelectorStyle = CustomerOperationType.CustomerDetails,
                    Customer = customer,
                    OpenWindowSize = new Size(1024, 768),
                    OpenWindowState = System.Windows.WindowState.Normal,
                };
                customerEvent.RaiseEvent(args);
                // After the details event is raised, the page's customer is reloaded by UId so
                // that edits made there are picked up.
                PaymentPageViewModel.CustomerEditViewModel.ChangeCustomer(customer.UId);
            }
        }

        public  bool GotoRecharge()
        {
            RequestCashierManagerEventArgs ea = new RequestCashierManagerEventArgs
            {
                CashierAuthVerify = new CashierAuthVerify(CashierAuthKey.PAYMENT_RECHARGE, false, 1)
            };
            new RequestCashierManagerEvent().RaiseEvent(ea);
            // Without successful cashier authorization, no recharge is attempted.
            if (!ea.IsSuccessed)
            {
                return false;
               
            }

            Customer customer = Context.Customer;
            CustomerAttachedInfo isUpgrading = customer.AttachedInfoResult;
            Customer customerAfter = Context.Customer;
            if (customerAfter == null || customerAfter.UId <= 0)
            {
                return false;
            }
            // The balance is captured before the recharge so that a real change can be detected
            // afterwards.
            decimal amountBefore = customerAfter.GetCardMoney();

            // The controller may replace customerAfter through ref, so it can differ from customer
            // afterwards.
            if (PaymentPageViewModel.Controller.GotoRecharge(ref customerAfter))
            {
                // A new object or changed attached info means a reload by UId plus a coupon
                // refresh; otherwise the same object is pushed back to the page.
                if (customerAfter != customer || customerAfter.AttachedInfoResult != customer.AttachedInfoResult)
                {
                    PaymentPageViewModel.CustomerEditViewModel.ChangeCustomer(customerAfter.UId);
                    PaymentPageViewModel.CouponSelectViewModel.LoadCustomerCouponAsync();
                }
                else
                {
                    PaymentPageViewModel.CustomerEditViewModel.ChangeCustomer(customerAfter);
                }
                var amountAfter = customerAfter.GetCardMoney();
                // Returns true only if the card money changed; a balance of 100 before and 100
                // after gives false even when the recharge call succeeded.
                if (amountBefore == amountAfter)
                {
                    return false;
                }
                return true;
            }
            return false;
        }
    }
}
