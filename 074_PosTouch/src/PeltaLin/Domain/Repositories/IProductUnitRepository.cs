/*
 * Declares product unit reads: the base and request units for a product uid, and all units. It
 * also takes on the ICacheable contract.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    public interface IProductUnitRepository : ICacheable
    {
        ProductUnit GetBaseProductUnitByProductUId(long productUId);
        ProductUnit GetRequestProductUnitByProductUId(long productUId);
        IEnumerable<ProductUnit> GetAllProductUnits();
    }
}
