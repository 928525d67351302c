/*
 * Validates customer pass products from a request and returns uids, either for one customer,
 * optionally limited, or from a given uid list.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Services
{
    public interface IValidateCustomerPassProductServices : IBaseServices
    {
        List<ValidateCustomerPassProduct> ValidateCustomerPassProduct(ValidateCustomerPassProductRequest model);
        List<long> GetValidateCustomerPassProductUids(long customerUid, bool isLimit = true);
        List<long> GetValidateCustomerPassProductUids(List<long> customerPassProductUids);
    }
}
