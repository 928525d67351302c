/*
 * Declares product batch storage: a bulk add-or-update with a success flag, and reads of all
 * batches or of one product's batches.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public interface IProductBatchRepository
    {
        bool AddOrUpdateRange(IEnumerable<ProductBatch> productBatchs);

        /// <summary>
        /// includeEnable defaults to false on both reads.
        /// </summary>
        IEnumerable<ProductBatch> Get(bool includeEnable = false);
        IEnumerable<ProductBatch> GetByProductUid(long productUid, bool includeEnable = false);
    }
}
