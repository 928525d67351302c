using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Net.Http;

namespace PeltaLin.Domain.Services.Implementations
{
    /// <summary>
    /// The store API's access-token signature: the request's body, its time stamp and the stored
    /// access token, hashed into the data-token-signature header (as StoreApiQueryTokenSignature signs
    /// a query's parameters). The signature handles the errors of the requests it signs: an expired
    /// token (1028) is refreshed once and the request retried; the token refresh itself is not.
    /// The account-in-header, device and form-data signatures derive from it.
    /// </summary>
    public class StoreApiSignature : IApiSignature, IApiResultErrorHanlder
    {
        private const string RefreshAccessTokenPath = "peltalin-api/api/auth/user/refreshAccessToken";

        protected string token;

        public virtual void DoSignature(StoreApiRequestSettings requestSetting)
        {
            requestSetting.AddErrorHanlders(this);
            token = GetToken();

            string timeStamp;
            requestSetting.Headers.TryGetValue("time-stamp", out timeStamp);
            string content = requestSetting.GetContentString();
            var sign = System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(content + timeStamp + token, "MD5");
            if (!string.IsNullOrEmpty(sign))
            {
                requestSetting.Headers["data-token-signature"] = sign;
            }
        }

        public string GetToken()
        {
            var settingRepository = ObjectsContainer.GetObject<PeltaLin.Domain.Repositories.ISystemSettingRepository>(false);
            return settingRepository.GetValue(SystemSettingKey.AccessToken, "");
        }

        public virtual bool RequestErrorHandler(ApiResult apiResult, RequestSetting requestSetting)
        {
            if (apiResult != null && apiResult.ErrorCode == 1028)
            {
                var path = requestSetting.GetUri().AbsolutePath;
                if (!path.EndsWith(RefreshAccessTokenPath))
                {
                    return RefreshAccessToken();
                }
            }
            return false;
        }

        protected virtual bool RefreshAccessToken()
        {
            var storeApiService = ObjectsContainer.GetObject<IStoreApiServices>(false);
            string newToken;
            return storeApiService.RefreshAccessToken(SecurityContext.Account.Account, token, out newToken, this);
        }
    }
}
