/*
 * Product tag lookups: all groups, a paged tag list for one group, and the tags or tag ids of one
 * product.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public interface IProductTagRepository
    {
        IEnumerable<ProductTagGroup> GetAllProductTagGroup();

        List<ProductTag> GetProductTag(string groupUid, int offsetSize, int pageSize, out int recordCount);

        List<ProductTag> GetProductTagsByProductUid(long productUid);

        List<ProductTag> GetProductTagsByProductUidAndGroupName(long productUid, string groupName);
        /// <summary>
        /// Returns a list of longs, unlike the ProductTag lists above.
        /// </summary>
        List<long> GetTagIdByProductUId(long productUId);
    }
}
