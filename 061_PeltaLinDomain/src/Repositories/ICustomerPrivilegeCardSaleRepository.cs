/*
 * Records privilege card sales and refunds as separate records, each add returning a bool.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;

namespace PeltaLin.Domain.Repositories
{
    public interface ICustomerPrivilegeCardSaleRepository
    {

        bool AddCustomerPrivilegeCardSale(CustomerPrivilegeCardSale model);
        bool AddCustomerPrivilegeCardRefund(CustomerPrivilegeCardRefund model);
    }
}
