/*
 * Returns every product tag group in a single call.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public interface IProductTagGroupRepository
    {
        IEnumerable<ProductTagGroup> GetAllProductTagGroup();
    }
}
