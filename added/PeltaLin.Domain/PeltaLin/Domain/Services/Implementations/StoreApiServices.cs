/*
 * Sends requests to the store's remote hosts and always hands back text shaped like an ApiResult.
 * The typed entry points pick a host from RemoteServicePaths and build a StoreApiRequestSettings:
 * body, operator account, timeout, retries, area-domain dispatch and signature. DoRequest then
 * loops over StoreApiHttpRequest attempts with three separate budgets: attempts per area domain,
 * name-resolution failures before switching to custom DNS, and re-sends after signature error
 * handling or unexpected exceptions. When no reply text was read, the composed error ApiResult is
 * serialized instead, so callers can always deserialize the result.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Net.Http;
using System;

namespace PeltaLin.Domain.Services.Implementations
{
    /// <summary>
    /// 门店接口服务
    /// The Domain's store-API client, as the programs map it (new StoreApiServices()). It runs the
    /// request loop of PeltaLin.WinClient's StoreApiServices (retries, area domains, custom DNS,
    /// forced ApiResult-shaped reply) over the Domain's own request parts: StoreApiRequestSettings,
    /// StoreApiHttpRequest, the IApiSignature a caller passes, and the hosts of RemoteServicePaths.
    /// Token renewal is left to the signature's IApiResultErrorHanlder (ProcessError), which says
    /// whether the call is retried.
    /// </summary>
    public class StoreApiServices : IStoreApiServices
    {
        /// <summary>
        /// 创建请求参数
        /// </summary>
        protected StoreApiRequestSettings CreateRequestSettings(string host, string apiPath, BaseApiModel content, int timeout,
            bool disableDispatchAreaDomains, int gzipLimitSize, int setRetryTimes, IApiSignature apiSignature = null)
        {
            StoreApiRequestSettings settings;
            // When content is given and allows it, its Account is overwritten with the signed-in
            // operator's account. This changes the caller's own model, and an empty operator
            // account leaves the model's value.
            if (content != null)
            {
                //操作员账号处理
                if (!content.DisableReplaceAccount)
                {
                    string optAcc = SecurityContext.Account?.Account;
                    if (!string.IsNullOrEmpty(optAcc))
                    {
                        content.Account = optAcc;
                    }
                }
            }
            // Multipart form data is passed as is; any other model is serialized to JSON, and a
            // null model gives a null body.
            if (content is MsMultiPartFormData formData)
            {
                settings = new StoreApiRequestSettings(host, apiPath, formData, gzipLimitSize, apiSignature);
            }
            else
            {
                settings = new StoreApiRequestSettings(host, apiPath, content == null ? null : JsonHelper.ToJson(content), gzipLimitSize, apiSignature);
            }
            return SetRequestSettings(settings, timeout, disableDispatchAreaDomains, setRetryTimes);
        }

        private static StoreApiRequestSettings SetRequestSettings(StoreApiRequestSettings settings, int timeout, bool disableDispatchAreaDomains, int setRetryTimes)
        {
            settings.Timeout = timeout;
            settings.DisableDispatchAreaDomains = disableDispatchAreaDomains;
            // Every settings object built here verifies SSL, whatever the caller passed. A
            // RetryTimes of 0 or less falls back to 2 inside DoRequest.
            settings.VerifySSL = true;
            settings.RetryTimes = setRetryTimes;
            return settings;
        }

        /// <summary>
        /// 请求API
        /// </summary>
        public string DoRequest(StoreApiRequestSettings settings, ref Delegate cancelDelegate)
        {
            string resultString = string.Empty;
            // This default error result stands until a reply is parsed, so a run that ends before
            // any reply returns the generic network message.
            ApiResult apiResult = new ApiResult();
            apiResult.Status = ResponseStatus.Error;
            apiResult.ErrorCode = -1;
            apiResult.Message = "访问远程服务器失败，请检查网络环境或本机运行环境！";
            int setRetryTimes = settings.RetryTimes > 0 ? settings.RetryTimes : 2;
            // rt counts the attempts left on the current area domain and is reset to setRetryTimes
            // when moving to the next one.
            int rt = setRetryTimes;
            int nameResolutionFailureRetryTimes = 2;//每台服务器可异常范围
            // One shared budget for re-sends after ProcessError and after non-web exceptions, two
            // in total across the whole call.
            int exceptionRetryTimes = 2;
            // The return value is ignored here; later calls move on to the next area domain once
            // the current one runs out of attempts.
            settings.NextAreaDomains();//初始化请求地址
            HttpCommonRequest request = null;
            bool isCancel = false;
            // Hands the caller a delegate that marks the call cancelled and aborts whichever
            // attempt is current, since request is reassigned on every pass.
            cancelDelegate = new Action(() =>
            {
                isCancel = true;
                request?.CancelRequest();
            });
            Random rd = new Random();
            while (true)
            {
                try
                {
                    using (HttpCommonRequest httpRequest = request = new StoreApiHttpRequest(settings))
                    {
                        // A cancel that arrived between attempts is applied to the new request
                        // before it is sent.
                        if (isCancel)
                        {
                            httpRequest.CancelRequest();
                        }

                        var response = httpRequest.GetResponse();
                        // For a non-OK status the status description is used as the reply text and
                        // parsed like a body.
                        if (response.StatusCode != System.Net.HttpStatusCode.OK)
                        {
                            resultString = response.StatusDescription;
                        }
                        else
                        {
                            resultString = httpRequest.GetTextResult();
                        }
                        apiResult = JsonHelper.ToObject<ApiResult>(resultString);

                        // The signature's handler decides whether the error is recoverable. A true
                        // result re-sends without using rt, at most twice per call.
                        if (apiResult.Status != ResponseStatus.Success && exceptionRetryTimes > 0 && settings.ProcessError(apiResult))
                        {
                            exceptionRetryTimes--;
                            // The signature handled the error (token renewed, signed in again ...): call again.
                            resultString = string.Empty;
                            continue;
                        }
                        else if (apiResult.Status == ResponseStatus.Waiting)
                        {
                            // A Waiting reply the handler did not claim becomes a timeout
                            // WebException, so it goes through the retry branch below: it uses up
                            // rt and is retried after 200 ms.
                            throw new System.Net.WebException("正在等待结果！", System.Net.WebExceptionStatus.Timeout);
                        }
                        break;
                    }
                }
                catch (System.Net.WebException ex)
                {
                    if (ex.Status == System.Net.WebExceptionStatus.RequestCanceled)
                    {
                        // A cancel ends the call at once, with no further retries or domain
                        // switch.
                        apiResult.Status = ResponseStatus.Error;
                        apiResult.ErrorCode = -1;
                        apiResult.WebExceptionStatus = ex.Status;
                        apiResult.Message = "请求已被手动取消！";
                        LogHelper.LogError("访问API时出错：" + ex.ToString());
                        break;
                    }

                    //协议异常重请求无用
                    if (ex.Status == System.Net.WebExceptionStatus.ProtocolError && setRetryTimes != int.MaxValue)
                    {
                        // Reached only when setRetryTimes is not int.MaxValue. With that value a
                        // protocol error falls through and is retried like other web errors.
                        apiResult.Status = ResponseStatus.Error;
                        apiResult.ErrorCode = -1;
                        apiResult.WebExceptionStatus = ex.Status;
                        apiResult.Message = "远程服务器无法对该地址进行访问！";
                        LogHelper.LogError("访问API时出错：" + ex.ToString());
                        break;
                    }

                    // Every other web error uses up one attempt on the current domain before the
                    // branches below choose how to go on.
                    rt--;

                    //解析域名异常
                    if (ex.Status == System.Net.WebExceptionStatus.NameResolutionFailure &&
                        nameResolutionFailureRetryTimes == 0 &&
                        rt > 0)
                    {
                        // Third name-resolution failure: switch to custom DNS and retry at once,
                        // taking the budget to -1. This needs rt still above 0 after three
                        // failures, so setRetryTimes of 4 or more.
                        settings.UseCustomDNS = true;
                        nameResolutionFailureRetryTimes--;
                        continue;
                    }
                    else if (ex.Status == System.Net.WebExceptionStatus.NameResolutionFailure &&
                        nameResolutionFailureRetryTimes > 0 &&
                        rt > 0)
                    {
                        // The first two name-resolution failures retry immediately, with no pause.
                        nameResolutionFailureRetryTimes--;
                        continue;
                    }

                    if (nameResolutionFailureRetryTimes < 0 && settings.UseCustomDNS)
                    {
                        // After the switch to custom DNS, any web error that reaches this point
                        // ends the call with a DNS error instead of using the remaining attempts.
                        apiResult.Status = ResponseStatus.Error;
                        apiResult.ErrorCode = -1;
                        apiResult.WebExceptionStatus = ex.Status;
                        apiResult.Message = "DNS解析域名失败！";
                        LogHelper.LogError("访问API时出错：" + ex.ToString());
                        break;
                    }

                    if (rt > 0)
                    {
                        // Ordinary retry on the same domain after a fixed 200 ms pause.
                        System.Threading.Thread.Sleep(200);
                        continue;
                    }
                    else if (rt == 0 && settings.NextAreaDomains())
                    {
                        // Out of attempts: if another area domain exists, start over there with a
                        // full rt and custom DNS off. The name-resolution budget is not reset.
                        rt = setRetryTimes;
                        settings.UseCustomDNS = false;
                        continue;
                    }

                    // No domain left: the last status is recorded, and Message keeps whatever the
                    // result last held, either the default text or a parsed reply's message.
                    apiResult.Status = ResponseStatus.Error;
                    apiResult.ErrorCode = -1;
                    apiResult.WebExceptionStatus = ex.Status;
                    LogHelper.LogError("访问API时出错：" + ex.ToString() + "\r\n请求响应状态：" + ex.Status.ToString());
                    break;
                }
                catch (Exception ex)
                {
                    // Non-web failures use both rt and the shared exception budget, and never
                    // switch area domains.
                    rt--;
                    exceptionRetryTimes--;
                    resultString = string.Empty;
                    if (rt > 0 && exceptionRetryTimes > 0)
                    {
                        // Random pause of 200 to 399 ms, since Next's upper bound is exclusive.
                        // With the defaults only the first such exception is retried.
                        int r = rd.Next(200, 400);
                        System.Threading.Thread.Sleep(r);
                        continue;
                    }

                    apiResult.Status = ResponseStatus.Error;
                    apiResult.ErrorCode = -1;
                    apiResult.Message = ex.Message;

                    LogHelper.LogError("访问API时出错：" + ex.ToString());
                    break;
                }
            }

            //强制约定返回格式
            if (string.IsNullOrEmpty(resultString))
            {
                // A run that broke out of the web-error branch after reading a reply, a Waiting
                // reply included, returns that text. Otherwise the composed ApiResult is
                // serialized, so the caller always receives ApiResult-shaped JSON.
                resultString = JsonHelper.ToJson(apiResult);
            }
            return resultString;
        }

        [Obsolete]
        public string DoRequest(string url, string query, int timeout = 3000, int setRetryTimes = 2, IApiSignature apiSignature = null)
        {
            Delegate cancel = null;
            // Passes url and query straight to the settings constructor, without account
            // replacement, and with area-domain dispatch left on.
            var settings = SetRequestSettings(new StoreApiRequestSettings(url, query, apiSignature: apiSignature), timeout, false, setRetryTimes);
            return DoRequest(settings, ref cancel);
        }

        public TResult DoRequest<TApiModel, TResult>(string host, string apiPath, TApiModel content, int timeout,
            ref Delegate cancel, int gzipLimitSize = 5 * 1024, int setRetryTimes = 2, bool disableDispatchAreaDomains = false)
            where TResult : ApiResult, new()
            where TApiModel : BaseApiModel
        {
            // Goes through CreateRequestSettings, so the model's Account may be overwritten; no
            // signature is passed on this path.
            StoreApiRequestSettings settings = CreateRequestSettings(host, apiPath, content, timeout, disableDispatchAreaDomains, gzipLimitSize, setRetryTimes);
            return JsonHelper.ToObject<TResult>(DoRequest(settings, ref cancel));
        }

        public TResult DoRequest<TResult>(string host, string apiPath, string content, int timeout,
            ref Delegate cancelDelegate, int gzipLimitSize = 5120, int setRetryTimes = 2, bool disableDispatchAreaDomains = false,
            IApiSignature apiSignature = null)
            where TResult : ApiResult, new()
        {
            // Raw string content: no account replacement, but the caller's signature is used.
            var settings = SetRequestSettings(new StoreApiRequestSettings(host, apiPath, content, gzipLimitSize, apiSignature), timeout, disableDispatchAreaDomains, setRetryTimes);
            return JsonHelper.ToObject<TResult>(DoRequest(settings, ref cancelDelegate));
        }

        public string DoJavaApiRequestForH5(string apiPath, string content, int timeout, ref Delegate cancel,
            int gzipLimitSize = 5 * 1024, int setRetryTimes = 2, bool disableDispatchAreaDomains = false)
        {
            // The H5 variants send a raw string to the active host and return the reply text
            // without deserializing it.
            var settings = SetRequestSettings(new StoreApiRequestSettings(RemoteServicePaths.ActivedJavaApiHost, apiPath, content, gzipLimitSize), timeout, disableDispatchAreaDomains, setRetryTimes);
            return DoRequest(settings, ref cancel);
        }

        public TResult DoJavaApiRequest<TApiModel, TResult>(string apiPath, TApiModel content, int timeout, ref Delegate cancel, int gzipLimitSize = 5 * 1024, int setRetryTimes = 2, bool disableDispatchAreaDomains = false)
            where TApiModel : BaseApiModel
            where TResult : ApiResult, new()
        {
            // This and the wrappers below differ only in the RemoteServicePaths host they pass to
            // the generic DoRequest.
            return DoRequest<TApiModel, TResult>(RemoteServicePaths.ActivedJavaApiHost, apiPath, content, timeout, ref cancel, gzipLimitSize, setRetryTimes, disableDispatchAreaDomains);
        }

        public string DoStoreApiRequestForH5(string apiPath, string content, int timeout, ref Delegate cancel, int gzipLimitSize = 5 * 1024, int setRetryTimes = 2, bool disableDispatchAreaDomains = false)
        {
            var settings = SetRequestSettings(new StoreApiRequestSettings(RemoteServicePaths.ActivedStoreApiHost, apiPath, content, gzipLimitSize), timeout, disableDispatchAreaDomains, setRetryTimes);
            return DoRequest(settings, ref cancel);
        }

        public TResult DoStoreApiRequest<TApiModel, TResult>(string apiPath, TApiModel content, int timeout, ref Delegate cancel, int gzipLimitSize = 5 * 1024, int setRetryTimes = 2, bool disableDispatchAreaDomains = false)
            where TApiModel : BaseApiModel
            where TResult : ApiResult, new()
        {
            return DoRequest<TApiModel, TResult>(RemoteServicePaths.ActivedStoreApiHost, apiPath, content, timeout, ref cancel, gzipLimitSize, setRetryTimes, disableDispatchAreaDomains);
        }

        public TResult DoOrderApiRequest<TApiModel, TResult>(string apiPath, TApiModel content, int timeout, ref Delegate cancel, int gzipLimitSize = 5 * 1024, int setRetryTimes = 2, bool disableDispatchAreaDomains = false)
            where TApiModel : BaseApiModel
            where TResult : ApiResult, new()
        {
            return DoRequest<TApiModel, TResult>(RemoteServicePaths.ActivedOrderApi, apiPath, content, timeout, ref cancel, gzipLimitSize, setRetryTimes, disableDispatchAreaDomains);
        }

        public TResult DoCouponServiceApiRequest<TApiModel, TResult>(string apiPath, TApiModel content, int timeout, ref Delegate cancel, int gzipLimitSize = 5 * 1024, int setRetryTimes = 2, bool disableDispatchAreaDomains = false)
            where TApiModel : BaseApiModel
            where TResult : ApiResult, new()
        {
            return DoRequest<TApiModel, TResult>(RemoteServicePaths.ActivedCouponServiceApi, apiPath, content, timeout, ref cancel, gzipLimitSize, setRetryTimes, disableDispatchAreaDomains);
        }

        public TResult DoPCCServiceApiRequest<TApiModel, TResult>(string apiPath, TApiModel content, int timeout, ref Delegate cancel, int gzipLimitSize = 5 * 1024, int setRetryTimes = 2, bool disableDispatchAreaDomains = false)
            where TApiModel : BaseApiModel
            where TResult : ApiResult, new()
        {
            return DoRequest<TApiModel, TResult>(RemoteServicePaths.ActivedPCCServiceApi, apiPath, content, timeout, ref cancel, gzipLimitSize, setRetryTimes, disableDispatchAreaDomains);
        }

        public TResult DoKDSServiceApiRequest<TApiModel, TResult>(string apiPath, TApiModel content, int timeout, ref Delegate cancel, int gzipLimitSize = 5 * 1024, int setRetryTimes = 2, bool disableDispatchAreaDomains = false)
            where TApiModel : BaseApiModel
            where TResult : ApiResult, new()
        {
            return DoRequest<TApiModel, TResult>(RemoteServicePaths.ActivedKDServiceApi, apiPath, content, timeout, ref cancel, gzipLimitSize, setRetryTimes, disableDispatchAreaDomains);
        }

        public TResult DoAreaWinApiRequest<TApiModel, TResult>(string apiPath, TApiModel content, int timeout, ref Delegate cancel, int gzipLimitSize = 5 * 1024, int setRetryTimes = 2, bool disableDispatchAreaDomains = false)
            where TApiModel : BaseApiModel
            where TResult : ApiResult, new()
        {
            return DoRequest<TApiModel, TResult>(RemoteServicePaths.ActivedAreaWinServerHost, apiPath, content, timeout, ref cancel, gzipLimitSize, setRetryTimes, disableDispatchAreaDomains);
        }

        public TResult DoOrderNumberApiRequest<TApiModel, TResult>(string apiPath, TApiModel content, int timeout, ref Delegate cancel, int gzipLimitSize = 5 * 1024, int setRetryTimes = 2, bool disableDispatchAreaDomains = false)
            where TApiModel : BaseApiModel
            where TResult : ApiResult, new()
        {
            return DoRequest<TApiModel, TResult>(RemoteServicePaths.ActivedOrderNumberApi, apiPath, content, timeout, ref cancel, gzipLimitSize, setRetryTimes, disableDispatchAreaDomains);
        }

        public bool RefreshAccessToken(string account, string oldToken, out string token)
        {
            return RefreshAccessToken(account, oldToken, out token, null);
        }

        /// <summary>
        /// 刷新访问令牌
        /// </summary>
        public bool RefreshAccessToken(string account, string oldToken, out string token, IApiSignature apiSignature)
        {
            token = string.Empty;
            RefreshAccessTokenRequestModel reqToken = new RefreshAccessTokenRequestModel()
            {
                Account = account,
                CashierUId = 0
            };
            Delegate cancel = null;
            // The refresh runs with fixed settings: 3000 timeout, gzip limit 5120, two retries,
            // area-domain dispatch on, CashierUId 0, and the caller's signature.
            var settings = CreateRequestSettings(RemoteServicePaths.ActivedJavaApiHost, RemoteServicePaths.RefreshAccessToken, reqToken, 3000, false, 5120, 2, apiSignature);
            var tokenResult = JsonHelper.ToObject<ApiResult<StoreApiToken>>(DoRequest(settings, ref cancel));
            if (tokenResult.Status == ResponseStatus.Success)
            {
                // On success the new token is saved in the system settings before it is returned
                // through token.
                ObjectsContainer.GetObject<ISystemSettingRepository>().Set(SystemSettingKey.AccessToken, tokenResult?.Data?.AccessToken);
                token = tokenResult?.Data?.AccessToken;
                return true;
            }
            return false;
        }

        public TResult DoRequestByGet<TResult>(string url, int timeout = 3000)
        {
            Delegate cancel = null;
            var settings = SetRequestSettings(new StoreApiRequestSettings(url, null), timeout, false, 2);
            // The only GET path: no body is built, so nothing is serialized or has its account
            // replaced.
            settings.Method = "GET";
            return JsonHelper.ToObject<TResult>(DoRequest(settings, ref cancel));
        }
    }
}
