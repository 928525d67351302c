/*
 * Looks up the ProductOption stored for a given product uId.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public interface IProductOptionRepository
    {
        ProductOption GetProductOptionForProductUId(long productUid);
    }
}
