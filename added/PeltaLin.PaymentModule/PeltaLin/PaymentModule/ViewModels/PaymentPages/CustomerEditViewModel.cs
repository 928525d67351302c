using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;

namespace PeltaLin.PaymentModule.ViewModels.PaymentPages
{
    /// <summary>
    /// The member of the order on the payment page: choosing, changing and removing it, which runs the
    /// order's member prices and promotions again. Held in no part: written from its callers (the
    /// payment page's member, points, coupon and scan-code view models, SelectCustomerPage).
    /// </summary>
    public class CustomerEditViewModel : ComponentViewModel
    {
        private IEnumerable<Customer> _customers = Enumerable.Empty<Customer>();

        public CustomerEditViewModel(PaymentPageViewModel paymentPageViewModel, PaymentCaculateContext context)
            : base(paymentPageViewModel ?? throw new ArgumentNullException(nameof(paymentPageViewModel)))
        {
            Context = context;
        }

        public PaymentCaculateContext Context { get; }

        public Customer Customer => Context?.Customer;

        public bool HasCustomer => Customer != null && Customer.UId > 0;

        /// <summary>Whether changing the member runs the order's promotions again (a refund to the member's balance does not).</summary>
        public bool NeedRunPromotionOnChangeCustomer { get; set; } = true;

        /// <summary>The operation that opened the member editor (the till's point exchange), to go back to once a member is chosen.</summary>
        public object FromData { get; set; }

        /// <summary>The members the card reader or search found, to choose from.</summary>
        public IEnumerable<Customer> Customers
        {
            get { return _customers; }
            private set { _customers = value ?? Enumerable.Empty<Customer>(); RaiseNotifyPropertyChanged(nameof(Customers)); }
        }

        /// <summary>Opens the member selection of the payment page.</summary>
        public bool Select()
        {
            return PaymentPageViewModel.Controller?.OpenSelectCustomerDialog(this) == true;
        }

        /// <summary>Takes the member off the order.</summary>
        public bool Unselect()
        {
            return ChangeCustomer((Customer)null);
        }

        public bool SetCustomers(IEnumerable<Customer> customers, Customer usedCustomer)
        {
            Customers = customers;
            if (usedCustomer != null)
            {
                return ChangeCustomer(usedCustomer);
            }
            var list = Customers.ToList();
            return list.Count == 1 && ChangeCustomer(list[0]);
        }

        /// <summary>Puts the member on the order (null removes it); the order's prices and payments are worked out again.</summary>
        public bool ChangeCustomer(Customer customer)
        {
            if (Context == null)
            {
                return false;
            }
            string msg;
            if (!Context.ChangeCustomer(customer, NeedRunPromotionOnChangeCustomer, out msg))
            {
                PaymentPageViewModel.Controller?.ShowMessage(msg);
                return false;
            }
            Refresh();
            return true;
        }

        /// <summary>Loads the member by its id from the store and puts it on the order.</summary>
        public bool ChangeCustomer(long customerUid)
        {
            if (customerUid <= 0)
            {
                return false;
            }
            var result = ObjectsContainer.GetObject<ICustomerServices>().QueryCustomerByUid(customerUid, 1);
            if (result?.data == null)
            {
                PaymentPageViewModel.Controller?.ShowMessage(result?.GetMessage() ?? "查找不到相关会员！".Localize());
                return false;
            }
            return ChangeCustomer(result.data);
        }

        /// <summary>Shows the member's current balance and points and the amounts that follow from them.</summary>
        public void Refresh()
        {
            RaiseNotifyPropertyChanged(nameof(Customer));
            RaiseNotifyPropertyChanged(nameof(HasCustomer));
            PaymentPageViewModel.RefreshOrderDiscountAndPayments(this);
        }
    }
}
