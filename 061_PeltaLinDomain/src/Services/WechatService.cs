/*
 * Requests a WeChat QR code for the given text from the ActivedTSCHost service, sending the
 * current cashier uid, the industry version as an int, and the message. The response data comes
 * back through the out string, and the bool reports whether the status was Success.
 */
using PeltaLin.Domain.Objects;
using Newtonsoft.Json;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data;

namespace PeltaLin.Domain.Services
{
    public class WechatService : IWechatService, IBaseServices
    {
        public bool GenerateWechatCode(string content, out string base64String)
        {
            var model = new GenerateWechatCodeRequestModel();
            model.cashierUid = Cashier.Current.UId;
            // cashierUid and cashierId both carry Cashier.Current.UId.
            model.cashierId = Cashier.Current.UId;
            model.industry = (int)PosClientContext.IndustryVersion;
            model.message = content;
            var cashierGetPermissionResult = this.DoRequest<GenerateWechatCodeRequestModel, ApiResult<string>>
                 (RemoteServicePaths.ActivedTSCHost,
                 "/support/open/api/wxqrcode/generateCode", model, 30000);
            // base64String takes the response Data even when Status is not Success, so the return
            // value must be checked first.
            base64String = cashierGetPermissionResult.Data;
            return cashierGetPermissionResult.Status == ResponseStatus.Success;
        }
    }
}
