/*
 * Contract for a customer input page: the customer in use, a close hook, and, in the list variant,
 * the candidate customers.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Objects
{
    public interface ICustomerInput
    {
        Customer GetUsedCustomer();

        void OnClosePage();
    }

    public interface ICustomerListInput : ICustomerInput
    {
        IEnumerable<Customer> GetCustomers();
    }
}
