/*
 * Declares the common attribute lookup for one product, and two queries that take a set of UIds
 * and return UIds for packing and trace-code products.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    public interface IProductCommonAttributeRepository
    {
        ProductCommonAttribute GetProductCommonAttribute(long productUId);
        IEnumerable<long> GetPackingProductUids(IEnumerable<long> uids);
        IEnumerable<long> GetTraceCodeProductUids(IEnumerable<long> uids);
    }
}
