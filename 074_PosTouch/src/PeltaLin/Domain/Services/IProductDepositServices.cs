/*
 * Handles customer product deposits: counts deposited quantity per long key, queries a customer's
 * deposits, adds one, and takes a deposit with any failure text in msg.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Services
{
    public interface IProductDepositServices : IBaseServices
    {
        Dictionary<long, decimal> CountDepositQuantity();
        List<CustomerProductDepositItem> QueryCustomerDeposit(QueryCustomerProductDepositRequest customerProductDepositRequest);
        bool AddDeposit(AddDepositRequest addDepositRequest);
        bool TakeDepositSupportFromChainStore(TakeDepositRequest takeDepositRequest, out string msg);
    }
}
