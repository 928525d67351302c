/*
 * Declares one paged product search, driven by a SearchProductSelector, that reports a count
 * through recordCount.
 */
using System.Collections.Generic;

namespace PeltaLin.ProductModule
{
    public interface ISearchProductDataProvider
    {

        IEnumerable<NodeViewModel> GetProducts(SearchProductSelector searchProductSelector,
                                        int pageNum, int pageSize, out int recordCount);
    }
}
