/*
 * ApiResult that exposes a Customer through a property backed by an explicit field, which starts
 * out null.
 */
namespace PeltaLin.Domain.Objects
{
    public class QueryCustomerByNumberResponseModel: ApiResult
    {
        Customer sdkCustomer;

        public Customer SdkCustomer { get { return sdkCustomer; } set { sdkCustomer = value; } }

        public QueryCustomerByNumberResponseModel() { }

    }
}
