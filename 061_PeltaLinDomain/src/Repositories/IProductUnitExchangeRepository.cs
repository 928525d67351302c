/*
 * Reads unit exchanges, either many at once for product uids or one for a product and unit pair.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    public interface IProductUnitExchangeRepository
    {
        /// <summary>
        /// productUIds is a params array, so a call with no arguments is legal.
        /// </summary>
        IEnumerable<ProductUnitExchange> GetProductUnitExchanges(params long[] productUIds);

        ProductUnitExchange GetProductUnitExchange(long productUId, long productUnitUId);
    }
}
