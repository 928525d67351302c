using PeltaLin.Domain.Objects;

namespace PeltaLin.CustomerModule
{
    /// <summary>
    /// The requester of a member request as the module's screens see it (their ICustomerSelectorActionHander): the
    /// member the request starts from, the requester's own handler (when it gives one) told of each change as the
    /// selector confirms it, and the member chosen, which ModuleMain puts back on the request.
    /// </summary>
    internal class CustomerSelectorAnswer : ICustomerPanelSelectorActionHander
    {
        private readonly Customer current;
        private readonly ICustomerSelectorActionHander requester;

        public CustomerSelectorAnswer(Customer current, ICustomerSelectorActionHander requester)
        {
            this.current = current;
            this.requester = requester;
        }

        /// <summary>
        /// Whether a member was chosen (or the member taken off) on the screens.
        /// </summary>
        public bool IsChanged { get; private set; }

        /// <summary>
        /// The member chosen (null when the member was taken off).
        /// </summary>
        public Customer Chosen { get; private set; }

        public Customer Customer
        {
            get { return IsChanged ? Chosen : (requester?.Customer ?? current); }
        }

        public bool ChangeCustomer(Customer customer, out string msg)
        {
            msg = string.Empty;
            if (requester != null && !requester.ChangeCustomer(customer, out msg))
            {
                return false;
            }
            Chosen = customer;
            IsChanged = true;
            return true;
        }

        public bool OnCustomerChanging(Customer currentCustomer, Customer newCustomer)
        {
            return requester?.OnCustomerChanging(currentCustomer, newCustomer) ?? true;
        }

        public void OnCustomerChanged(Customer previousCustomer, Customer currentCustomer)
        {
            requester?.OnCustomerChanged(previousCustomer, currentCustomer);
        }

        public void OpenDetail(Customer customer)
        {
            (requester as ICustomerPanelSelectorActionHander)?.OpenDetail(customer);
        }

        public bool UnSelectCustomer(out string msg)
        {
            var panel = requester as ICustomerPanelSelectorActionHander;
            if (panel == null)
            {
                return ChangeCustomer(null, out msg);
            }
            if (!panel.UnSelectCustomer(out msg))
            {
                return false;
            }
            Chosen = null;
            IsChanged = true;
            return true;
        }
    }
}
