/*
 * Answers which of a customer's pass products can be used. One method asks the Java API to
 * validate a request. The two overloads below ask the pass product repository, resolved from
 * ObjectsContainer, for valid uids and return an empty list for unusable input without querying
 * it.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.Domain.Services.Implementations
{
    public class ValidateCustomerPassProductServices : IValidateCustomerPassProductServices, IBaseServices
    {
        /// <summary>
        /// 验证会员次卡信息
        /// </summary>
        public List<ValidateCustomerPassProduct> ValidateCustomerPassProduct(ValidateCustomerPassProductRequest request)
        {
            ValidateCustomerPassProductResult result = null;
            try
            {
                result = this.DoJavaApiRequest<ValidateCustomerPassProductRequest, ValidateCustomerPassProductResult>("peltalin-api2/pos/v1/passProduct/validateCustomerPassProduct", request, 30000);

                var msg = result.GetMessage();
                if (!string.IsNullOrEmpty(msg))
                {
                    LoggerFactory.GetLogger().ErrorAsync(msg);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("验证会员次卡信息失败:" + ex.ToString());
            }
            // A null result, a null data array or an empty one all give null rather than an empty
            // list; otherwise the array is copied into a new list.
            return result == null
                || result.data == null
                || result.data.Length == 0 ? null : result.data.ToList();
        }

        /// <summary>
        /// 查询会员的次卡储值数据中，在有效期内的，且有剩余使用量的，且不包含作废的会员次卡储值UID
        /// </summary>
        /// <param name="customerUid"></param>
        /// <returns></returns>
        public List<long> GetValidateCustomerPassProductUids(long customerUid, bool isLimit = true)
        {
            // A uid of zero or below returns an empty list without a repository lookup; isLimit is
            // passed to the repository unchanged.
            if (customerUid <= 0) return new List<long>();
            var filter = new List<long>();
            var dbManager = ObjectsContainer.GetObject<ICustomerPassProductRepository>();
            return filter = dbManager.GetValidateCustomerPassProductUids(customerUid, isLimit);
        }

        public List<long> GetValidateCustomerPassProductUids(List<long> customerPassProductUids)
        {
            // Null or empty input returns a new empty list instead of querying the repository.
            if (customerPassProductUids == null || customerPassProductUids.Count == 0)
                return new List<long>();
            var filter = new List<long>();
            var dbManager = ObjectsContainer.GetObject<ICustomerPassProductRepository>();
            return filter = dbManager.GetValidateCustomerPassProductUids(customerPassProductUids);
        }
    }
}
