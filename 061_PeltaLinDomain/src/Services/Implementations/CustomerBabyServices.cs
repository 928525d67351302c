/*
 * Sends customer baby records and baby tag assignments to the remote API. Each method reports
 * success as a bool and returns a message through an out parameter.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services.Implementations
{
    public class CustomerBabyServices : ICustomerBabyServices, IBaseServices
    {
        public bool AddBaby(CustomerBaby customerBaby, out string msg)
        {
            msg = string.Empty;
            var request = new CustomerBabyInfoRequestModel()
            {
                babyInfo = customerBaby
            };
            msg = "";
            var result = this.DoJavaApiRequest<CustomerBabyInfoRequestModel, ApiResult>("peltalin-api2/pos/v1/customerBaby/addBabyInfo", request);
            if (result.Status == ResponseStatus.Success)
            {
                return true;

            }
            else
            {
                // On success msg stays empty. On failure it carries the message taken from the
                // result.
                msg = result.GetMessage();
            }
            return false;
        }

        /// <summary>
        /// Unlike AddBaby, msg is set on both branches: a fixed confirmation text on success and
        /// the result's message on failure.
        /// </summary>
        public bool BabyPasteTags(PasteCustomerBabyTagsRequestModel pasteCustomerBabyTagsModel, out string msg)
        {          
            
            var ar = this.DoJavaApiRequest<PasteCustomerBabyTagsRequestModel, ApiResult>
                ("peltalin-api2/pos/v1/customerBaby/pasteTags", pasteCustomerBabyTagsModel);

            if (ar.Status == ResponseStatus.Success)
            {
                msg = "宝宝贴标签成功！";
                return true;
            }
            else
            {
               msg = ar.GetMessage();
            }
            return false;
        }
     }
}
