/*
 * Declares a cacheable lookup of a nullable decimal discount for a product category and customer
 * category pair.
 */
using PeltaLin.Infrastructure.Data;

namespace PeltaLin.Domain.Repositories
{
    public interface IProductCategoryDisRepository : ICacheable
    {
        decimal? GetCategoryDisCountByProductUId(long productCategoryUId, long customerCategoryUid);
    }
}
