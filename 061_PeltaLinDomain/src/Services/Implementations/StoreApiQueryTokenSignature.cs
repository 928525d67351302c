/*
 * Signs store API requests and recovers from authentication errors. DoSignature registers this
 * instance as the request's error handler, stores the current access token and puts an MD5
 * signature into a header. RequestErrorHandler then maps server error codes to a token refresh or
 * a new sign-in. It returns true when recovery succeeded.
 */
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Event;
using PeltaLin.Infrastructure.Net;
using PeltaLin.Infrastructure.Net.Http;
using System;

namespace PeltaLin.Domain.Services.Implementations
{
    public class StoreApiQueryTokenSignature : IApiSignature, IApiResultErrorHanlder
    {
        /// <summary>
        /// Set on each DoSignature call; RefreshAccessToken later sends this value, not a freshly
        /// read one.
        /// </summary>
        protected string token;

        public virtual void DoSignature(StoreApiRequestSettings requestSetting)
        {
            // Registration happens before signing so that errors on this request are sent back to
            // RequestErrorHandler.
            requestSetting.AddErrorHanlders(this);
            token = GetToken();

            var timestamp = (string)requestSetting.Headers["time-stamp"];
            var  saltSigData = requestSetting.ApiUri == null ? string.Empty : requestSetting.ApiUri.Query;
            // Example: for a URI ending in ?a=1&b=2 the signed text is "a=1&b=2" followed by the
            // timestamp header and the token. With no URI or no query, only timestamp plus token
            // is hashed.
            if (!string.IsNullOrEmpty(saltSigData)) saltSigData = saltSigData.TrimStart(new char[] { '?' });
            var  PropertiesData = timestamp + token;

            // FormsAuthentication returns the MD5 digest as uppercase hex.
            var hashPass = System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(saltSigData + PropertiesData, "MD5");
            if (!string.IsNullOrEmpty(hashPass))
            {
                requestSetting.Headers["data-token-signature"] = hashPass;
            }
        }

        /// <summary>
        /// Reads the stored access token, defaulting to an empty string.
        /// </summary>
        public string GetToken()
        {
            var CustomerNotifycationsettingRepository = ObjectsContainer.GetObject<PeltaLin.Domain.Repositories.ISystemSettingRepository>(false);
            return CustomerNotifycationsettingRepository.GetValue(SystemSettingKey.API_ACCESS_TOKEN, "");
        }

        public virtual bool RequestErrorHandler(ApiResult apiResult, RequestSetting requestSetting)
        {
            // For codes 1032 and 1033, a failure on the refresh endpoint itself leads to a new
            // sign-in instead of another refresh. Failures on the two sign-in endpoints fall
            // through and end up returning false, so sign-in errors never start recovery. Any
            // other endpoint tries a refresh.
            if (apiResult != null && (apiResult.ErrorCode == 1032 || apiResult.ErrorCode == 1033))
            {
                var url = requestSetting.GetUri().AbsolutePath;
                if (url.EndsWith("peltalin-api/api/auth/user/refreshAccessToken"))
                {
                    var result = ReSignIn();
                    if (result)
                    {
                        // After a new sign-in the refresh call's result is rewritten as a success
                        // carrying the tokens now in settings, so the caller of the refresh sees
                        // usable tokens.
                        if (apiResult is ApiResult<StoreApiToken>)
                        {
                            var typeApiResult = apiResult as ApiResult<StoreApiToken>;
                            typeApiResult.ErrorCode = null;
                            typeApiResult.Status = ResponseStatus.Success;
                            var CustomerNotifycationsettingRepository = ObjectsContainer.GetObject<PeltaLin.Domain.Repositories.ISystemSettingRepository>(false);
                            if (typeApiResult.Result == null)
                            {
                                typeApiResult.Result = new StoreApiToken();
                            }
                            typeApiResult.Result.AccessToken = CustomerNotifycationsettingRepository.GetValue(SystemSettingKey.API_ACCESS_TOKEN, "");
                            typeApiResult.Result.RefreshToken = CustomerNotifycationsettingRepository.GetValue(SystemSettingKey.API_REFRESH_TOKEN, "");
                        }
                    }
                    return result;
                }
                else if (url.EndsWith("peltalin-api/api/auth/user/signin/")
                    || url.EndsWith("peltalin-api/api/cashier/quick/signin"))
                {
                }
                else
                {
                    return RefreshAccessToken();
                }
            }
            // Code 1028 triggers a token refresh.
            if (apiResult != null && apiResult.ErrorCode == 1028)
            {
                return RefreshAccessToken();
            }
            // Code 1027 triggers a new sign-in.
            if (apiResult != null && apiResult.ErrorCode == 1027)
            {
                return ReSignIn();
            }
            // False means the error was not handled.
            return false;
        }

        /// <summary>
        /// Sends the current account name and the token captured at signing time to the refresh
        /// service and returns its success flag.
        /// </summary>
        protected virtual bool RefreshAccessToken()
        {
            var AccessRefreshTokenRepository = ObjectsContainer.GetObject<IStoreApiServices>(false);
            string detailMessage;
            if (AccessRefreshTokenRepository.RefreshAccessToken(SecurityContext.Account.Account, token, out detailMessage))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Raises the user validation event and reports the IsSuccessed flag that handlers set on
        /// the event args.
        /// </summary>
        private bool ReSignIn()
        {
            var eventArgs = new RequestUserValidateEventArgs();
            var requestUserValidateEvent = new RequestUserValidateEvent();

            requestUserValidateEvent.RaiseEvent(eventArgs);

            return eventArgs.IsSuccessed;
        }
    }
}
