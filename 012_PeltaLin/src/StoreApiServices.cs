/*
 * Builds request settings for the store and Java API hosts, sends the request with retries and
 * parses the answer. CreateRequestSettings fills a StoreApiRequestSettings from a model and adds
 * the operator account and the stored access token. The string DoRequest then loops over attempts:
 * it refreshes the access token on error codes 1028 or 1032, retries network failures, switches to
 * custom DNS and to other area domains, and honors a cancel delegate that it hands back to the
 * caller. The generic DoRequest overload and the two host shortcuts wrap this loop and deserialize
 * its JSON into the result type. Tokens are read from and written to SystemSettingRepository,
 * whose cache all instances share.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using PeltaLin.WinClient;
using System;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Net.Http;

namespace PeltaLin
{
    /// <summary>
    /// Holds no fields. Every call creates its own settings, request and repository objects, and
    /// only the repository's static cache is shared between calls.
    /// </summary>
    internal class StoreApiServices
    {
        /// <summary>
        /// API状态发生改变
        /// </summary>
        /// <param name="storeApiStateEventArgs"></param>
        public virtual void OnStateChanged(StoreApiStateEventArgs storeApiStateEventArgs)
        {
        }

        /// <summary>
        /// 创建请求参数
        /// </summary>
        /// <param name="host"></param>
        /// <param name="apiPath"></param>
        /// <param name="content"></param>
        /// <param name="timeout"></param>
        /// <param name="clientVersion"></param>
        /// <param name="token"></param>
        /// <param name="disableDispatchAreaDomains">是否禁用分区域域名</param>
        /// <param name="gzipLimitSize"></param>
        /// <param name="setRetryTimes">NameResolutionFailure是重试次数，等于1为递减一次后在尝试，model.RetryTimes属性优先</param>
        /// <returns></returns>
        public StoreApiRequestSettings CreateRequestSettings(string host, string apiPath, BaseApiModel content,
            int timeout, string clientVersion, string token = null, bool disableDispatchAreaDomains = false,
            int gzipLimitSize = 5120, int setRetryTimes = 2)
        {
            // Stays null unless the model supplies result property maps. DoRequest<TApiModel,
            // TResult> later uses the same object to parse the response.
            JsonSerializerSettings jsonSerializerSettings = null;
            if (content != null)
            {
                //如果接口返回自定义命名，替换接口返回字段
                if (content.ApiResultPropertyMaps != null && content.ApiResultPropertyMaps.Count > 0)
                {
                    jsonSerializerSettings = JsonHelper.GetDefualtJsonSerializerSettings();
                    // The resolver receives the model's map. A null or empty map leaves
                    // jsonSerializerSettings null.
                    jsonSerializerSettings.ContractResolver = new ApiResultDefaultContractResolver(content.ApiResultPropertyMaps);
                }

                //操作员账号测试处理
                if (!content.DisableReplaceAccount)
                {
                    // Unless the model opts out, a non-empty account from the client environment
                    // overwrites the model's Account. The sign-in models opt out, so they keep the
                    // account they were given.
                    string optAcc = ClientEnvironment.Current.GetAccount();
                    if (!string.IsNullOrEmpty(optAcc))
                    {
                        content.Account = optAcc;
                    }
                }
            }

            StoreApiRequestSettings settings = new StoreApiRequestSettings(host, apiPath, content, clientVersion, gzipLimitSize, true);
            // Read after the swap above, so it holds the replaced account. It is null when content
            // is null.
            settings.Account = content?.Account;
            SystemSettingRepository settingRep = new SystemSettingRepository();
            settings.Timeout = timeout;
            settings.DisableDispatchAreaDomains = disableDispatchAreaDomains;
            settings.VerifySSL = true;
            // A null or empty token falls back to the stored AccessToken. GetValue returns an
            // empty string when that key is missing.
            if (string.IsNullOrEmpty(token))
            {
                settings.Token = settingRep.GetValue("AccessToken");
            }
            else
            {
                settings.Token = token;
            }
            settings.JsonSerializerSettings = jsonSerializerSettings;
            // Copied as given. DoRequest treats zero or a negative count as 2.
            settings.RetryTimes = setRetryTimes;
            return settings;
        }

        /// <summary>
        /// 请求API并返回执行结果
        /// </summary>
        /// <typeparam name="TApiModel">请求模型类型</typeparam>
        /// <typeparam name="TResult">返回结果类型类型</typeparam>
        /// <param name="host"></param>
        /// <param name="apiPath"></param>
        /// <param name="content"></param>
        /// <param name="timeout"></param>
        /// <param name="clientVersion"></param>
        /// <param name="gzipLimitSize"></param>
        /// <param name="setRetryTimes">NameResolutionFailure是重试次数，等于1为递减一次后在尝试，model.RetryTimes属性优先</param>
        /// <param name="disableDispatchAreaDomains">是否禁用分区域域名</param>
        /// <returns></returns>
        public TResult DoRequest<TApiModel, TResult>(string host, string apiPath, TApiModel content, int timeout, string clientVersion,
           ref Delegate cancelDelegate, int gzipLimitSize = 5120, string token = null, int setRetryTimes = 2, bool disableDispatchAreaDomains = false)
            where TApiModel : BaseApiModel
            where TResult : ApiResult, new()
        {
            StoreApiRequestSettings settings = CreateRequestSettings(host, apiPath, content, timeout, clientVersion, token, disableDispatchAreaDomains, gzipLimitSize, setRetryTimes);
            string result = DoRequest(settings, ref cancelDelegate);
            // Parsing uses the serializer settings built for the model, so any property map also
            // applies to the result. The string passed in is never null or empty, because
            // DoRequest substitutes the serialized apiResult in that case.
            return JsonHelper.ToObject<TResult>(result, settings?.JsonSerializerSettings);
        }

        /// <summary>
        /// 请求API
        /// </summary>
        /// <param name="settings"></param>
        /// <param name="cancelDelegate"></param>
        /// <returns></returns>
        public string DoRequest(StoreApiRequestSettings settings, ref Delegate cancelDelegate)
        {
            string resultString = string.Empty;
            // Starting error result. It is serialized and returned only if no response text is
            // kept.
            ApiResult apiResult = new ApiResult();
            apiResult.Status = ResponseStatus.Error;
            apiResult.ErrorCode = -1;
            apiResult.Message = "访问远程服务器失败，请检查网络环境或本机运行环境！";
            // Number of attempts per area domain after network errors. For example, RetryTimes 0
            // becomes 2 and 3 stays 3. rt counts down from this value and is reset to it on each
            // domain switch.
            int setRetryTimes = settings.RetryTimes > 0 ? settings.RetryTimes : 2;
            int rt = setRetryTimes;
            // Shared across all domains and never reset. Name-resolution failures use it up, and
            // once it is at zero the next such failure switches on custom DNS.
            int nameResolutionFailureRetryTimes = 2;//每台服务器可异常范围
            // Shared by token refreshes and generic exceptions.
            int token401ExceptionRetryTimes = 2;//权限验证异常尝试次数，权限有问题会尝试续期
            // Selects the first area domain before any request. Its return value is ignored here,
            // unlike at the later domain switch.
            settings.NextAreaDomains();//初始化请求地址
            HttpCommonRequest request = null;
            bool isCancel = false;
            // Replaces whatever delegate the caller passed in. Invoking it sets isCancel and
            // cancels whatever request is held in the captured variable, so it always reaches the
            // latest attempt.
            cancelDelegate = new Action(() =>
            {
                isCancel = true;
                request?.CancelRequest();
            });
            // Used only for the random 200 to 399 ms pause after generic exceptions.
            Random rd = new Random();
            while (true)
            {
                try
                {
                    // Each attempt builds a fresh request from settings, so token, DNS and domain
                    // changes take effect. The assignment to request lets the cancel delegate
                    // reach it, and a continue inside the using block still disposes it.
                    using (HttpCommonRequest httpRequest = request = new StoreApiHttpRequest(settings))
                    {
                        // Covers a cancel that arrived between attempts, before this request
                        // existed.
                        if (isCancel)
                        {
                            httpRequest.CancelRequest();
                        }

                        var response = httpRequest.GetResponse();
                        // For a non-OK status the status description, not the body, is parsed as
                        // the result.
                        if (response.StatusCode != System.Net.HttpStatusCode.OK)
                        {
                            resultString = response.StatusDescription;
                        }
                        else
                        {
                            resultString = httpRequest.GetTextResult();
                        }
                        apiResult = JsonHelper.ToObject<ApiResult>(resultString);

                        //验证token是否已过期或异常
                        if (apiResult.Status != ResponseStatus.Success && (apiResult.ErrorCode == 1028 ||
                            apiResult.ErrorCode == 1032))
                        {
                            switch (apiResult.ErrorCode)
                            {
                                case 1028:
                                case 1032:
                                    // A refresh runs only while the shared budget lasts and only
                                    // when the current token differs from the stored refresh
                                    // token. RefreshAccessToken's own call uses that refresh
                                    // token, so it can never start another refresh. Example with
                                    // the budget at 2: the first two 1028/1032 answers each
                                    // refresh and retry, and the third is returned as it is.
                                    if (token401ExceptionRetryTimes-- > 0 &&
                                        settings.Token != new SystemSettingRepository().GetValue("RefreshToken") &&
                                        RefreshAccessToken(settings.Account, settings.ClientVersion, out string token))
                                    {
                                        settings.Token = token;
                                        // Cleared so that if a later attempt fails, the serialized
                                        // apiResult is returned instead of this token error.
                                        resultString = string.Empty;
                                        continue;
                                    }
                                    // Without a new token, the error response falls through and is
                                    // returned as received.
                                    break;
                            }
                        }
                        else if (apiResult.Status == ResponseStatus.Waiting)
                        {
                            // A Waiting result becomes a Timeout WebException, so it is retried
                            // under the network-error rules. Meanwhile resultString still holds
                            // the waiting text.
                            throw new System.Net.WebException("正在等待结果！", System.Net.WebExceptionStatus.Timeout);
                        }

                        // Reached for any parsed response that was not retried above, including
                        // error results.
                        OnStateChanged(StoreApiStateEventArgs.Online);
                        break;
                    }
                }
                catch (System.Net.WebException ex)
                {
                    // A cancel ends the loop at once, with no retries and no Offline notice.
                    if(ex.Status == System.Net.WebExceptionStatus.RequestCanceled)
                    {
                        apiResult.Status = ResponseStatus.Error;
                        apiResult.ErrorCode = -1;
                        apiResult.Message = "请求已被手动取消！";
                        LogHelper.LogError("访问API时出错：" + ex.ToString());
                        break;
                    }

                    //协议异常重请求无用
                    if (ex.Status == System.Net.WebExceptionStatus.ProtocolError && setRetryTimes != int.MaxValue)
                    {
                        apiResult.Status = ResponseStatus.Error;
                        apiResult.ErrorCode = -1;
                        apiResult.Message = "远程服务器无法对该地址进行访问！";
                        LogHelper.LogError("访问API时出错：" + ex.ToString());
                        break;
                    }

                    // Every other WebException spends one attempt on the current domain.
                    rt--;

                    //解析域名异常
                    if (ex.Status == System.Net.WebExceptionStatus.NameResolutionFailure &&
                        nameResolutionFailureRetryTimes == 0 &&
                        rt > 0)
                    {
                        settings.UseCustomDNS = true;
                        nameResolutionFailureRetryTimes--;
                        continue;
                    }
                    else if (ex.Status == System.Net.WebExceptionStatus.NameResolutionFailure &&
                        nameResolutionFailureRetryTimes > 0 &&
                        rt > 0)
                    {
                        nameResolutionFailureRetryTimes--;
                        continue;
                    }

                    // After custom DNS has been switched on, the next WebException that reaches
                    // this point ends the loop with the DNS message, whatever its status.
                    if (nameResolutionFailureRetryTimes < 0 && settings.UseCustomDNS)
                    {
                        apiResult.Status = ResponseStatus.Error;
                        apiResult.ErrorCode = -1;
                        apiResult.Message = "DNS解析域名失败！";
                        LogHelper.LogError("访问API时出错：" + ex.ToString());
                        break;
                    }

                    // Other failures pause 200 ms and retry the same domain while attempts remain.
                    if (rt > 0)
                    {
                        System.Threading.Thread.Sleep(200);
                        continue;
                    }
                    else if (rt == 0 && settings.NextAreaDomains())
                    {
                        rt = setRetryTimes;
                        settings.UseCustomDNS = false;
                        continue;
                    }

                    // Reached only when attempts are spent and NextAreaDomains reports no further
                    // domain.
                    OnStateChanged(StoreApiStateEventArgs.Offline);

                    LogHelper.LogError("访问API时出错：" + ex.ToString() + "\r\n请求响应状态：" + ex.Status.ToString());
                    break;
                }
                catch (Exception ex)
                {
                    // Generic exceptions spend both an attempt and the token budget, then retry
                    // after a random pause. With defaults, the first exception retries (rt 1,
                    // token budget 1) and the second ends the loop. An earlier token refresh
                    // leaves less room.
                    rt--;
                    token401ExceptionRetryTimes--;
                    // Cleared so the fallback JSON carries this exception's message rather than
                    // text from an earlier attempt.
                    resultString = string.Empty;
                    if (rt > 0 && token401ExceptionRetryTimes > 0)
                    {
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
                resultString = JsonHelper.ToJson(apiResult);
            }
            return resultString;
        }

        #region 统一的API请求

        /// <summary>
        /// Same as DoRequest&lt;TApiModel, TResult&gt; against the Java API host from PathConsts.
        /// Here token comes after gzipLimitSize, unlike in CreateRequestSettings.
        /// </summary>
        public TResult DoJavaApiRequest<TApiModel, TResult>(string apiPath, TApiModel content, int timeout, string clientVersion, ref Delegate cancel,
            int gzipLimitSize = 5120, string token = null, int setRetryTimes = 2, bool disableDispatchAreaDomains = false)
            where TApiModel : BaseApiModel
            where TResult : ApiResult, new()
        {
            return DoRequest<TApiModel, TResult>(PathConsts.ActivedJavaApiHost,
                apiPath, content, timeout, clientVersion, ref cancel, gzipLimitSize, token, setRetryTimes, disableDispatchAreaDomains);
        }

        /// <summary>
        /// Same as DoJavaApiRequest, but against the store API host from PathConsts.
        /// </summary>
        public TResult DoStoreApiRequest<TApiModel, TResult>(string apiPath, TApiModel content, int timeout, string clientVersion, ref Delegate cancel,
            int gzipLimitSize = 5120, string token = null, int setRetryTimes = 2, bool disableDispatchAreaDomains = false)
            where TApiModel : BaseApiModel
            where TResult : ApiResult, new()
        {
            return DoRequest<TApiModel, TResult>(PathConsts.ActivedStoreApiHost,
                apiPath, content, timeout, clientVersion, ref cancel, gzipLimitSize, token, setRetryTimes, disableDispatchAreaDomains);
        }
        #endregion

        /// <summary>
        /// 刷新访问令牌
        /// </summary>
        public bool RefreshAccessToken(string account, string clientVersion, out string token)
        {
            token = string.Empty;
            SystemSettingRepository settingRep = new SystemSettingRepository();
            // Without a stored refresh token, nothing is sent and false is returned.
            var refreshToken = settingRep.GetValue("RefreshToken");

            //判断是否存在刷新Token
            Delegate cancel = null;
            if (!string.IsNullOrEmpty(refreshToken))
            {
                RefreshAccessTokenRequestModel reqToken = new RefreshAccessTokenRequestModel()
                {
                    CashierUId = 0
                };
                // The refresh token is sent as the request token. Because it equals the stored
                // refresh token, DoRequest will not start another refresh if this call answers
                // 1028 or 1032.
                var tokenResult = DoJavaApiRequest<RefreshAccessTokenRequestModel, ApiResult<StoreApiToken>>("peltalin-api/api/auth/user/refreshAccessToken", reqToken, 3000, clientVersion, ref cancel, 5120, refreshToken);
                if (tokenResult.Status == ResponseStatus.Success)
                {
                    // The new access token replaces the stored one, so later CreateRequestSettings
                    // calls without an explicit token pick it up. The stored refresh token stays
                    // as it was.
                    settingRep.Set("AccessToken", tokenResult?.Data?.AccessToken);
                    token = tokenResult?.Data?.AccessToken;
                    return true;
                }
            }
            return false;
        }
    }
}
