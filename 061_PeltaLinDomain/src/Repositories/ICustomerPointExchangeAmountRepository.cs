/*
 * Returns every customer point exchange amount record as a list, with no filter parameters.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public interface ICustomerPointExchangeAmountRepository
    {
        List<CustomerPointExchangeAmount> GetAllCustomerPointExchangeAmounts();
    }
}
