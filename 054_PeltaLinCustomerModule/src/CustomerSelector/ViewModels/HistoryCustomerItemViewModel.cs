/*
 * List item for a recently used customer that can refresh its Customer from the customer service
 * by uid.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;

namespace PeltaLin.CustomerModule.CustomerSelector.ViewModels
{
    public class HistoryCustomerItemViewModel : CustomerItemViewModel
    {

        public HistoryCustomerItemViewModel(Customer customer) : base(customer)
        {

        }
        /// <summary>
        /// Keeps the current Customer when the query returns no result or no data, and always
        /// returns true with an empty message.
        /// </summary>
        internal bool UpdateCustomer(out string msg)
        {
            var customerServices = InstanceFactory.Current.GetInstance<ICustomerServices>();
            var res = customerServices.QueryCustomerByUid(this.Customer.UId, 0);
            if (res != null && res.data != null)
            {
                this.Customer = res.data;
            }
            msg = string.Empty;
            return true;
        }
    }
}
