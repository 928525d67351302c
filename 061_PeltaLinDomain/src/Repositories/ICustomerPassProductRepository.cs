/*
 * Handles customer pass products. It finds usable uids for a customer or from a given uid list,
 * and checks whether one is a combo. It also changes available times, lists a customer's uids, and
 * replaces a customer's cards with a freshly fetched list.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    public interface ICustomerPassProductRepository
    {
        /// <summary>
        /// 获取可用的Uids（根据会员限制）
        /// </summary>
        /// <param name="customerUid"></param>
        /// <returns></returns>
        List<long> GetValidateCustomerPassProductUids(long customerUid, bool isLimit);

        /// <summary>
        /// 获取可用的会员计次卡次数
        /// </summary>
        /// <param name="customerPassProductUids"></param>
        /// <returns></returns>
        List<long> GetValidateCustomerPassProductUids(List<long> customerPassProductUids);

        bool IsComboPassProduct(long customerPassProductUid);

        /// <summary>
        /// count is a decimal, so the signature allows fractional values for the single record
        /// named by uid.
        /// </summary>
        bool ModifyAvailableTimesByUId(long uid, decimal count);

        List<long> GetCustomerPassProductUid(long customerUid);

        /// <summary>
        /// 重新拉取会员的计次卡
        /// </summary>
        /// <param name="customerUid"></param>
        /// <param name="customerPassProducts"></param>
        /// <returns></returns>
        bool ReloadCustomerPassProduct(long customerUid, List<CustomerPassProduct> customerPassProducts);
    }
}
