/*
 * Declares the lookups for pass products: one record by product UId, promotion product UId or its
 * own UId, a yes/no check for one product, and batch queries over many product UIds.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    public interface IPassProductRepository
    {
        List<PassProduct> GetDisablePassProductListByProductUId(IEnumerable<long> productUId);

        PassProduct GetPassProductByProductUId(long productUId);

        PassProduct GetPassProductByPromotionProductUId(long productUId);

        PassProduct GetPassProductByUId(long UId);

        bool IsPassProduct(long productUId);

        /// <summary>
        /// The params array lets callers pass any number of UIds, including none, and the
        /// dictionary holds each key once.
        /// </summary>
        Dictionary<long,long> GetPromotionPassProductUids(params long[] productUids);
    }
}
