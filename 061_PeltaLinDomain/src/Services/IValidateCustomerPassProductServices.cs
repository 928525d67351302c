/*
 * Declares validation of customer pass products from a request model, plus lookups of validated
 * uids.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Services
{
    public interface IValidateCustomerPassProductServices : IBaseServices
    {
        List<ValidateCustomerPassProduct> ValidateCustomerPassProduct(ValidateCustomerPassProductRequest model);

        /// <summary>
        /// Looks up validated uids by customer. isLimit defaults to true; the overload below works
        /// from given pass product uids instead.
        /// </summary>
        List<long> GetValidateCustomerPassProductUids(long customerUid, bool isLimit = true);

        List<long> GetValidateCustomerPassProductUids(List<long> customerPassProductUids);
    }
}
