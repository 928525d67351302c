using System.Collections.Generic;
using System.Linq;
using PeltaLin.Infrastructure;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories.Implementations
{
    /// <summary>
    /// 商品单位换算: the productUnitExchange rows (enabled units only), read through the product unit
    /// repository's query of that table.
    /// </summary>
    public class ProductUnitExchangeRepository : IProductUnitExchangeRepository
    {
        public IEnumerable<ProductUnitExchange> GetProductUnitExchanges(params long[] productUIds)
        {
            return ObjectsContainer.GetObject<IProductUnitRepository>().GetProductUnitExchanges(productUIds);
        }

        /// <summary>
        /// The exchange of one unit of one product; null when the product has no such enabled unit.
        /// </summary>
        public ProductUnitExchange GetProductUnitExchange(long productUId, long productUnitUId)
        {
            return GetProductUnitExchanges(productUId).FirstOrDefault(e => e.ProductUnitUId == productUnitUId);
        }
    }
}
