/*
 * Declares pass product queries by product uid: enabled pass products for a list of uids, a yes/no
 * check for one uid, and a map from promotion uid to pass product uid.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    public interface IPassProductRepository
    {
        List<PassProduct> GetEnablePassProductListByProductUId(List<long> productUId);

        bool IsPassProduct(long productUId);

        /// <summary>
        /// 从数据库中获取促销方案的通用次卡
        /// </summary>
        /// <returns>
        /// key 促销方案uid ；value 通用次卡uid
        /// </returns>
        Dictionary<long, long> GetPromotionPassProductUids(params long[] productUids);
    }
}
