/*
 * Declares storage for orders whose products failed to be added: add one, list all, and delete one
 * by UId or by local order number.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public interface IProductAddFailOrderRepository
    {
        void AddFailOrder(ProductAddFailOrder order);
        IEnumerable<ProductAddFailOrder> GetAllFailOrder();
        void DeleteFaileOrder(long uid);

        void DeleteFailOrderByLocalOrderNo(string localOrderNo);
    }
}
