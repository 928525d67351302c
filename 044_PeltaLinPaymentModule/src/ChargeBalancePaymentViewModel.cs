/*
 * Payment option that pays from an account balance. The constructor reads the balance from the
 * context's Order, passes it to the ChargeBalancePayment, and hides the option when the balance
 * cannot cover the order amount.
 */
namespace PeltaLin.PaymentModule
{
    using PeltaLin.Core;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Services;
    using PeltaLin.PaymentModule.Implementations;
    using PeltaLin.Persistence;
    using System;

    public class ChargeBalancePaymentViewModel:PaymentViewModel
    {
        private decimal _balance;

        public ChargeBalancePaymentViewModel(PaymentPageViewModel pageViewModel, PaymentCaculateContext context, IPayment payment):base(pageViewModel, context, payment)
        {
            // Resolved by dynamic binding at run time; a null context or Order yields null and
            // leads to the exception below.
            dynamic accountBalance = (context as dynamic)?.Order?.AccountBalance;
            if (accountBalance != null)
            {
                Balance = Convert.ToDecimal(accountBalance);
                (payment as ChargeBalancePayment).SetBalance(Balance);
                // Example: a balance of 50 against an order of 80 hides the option, and so does a
                // balance of 0.
                if (Balance <= 0 || Balance < context.OrderAmount) //挂账余额不可用时
                {
                    Visible = false;
                    return;
                }
   
            }
            else {

                // Without a balance, construction fails rather than showing the option.
                throw new Exception("未能获取挂账余额".Localize("PeltaLin.PaymentModule"));
            }
            
          
        }
        
        public decimal Balance
        {
            get { return _balance; }
            private set
            {
                _balance = value;
                RaiseNotifyPropertyChanged("Balance");
            }
        }
    }

}
