using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// Paying with the member's stored balance: the method needs a member on the order, shows the member's
    /// balance, and the payment itself (StoreValueCardPayment) refuses an amount above it. Written from its
    /// callers (PaymentMethodsViewModel, SimplePaymentViewController, FastPaymentProcess, CustomerBalancePage,
    /// AmountHintView).
    /// </summary>
    public class StoredValueCardPaymentViewModel : PaymentViewModel
    {
        private decimal _customerBalance;

        public StoredValueCardPaymentViewModel(PaymentPageViewModel pageViewModel, PaymentCaculateContext context, IPayment payment)
            : base(pageViewModel, context, payment)
        {
            Icon = "pack://application:,,,/PeltaLin.Resources;component/Images/Payment/StoredValueCard.png";
            RefreshCustomerBalance();
        }

        /// <summary>The usable balance of the order's member (0 without a member).</summary>
        public decimal CustomerBalance
        {
            get { return _customerBalance; }
            private set { _customerBalance = value; RaiseNotifyPropertyChanged(nameof(CustomerBalance)); }
        }

        /// <summary>True while the balance is taken first and automatically when paying (fast payment).</summary>
        public bool AutoUseCardBalance { get; private set; }

        /// <summary>
        /// Switches to using the balance automatically; only possible with a member that has a balance.
        /// </summary>
        public bool EnableAutoUseCardBalanceMode()
        {
            RefreshCustomerBalance();
            AutoUseCardBalance = Context.Customer != null && CustomerBalance > 0m;
            return AutoUseCardBalance;
        }

        public void RefreshCustomerBalance()
        {
            CustomerBalance = Context.Customer?.GetCardMoney() ?? 0m;
        }

        /// <summary>The balance can only be used with a member on the order.</summary>
        protected override bool OnSelectPayment()
        {
            RefreshCustomerBalance();
            if (Context.Customer == null || Context.Customer.UId == 0)
            {
                Controller?.ShowMessage("请设置会员！".Localize());
                return false;
            }
            return base.OnSelectPayment();
        }
    }
}
