/*
 * Declares the client contract for calling server APIs and getting typed results. The core request
 * takes a host, an apiPath and either a BaseApiModel or raw string content, and returns an
 * ApiResult subtype. A family of per-service variants takes only an apiPath, so the host must come
 * from the implementation. All of them share the timeout, cancel delegate, gzipLimitSize, retry
 * count and disableDispatchAreaDomains parameters. H5 variants return the response as a raw
 * string, and separate members refresh an access token or make a GET request.
 */
using PeltaLin.Domain.Objects;
using System;
namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// 门店接口服务
    /// </summary>
    public interface IStoreApiServices
    {
        /// <summary>
        /// Server请求
        /// </summary>
        /// <param name="timeout">响应超时时间</param>
        /// <param name="setRetryTimes">覆盖默认调用次数</param>
        /// <returns>响应结果</returns>
        [Obsolete]
        string DoRequest(string url, string query, int timeout = 3000, int setRetryTimes = 2,IApiSignature apiSignature = null);

        /// <summary>
        /// Typed core request. The new() constraint on TResult lets an implementation build a
        /// result instance itself. cancel is passed by ref, so the implementation may assign a
        /// delegate that the caller then holds.
        /// </summary>
        TResult DoRequest<TApiModel, TResult>(string host, string apiPath, TApiModel content, int timeout,
            ref Delegate cancel, int gzipLimitSize = 5 * 1024, int setRetryTimes = 2, bool disableDispatchAreaDomains = false)
            where TResult : ApiResult, new()
            where TApiModel : BaseApiModel;

        /// <summary>
        /// Raw-string form of the core request. Its gzipLimitSize default of 5120 equals the 5 *
        /// 1024 used by the other overloads. It also accepts an optional IApiSignature, which
        /// defaults to null.
        /// </summary>
        TResult DoRequest<TResult>(string host, string apiPath, string content, int timeout,
            ref Delegate cancelDelegate, int gzipLimitSize = 5120, int setRetryTimes = 2, bool disableDispatchAreaDomains = false,
            IApiSignature apiSignature = null)
            where TResult : ApiResult, new();

        /// <summary>
        /// H5 调用Java API, Java返回的结果直接输出
        /// </summary>
        /// <param name="apiPath"></param>
        /// <param name="content"></param>
        /// <param name="timeout"></param>
        /// <param name="cancel"></param>
        /// <param name="gzipLimitSize"></param>
        /// <param name="setRetryTimes"></param>
        /// <param name="disableDispatchAreaDomains">禁用区域自动化分发</param>
        /// <returns></returns>
        string DoJavaApiRequestForH5(string apiPath, string content, int timeout, ref Delegate cancel,
            int gzipLimitSize = 5 * 1024, int setRetryTimes = 2, bool disableDispatchAreaDomains = false);

        /// <summary>
        /// Typed call to the Java API. There is no host parameter, and the retry count defaults to
        /// 2, as in the other variants.
        /// </summary>
        TResult DoJavaApiRequest<TApiModel, TResult>(string apiPath, TApiModel content, int timeout, ref Delegate cancel, int gzipLimitSize = 5 * 1024, int setRetryTimes = 2, bool disableDispatchAreaDomains = false)
            where TApiModel : BaseApiModel
            where TResult : ApiResult, new();

        /// <summary>
        /// H5 调用Store Api, Store API 返回的结果直接输出
        /// </summary>
        /// <param name="apiPath"></param>
        /// <param name="content"></param>
        /// <param name="timeout"></param>
        /// <param name="cancel"></param>
        /// <param name="gzipLimitSize"></param>
        /// <param name="setRetryTimes"></param>
        /// <param name="disableDispatchAreaDomains"></param>
        /// <returns></returns>
        string DoStoreApiRequestForH5(string apiPath, string content, int timeout, ref Delegate cancel, int gzipLimitSize = 5 * 1024, int setRetryTimes = 2, bool disableDispatchAreaDomains = false);


        /// <summary>
        /// Typed counterpart of DoStoreApiRequestForH5, which returns the raw string instead of a
        /// TResult.
        /// </summary>
        TResult DoStoreApiRequest<TApiModel, TResult>(string apiPath, TApiModel content, int timeout, ref Delegate cancel, int gzipLimitSize = 5 * 1024, int setRetryTimes = 2, bool disableDispatchAreaDomains = false)
            where TApiModel : BaseApiModel
            where TResult : ApiResult, new();
        /// <summary>
        /// Typed order API call with the same parameter set and defaults as the other per-service
        /// variants.
        /// </summary>
        TResult DoOrderApiRequest<TApiModel, TResult>(string apiPath, TApiModel content, int timeout, ref Delegate cancel, int gzipLimitSize = 5 * 1024, int setRetryTimes = 2, bool disableDispatchAreaDomains = false)
            where TApiModel : BaseApiModel
            where TResult : ApiResult, new();
        /// <summary>
        /// Typed coupon service call. It has no host parameter, like the other per-service
        /// variants.
        /// </summary>
        TResult DoCouponServiceApiRequest<TApiModel, TResult>(string apiPath, TApiModel content, int timeout, ref Delegate cancel, int gzipLimitSize = 5 * 1024, int setRetryTimes = 2, bool disableDispatchAreaDomains = false)
            where TApiModel : BaseApiModel
            where TResult : ApiResult, new();

        /// <summary>
        /// Typed PCC service call with the shared per-service parameters.
        /// </summary>
        TResult DoPCCServiceApiRequest<TApiModel, TResult>(string apiPath, TApiModel content, int timeout, ref Delegate cancel, int gzipLimitSize = 5 * 1024, int setRetryTimes = 2, bool disableDispatchAreaDomains = false)
            where TApiModel : BaseApiModel
            where TResult : ApiResult, new();

        /// <summary>
        /// Typed KDS service call with the shared per-service parameters.
        /// </summary>
        TResult DoKDSServiceApiRequest<TApiModel, TResult>(string apiPath, TApiModel content, int timeout, ref Delegate cancel, int gzipLimitSize = 5 * 1024, int setRetryTimes = 2, bool disableDispatchAreaDomains = false)
            where TApiModel : BaseApiModel
            where TResult : ApiResult, new();

        /// <summary>
        /// Typed AreaWin call with the shared per-service parameters.
        /// </summary>
        TResult DoAreaWinApiRequest<TApiModel, TResult>(string apiPath, TApiModel content, int timeout, ref Delegate cancel, int gzipLimitSize = 5 * 1024, int setRetryTimes = 2, bool disableDispatchAreaDomains = false)
            where TApiModel : BaseApiModel
            where TResult : ApiResult, new();

        /// <summary>
        /// Typed order-number service call with the shared per-service parameters.
        /// </summary>
        TResult DoOrderNumberApiRequest<TApiModel, TResult>(string apiPath, TApiModel content, int timeout, ref Delegate cancel, int gzipLimitSize = 5 * 1024, int setRetryTimes = 2, bool disableDispatchAreaDomains = false)
            where TApiModel : BaseApiModel
            where TResult : ApiResult, new();

        /// <summary>
        /// Server超时是刷新Token，重试结果
        /// </summary>
        /// <param name="account">账户</param>
        /// <param name="oldToken">旧Token</param>
        /// <param name="token">新Token</param>
        /// <returns>刷洗是否成功</returns>
        bool RefreshAccessToken(string account, string oldToken, out string token);

        /// <summary>
        /// Same as the refresh above, but takes an explicit IApiSignature. The new token comes back
        /// through the out parameter.
        /// </summary>
        bool RefreshAccessToken(string account, string oldToken, out string token, IApiSignature apiSignature);

        /// <summary>
        /// GET request with a default timeout of 3000. Unlike the other requests, TResult has no
        /// ApiResult constraint here.
        /// </summary>
        TResult DoRequestByGet<TResult>(string url, int timeout = 3000);
    }
}
