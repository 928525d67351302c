/*
 * Minimal ICustomerSelectorActionHander that owns a CustomerEditViewModel and accepts every change
 * without acting on it. Customer is never assigned, so it stays null and the editor starts with no
 * current customer.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;

namespace PeltaLin.CustomerModule.CustomerSelector
{
    public class CustomerLoseViewModel : Bindable, ICustomerSelectorActionHander
    {
        public CustomerLoseViewModel()
        {
            // TraceId is set here before anything assigns CustomerSearchService, so the service
            // receives it.
            CustomerEditViewModel = new CustomerEditViewModel(this)
            {
                TraceId = CustomerModuleArgs.TraceId
            };
        }

        #region Implementation of ICustomerSelectorActionHander

        public CustomerEditViewModel CustomerEditViewModel { get; private set; }

        public Customer Customer { get; }

        public bool ChangeCustomer(Customer customer, out string msg)
        {
            msg = "";
            return true;
        }

        public void OnCustomerChanged(Customer previousCustomer, Customer currentCustomer)
        {
            
        }

        public bool OnCustomerChanging(Customer currentCustomer, Customer newCustomer)
        {
            return true;
        }

        #endregion
    }

}
