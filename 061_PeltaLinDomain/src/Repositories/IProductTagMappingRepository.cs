/*
 * Queries product tags and checks which products fall in a tag group, either by group name or by
 * group uid. Every member returns data.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public interface IProductTagMappingRepository
    {
        /// <summary>
        /// offsetSize and pageSize select the page, and recordCount passes the total back. groupUid
        /// is a string here.
        /// </summary>
        List<ProductTag> GetProductTag(string groupUid, int offsetSize, int pageSize, out int recordCount);

        List<ProductTag> GetProductTagsByProductUid(long productUid);

        List<ProductTag> GetProductTagsByProductUidAndGroupName(long productUid, string groupName);

        /// <summary>
        /// Two overloads name the group differently, one by string and the other by long uid. Both
        /// take an array of product uids and return a sequence of longs.
        /// </summary>
        IEnumerable<long> CheckProductInTagGroup(long[] productUids, string groupName);
        IEnumerable<long> CheckProductInTagGroup(long[] productUids, long groupUid);

        /// <summary>
        /// 根据标签组和标签名称获取商品uids
        /// </summary>
        /// <param name="groupName"></param>
        /// <param name="productTagName"></param>
        /// <returns></returns>
        IEnumerable<long> GetProductUidsInTagGroup(string groupName, string productTagName);
    }
}
