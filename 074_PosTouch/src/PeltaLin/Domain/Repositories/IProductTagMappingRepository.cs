/*
 * Declares a paged tag read for a group, using an offset and a page size, with an out total count.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public interface IProductTagMappingRepository
    {
        List<ProductTag> GetProductTag(long groupUid, int offsetSize, int pageSize, out int recordCount);
    }
}
