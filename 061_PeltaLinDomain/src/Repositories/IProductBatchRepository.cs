/*
 * Declares product batch storage: bulk add-or-update, a list whose includeEnable flag defaults to
 * false, and the batches of one product.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    public interface IProductBatchRepository
    {
        bool AddOrUpdateRange(IEnumerable<ProductBatch> productBatchs);

        IEnumerable<ProductBatch> Get(bool includeEnable = false);

        IEnumerable<ProductBatch> GetByProductUid(long productUid);
    }
}
