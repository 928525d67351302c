/*
 * Declares paged lookups for a category browser. Each lookup takes a ProductCategorySelector and
 * returns one page of nodes, given by pageNum and pageSize, with a count through recordCount:
 * products in a category node, top-level categories, subcategories of a node, and period-time
 * categories.
 */
using System.Collections.Generic;

namespace PeltaLin.ProductModule
{
    public interface ICategoryProductDataProvider
    {
        IEnumerable<NodeViewModel> GetProducts(ProductCategorySelector productCategorySelector, 
                                        GroupNodeViewModel categoryNode,
                                        int pageNum, int pageSize, out int recordCount);

        IEnumerable<GroupNodeViewModel> GetCategories(ProductCategorySelector productCategorySelector,
                                       int pageNum, int pageSize, out int recordCount);

        IEnumerable<GroupNodeViewModel> GetSubCategories(ProductCategorySelector productCategorySelector,
                                       GroupNodeViewModel categoryNode,
                                       int pageNum, int pageSize, out int recordCount);

        IEnumerable<GroupNodeViewModel> GetPeriodTimeCategories(ProductCategorySelector productCategorySelector,
                                       int pageNum, int pageSize, out int recordCount);
    }
}
