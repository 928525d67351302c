/*
 * Adds opening a customer's detail and unselecting the customer, with a message, to the selector
 * handler.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Objects
{
    public interface ICustomerPanelSelectorActionHander : ICustomerSelectorActionHander
    {
        void OpenDetail(Customer customer);
        bool UnSelectCustomer(out string msg);
    }
}
