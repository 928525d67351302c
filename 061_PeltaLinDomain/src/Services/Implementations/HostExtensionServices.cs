/*
 * Calls the store API to register this terminal as an extension and to look up its host. Each
 * method turns the ApiResult into a success flag plus data and message out parameters. Both go
 * through DoStoreApiRequest, and RegisterExtension also logs the full request and response.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Helpers;

namespace PeltaLin.Domain.Services.Implementations
{
    public class HostExtensionServices : IHostExtensionServices, IBaseServices
    {
        public bool RegisterExtension(out ExtensionRegisterResponseModel data, out string msg)
        {
            // The registration carries every local adapter IP joined with commas, along with the
            // device id and full application version from PosClientContext.
            var ipList = NetHelper.GetLocalAdapterIPList();
            var requestModel = new ExtensionRegisterRequestModel()
            {
                ipList = string.Join(",", ipList),
                deviceUid = PosClientContext.DeviceId,
                clientVersion = PosClientContext.ApplicationFullVersion,
            };
            var extensionRegisterResult = this.DoStoreApiRequest<ExtensionRegisterRequestModel, ApiResult<ExtensionRegisterResponseModel>>("pos/v1/HostExtension/RegisterExtension", requestModel);
            
            // This is logged before the status check, so failed registrations are recorded too.
            PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().Info(
                $"【主分机】注册.请求内容:{requestModel.ToJson()},响应内容:{extensionRegisterResult.ToJson()}");


            
            // On failure data is null and msg holds the ApiResult message; on success msg is
            // empty.
            if (extensionRegisterResult.Status == ResponseStatus.Success)
            {
                data = extensionRegisterResult.Data;
                msg = string.Empty;
                return true;
            }
            else
            {
                msg = extensionRegisterResult.GetMessage();
                data = null;
                return false;
            }
        }

        public bool GetHost(out GetHostResponseModel data, out string msg, out int? errorCode)
        {
            // Set first so it is null on success; only the failure branch copies the server's
            // ErrorCode.
            errorCode = null;
            var result = this.DoStoreApiRequest<HostRegisterRequestModel, ApiResult<GetHostResponseModel>>("pos/v1/HostExtension/GetHost", new HostRegisterRequestModel());

            if (result.Status == ResponseStatus.Success)
            {
                data = result.Data;
                msg = string.Empty;
                return true;
            }
            else
            {
                data = null;
                msg = result.GetMessage();
                errorCode = result.ErrorCode;
                return false;
            }
        }
    }
}
