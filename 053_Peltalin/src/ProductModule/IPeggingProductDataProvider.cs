/*
 * Declares one paged product query, driven by a PeggingProductSelector, that reports a count
 * through recordCount.
 */
using System.Collections.Generic;

namespace PeltaLin.ProductModule
{
    public interface IPeggingProductDataProvider
    {
        IEnumerable<NodeViewModel> GetProducts(PeggingProductSelector productSelector,
                                        int pageNum, int pageSize, out int recordCount);
    }
}
