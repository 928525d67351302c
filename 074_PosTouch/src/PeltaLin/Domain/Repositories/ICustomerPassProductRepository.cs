/*
 * Declares queries and one update over customer pass products identified by long uids. It finds
 * valid products by customer or from a list of uids, checks for combos, and changes available
 * times by uid.
 */
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    public interface ICustomerPassProductRepository
    {
        /// <summary>
        /// 获取会员卡项方案
        /// </summary>
        /// <param name="customerUid">会员uid</param>
        /// <param name="isLimit">是否限定时间和启用状态</param>
        /// <returns></returns>
        List<long> GetValidateCustomerPassProductUids(long customerUid, bool isLimit);

        /// <summary>
        /// This overload takes a list of pass product uids in place of a customer uid.
        /// </summary>
        List<long> GetValidateCustomerPassProductUids(List<long> customerPassProductUids);

        bool IsComboPassProduct(long customerPassProductUid);

        bool ModifyAvailableTimesByUId(long uid, decimal count);

        List<long> GetCustomerPassProductUid(long customerUid);
    }
}
