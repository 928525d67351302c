/*
 * Extends the store API request signing with a fallback to an older device id. When a token
 * refresh fails with error code 1032 and an old id exists, the error handler sets a flag and turns
 * the failed refresh result into a success built from stored tokens. From then on, DoSignature
 * rewrites the device headers before the base signing runs.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Net.Http;
using PeltaLin.Domain.Repositories;

namespace PeltaLin.Domain.Services.Implementations
{
    public class StoreApi2DeviceSignature : StoreApiSignature
    {
        /// <summary>
        /// Only ever set to true, in RequestErrorHandler; after that every request signed by this
        /// instance carries the old id.
        /// </summary>
        private bool useOldDeviceNo = false;

        private string oldDeviceNo = null;

        public StoreApi2DeviceSignature()
        {
            var sysService = ObjectsContainer.GetObject<Services.ISystemServices>();
            // Read once at construction; a null or empty value disables the fallback in
            // RequestErrorHandler.
            oldDeviceNo = sysService.GetOldDeviceId();
        }

        public override void DoSignature(StoreApiRequestSettings requestSetting)
        {
            if (useOldDeviceNo)
            {
                // Both headers are cleared so that the old id is sent only under deviceNumber.
                requestSetting.Headers.Remove("deviceNumber");
                requestSetting.Headers.Remove("oldDeviceNumber");

                requestSetting.Headers.Add("deviceNumber", oldDeviceNo);
            }

            base.DoSignature(requestSetting);
        }

        public override bool RequestErrorHandler(ApiResult apiResult, RequestSetting requestSetting)
        {
            // The useOldDeviceNo check means only the first matching 1032 error switches ids;
            // later ones fall through to the base handler.
            if(apiResult != null && apiResult.ErrorCode == 1032 && !string.IsNullOrEmpty(oldDeviceNo) && !useOldDeviceNo)
            {
                string path = requestSetting.GetUri().AbsolutePath;
                if (path.EndsWith("peltalin-api/api/auth/user/refreshAccessToken"))
                {
                    useOldDeviceNo = true;
                    // If the cast yields null, nothing is patched, but the error still counts as
                    // handled.
                    ApiResult<StoreApiToken> apiResult2 = apiResult as ApiResult<StoreApiToken>;
                    if (apiResult2 != null)
                    {
                        apiResult2.ErrorCode = null;
                        apiResult2.Status = ResponseStatus.Success;
                        var settingRepo = ObjectsContainer.GetObject<ISystemSettingRepository>();
                        if(apiResult2.Result == null)
                        {
                            apiResult2.Result = new StoreApiToken();
                        }
                        // Tokens come from stored settings and default to empty strings.
                        apiResult2.Result.AccessToken = settingRepo.GetValue(SystemSettingKey.StoreApiAccessToken, "");
                        apiResult2.Result.RefreshToken = settingRepo.GetValue(SystemSettingKey.StoreApiRefreshToken, "");
                    }
                    return true;
                }
            }
            
            return base.RequestErrorHandler(apiResult, requestSetting);
        }

        protected override bool RefreshAccessToken()
        {
            var storeApiService = ObjectsContainer.GetObject<IStoreApiServices>();
            // Passing this means the refresh request is itself signed and error-handled by the
            // overrides above.
            var success = storeApiService.RefreshAccessToken(SecurityContext.Account.Account, this.token, out string newToken, this);

            if (success)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
