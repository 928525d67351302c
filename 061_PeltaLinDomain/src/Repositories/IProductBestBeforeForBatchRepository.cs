/*
 * Declares storage for per-batch best-before records: bulk add-or-update, deletion by product, by
 * batch or all at once, and reads by type, including a paged product listing over a set of UIds.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    public interface IProductBestBeforeForBatchRepository
    {
        bool AddOrUpdateProductBestBeforeForBatch(IEnumerable<ProductBestBeforeForBatch> productBestBeforeForBatchs);

        bool DeleteProductBestBeforeForBatchForProductUid(long productUid);

        /// <summary>
        /// Deletes the record of one batch; the product's other batches keep theirs.
        /// </summary>
        bool DeleteProductBestBeforeForBatchForBatchUid(long productBatchUid);

        /// <summary>
        /// Takes an int type and returns UIds, and those can feed the uids parameter of the paged
        /// query below.
        /// </summary>
        IEnumerable<long> GetProductBestBeforeForBatch(int type);

        /// <summary>
        /// Pages by pageNum and pageSize, and count comes back as an out parameter.
        /// </summary>
        IEnumerable<Product> GetProductBestsByUids(IEnumerable<long> uids, int type, int pageNum, int pageSize, out int count);

        IEnumerable<ProductBestBeforeForBatch> GetProductBestBeforeForBatchs();

        bool DeleteAllProductBestBeforeForBatch();
    }
}
