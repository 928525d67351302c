/*
 * Declares a cacheable lookup of a product's extra barcode record by product UId.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;

namespace PeltaLin.Domain.Repositories
{
    public interface IProductExtBarcodesRepository : ICacheable
    {
        ProductExtBarcode GetProductExtBarcodeByProductUId(long productUId);
    }
}
