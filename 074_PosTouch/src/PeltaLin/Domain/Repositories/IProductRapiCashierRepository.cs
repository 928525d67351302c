/*
 * Declares a batch add of ProductRapiCashier entries and a read that returns them as Product
 * objects.
 */
namespace PeltaLin.Domain.Repositories
{
    using PeltaLin.Domain.Objects;
    using System.Collections.Generic;

    public interface IProductRapiCashierRepository
    {
        bool Add(List<ProductRapiCashier> productRapiCashierModel);
        List<Product> GetProductRapiCashier();
    }
}
