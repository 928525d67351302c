/*
 * Wraps the store backend calls that look up and register this host machine. Each call builds a
 * HostRegisterRequestModel and sends it with DoStoreApiRequest and a timeout argument of 30 *
 * 1000. It then turns the ApiResult into a bool result with an out message. Successful
 * registrations, forced or not, save the returned RSA private and public keys to the system
 * settings repository through SetHostRSAKey.
 */
using Newtonsoft.Json;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.HostService.Objects;
using HostRegisterResponseModel = PeltaLin.HostService.Objects.HostRegisterResponseModel;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Helpers;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.Objects
{
    public class HostServices : IBaseServices
    {
        /// <summary>
        /// Returns the local adapter IP list as is, the same result as GetAllIPString.
        /// </summary>
        public IEnumerable<string> GetDeviceIPString()
        {
            IEnumerable<string> ipList = NetHelper.GetLocalAdapterIPList();
            return ipList;
        }

        public IEnumerable<string> GetAllIPString()
        {
            return NetHelper.GetLocalAdapterIPList();
        }

        /// <summary>
        /// pc使用自动注册主机
        /// </summary>
        public bool GetHost(out GetHostResponseModel data, out string msg)
        {
            // The request is sent with no fields set, unlike the registration calls.
            HostRegisterRequestModel request = new HostRegisterRequestModel();
            var r = this.DoStoreApiRequest<HostRegisterRequestModel, ApiResult<GetHostResponseModel>>(HostServicePathConsts.GetHost, request, 30 * 1000);
            if (r.Status == ResponseStatus.Success)
            {
                // On success data is the response body and msg is empty. On failure data is null
                // and msg comes from GetMessage.
                data = r.Data;
                msg = string.Empty;
                return true;
            }
            data = null;
            msg = r.GetMessage();
            return false;
        }

        /// <summary>
        /// pc使用自动注册主机
        /// </summary>
        public bool GetHost2(out GetHostResponseModels data, out string msg)
        {
            HostRegisterRequestModel request = new HostRegisterRequestModel();
            // Same flow as GetHost, but against the GetHost2 path and read into the plural
            // response model.
            var r = this.DoStoreApiRequest<HostRegisterRequestModel, ApiResult<GetHostResponseModels>>(HostServicePathConsts.GetHost2, request, 30 * 1000);
            if (r.Status == ResponseStatus.Success)
            {
                data = r.Data;
                msg = string.Empty;
                return true;
            }
            data = null;
            msg = r.GetMessage();
            return false;
        }

        /// <summary>
        /// Matches RegisterHost except that isReplace is true and no error code is returned.
        /// </summary>
        public bool ForceReplaceHost(IEnumerable<string> ipList, int port, string deviceId, string clientVersion, out string msg)
        {
            msg = string.Empty;
            HostRegisterRequestModel request = new HostRegisterRequestModel
            {
                ipList = string.Join(",", ipList),
                deviceUid = deviceId,
                port = port,
                clientVersion = clientVersion,
                isReplace = true
            };
            var r = this.DoStoreApiRequest<HostRegisterRequestModel, ApiResult<HostRegisterResponseModel>>(HostServicePathConsts.RegisterHost, request, 30 * 1000);
            if (r.Status == ResponseStatus.Success)
            {
                // Keys are stored only when the backend reports success. A failed call leaves any
                // earlier keys in place.
                SetHostRSAKey(r.Data.keydata, r.Data.pubkeydata);
                return true;

            }
            msg = r.GetMessage();
            return false;
        }

        public bool RegisterHost(IEnumerable<string> ipList, int port, string deviceId, string clientVersion, out string msg,out int errorCode)
        {
            // Set first so the out parameter stays 0 on the success path.
            errorCode = 0;
            HostRegisterRequestModel request = new HostRegisterRequestModel
            {
                ipList = string.Join(",", ipList),
                deviceUid = deviceId,
                port = port,
                clientVersion = clientVersion,
                isReplace = false
            };
            var r = this.DoStoreApiRequest<HostRegisterRequestModel, ApiResult<HostRegisterResponseModel>>(HostServicePathConsts.RegisterHost, request, 30 * 1000);
            if (r.Status == ResponseStatus.Success)
            {
                msg = string.Empty;
                SetHostRSAKey(r.Data.keydata,r.Data.pubkeydata);
                return true;

            }
            msg = r.GetMessage();
            // A failure response without an error code also yields 0, so 0 alone does not mean
            // success.
            errorCode = r.ErrorCode??0;
            return false;
        }

        /// <summary>
        /// Writes the private and public keys under fixed setting names, each with an empty third
        /// argument.
        /// </summary>
        private void SetHostRSAKey(string prikey,string pubkey)
        {
            // The repository is looked up from ObjectsContainer on every call, not held in a
            // field.
            var sysRepo = ObjectsContainer.GetObject<ISystemSettingRepository>();
            sysRepo.Set("HostRSAPrivateKey",prikey, string.Empty);
            sysRepo.Set("HostRSAPublicKey", pubkey,string.Empty);
        }
    }
}
