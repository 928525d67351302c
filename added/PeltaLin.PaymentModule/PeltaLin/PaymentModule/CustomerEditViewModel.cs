using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// The member of the order on the payment page: changing it runs the order's promotions again for the
    /// new member (prices, points, balance payments) and tells the other components (SelectedCustomerChangedEvent).
    /// Written from its callers (OrderOperateViewModel.TrySelectCustomer, the coupon, points and balance view
    /// models, the entrance controls).
    /// </summary>
    public class CustomerEditViewModel : OrderOperateViewModel
    {
        public CustomerEditViewModel(PaymentPageViewModel pageViewModel, PaymentCaculateContext context)
            : base(pageViewModel, context)
        {
        }

        public Customer Customer => Context.Customer;

        /// <summary>Sets the order's member; the previous one is reported with the new one.</summary>
        public bool ChangeCustomer(Customer customer)
        {
            var previous = Context.Customer;
            string msg;
            if (!Context.ChangeCustomer(customer, true, out msg))
            {
                Controller?.ShowMessage(msg);
                return false;
            }
            PaymentPageViewModel.RefreshOrderDiscountAndPayments();
            RaiseNotifyPropertyChanged(nameof(Customer));
            EventAggregatorFactory.GetInstance().GetEvent<SelectedCustomerChangedEvent>()
                .Publish(new SelectedCustomerChangedEventArgs(previous, customer));
            return true;
        }

        /// <summary>
        /// Applies the member with this id again after it was edited elsewhere (recharge, details). Only the
        /// order's own member can be re-applied: loading another member by id needs the customer services.
        /// </summary>
        public bool ChangeCustomer(long customerUid)
        {
            var current = Context.Customer;
            if (current == null || current.UId != customerUid)
            {
                return false;
            }
            return ChangeCustomer(current);
        }

        /// <summary>Re-applies the current member (its balance or points changed).</summary>
        public void Refresh()
        {
            if (Context.Customer != null && Context.Customer.UId != 0)
            {
                ChangeCustomer(Context.Customer);
            }
        }

        /// <summary>Removing the member leaves the order without one.</summary>
        protected override bool OnUnselect()
        {
            if (Context.Customer == null)
            {
                return true;
            }
            return ChangeCustomer((Customer)null);
        }
    }
}
