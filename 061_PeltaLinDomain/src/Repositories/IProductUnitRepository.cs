/*
 * Cached product unit lookups; it extends ICacheable.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;

namespace PeltaLin.Domain.Repositories
{
    public interface IProductUnitRepository: ICacheable
    {
        ProductUnit GetBaseProductUnitByProductUId(long productUId);

        ProductUnit GetRequestProductUnitByProductUId(long productUId);

        IEnumerable<ProductUnit> GetAllProductUnits();

        /// <summary>
        /// Takes an IEnumerable of product uids.
        /// </summary>
        IEnumerable<ProductUnitExchange> GetProductUnitExchanges(IEnumerable<long> productUids);

        /// <summary>
        /// Returns a dictionary from a long key to a string for the given product uids.
        /// </summary>
        Dictionary<long, string> GetAllBaseProductUnit(IEnumerable<long> productUids);
    }
}
