/*
 * Declares product price reads: all price records, or the record for one product UId.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    public interface IProductPriceRepository
    {
        IEnumerable<ProductPrice> GetAllProductPrice();

        ProductPrice GetProductPriceByProductUid(long productUid);
    }
}
