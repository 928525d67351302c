/*
 * Extension methods that let any IEnableCallStoreApi type make HTTP API calls by forwarding to a
 * new StoreApiServices instance per call. There are three families: DoJavaApiRequest,
 * DoStoreApiRequest and DoRequest, the last taking an explicit host. Within each family, overloads
 * differ in whether they accept a request model, a cancel delegate and a retry count. Those
 * without a cancel parameter pass a fresh null delegate, so the call cannot be cancelled from
 * outside. StoreApiServices takes timeout before clientVersion, while several overloads here take
 * clientVersion first.
 */
using System;
using Newtonsoft.Json;

namespace PeltaLin
{
    /// <summary>
    /// IBaseServices扩展方法
    /// </summary>
    internal static class IBaseServicesExtensions
    {
        /// <summary>
        /// Defaults to a timeout of 60000 and no cancel delegate; no retry count is passed, so
        /// StoreApiServices' own default applies.
        /// </summary>
        internal static TResult DoJavaApiRequest<TApiModel, TResult>(this IEnableCallStoreApi baseServices, string apiPath, TApiModel content, string clientVersion, int timeout = 60000)
            where TApiModel : BaseApiModel
            where TResult : ApiResult, new()
        {
            var storeApiServices = new StoreApiServices();

            Delegate dcancel = null;

            return storeApiServices.DoJavaApiRequest<TApiModel, TResult>(apiPath, content, timeout, clientVersion, ref dcancel);
        }

        internal static TResult DoJavaApiRequest<TResult>(this IEnableCallStoreApi baseServices, string apiPath,string clientVersion, int timeout = 60000)
            where TResult : ApiResult, new()
        {
            var storeApiServices = new StoreApiServices();

            Delegate dcancel = null;

            // Sends no request model: BaseApiModel only fills the type argument, and content is
            // null.
            return storeApiServices.DoJavaApiRequest<BaseApiModel, TResult>(apiPath, null, timeout, clientVersion, ref dcancel);
        }


        /// <summary>
        /// Passes the caller's delegate by ref, so anything StoreApiServices assigns to it is
        /// visible to the caller afterwards; setRetryTimes defaults to 2.
        /// </summary>
        internal static TResult DoJavaApiRequest<TApiModel, TResult>(this IEnableCallStoreApi baseServices, string apiPath, TApiModel content, string clientVersion, int timeout, ref Delegate cancel, int setRetryTimes = 2)
            where TApiModel : BaseApiModel
            where TResult : ApiResult, new()
        {
            var storeApiServices = new StoreApiServices();

            return storeApiServices.DoJavaApiRequest<TApiModel, TResult>(apiPath, content, timeout, clientVersion, ref cancel, setRetryTimes: setRetryTimes);
        }

        /// <summary>
        /// 执行API请求之商店服务应用请求
        /// </summary>
        /// <typeparam name="TApiModel">请求的模型</typeparam>
        /// <typeparam name="TResult">返回的结果类型</typeparam>
        public static TResult DoStoreApiRequest<TApiModel, TResult>(this IEnableCallStoreApi baseServices, string apiPath, TApiModel content, int timeout, string clientVersion, ref Delegate cancel,int setRetryTimes=2)
            where TApiModel : BaseApiModel
            where TResult : ApiResult, new()
        {
            var storeApiServices = new StoreApiServices();

            // Same forwarding as the DoJavaApiRequest overload that takes a cancel delegate, but
            // routed to DoStoreApiRequest.
            return storeApiServices.DoStoreApiRequest<TApiModel, TResult>(apiPath, content, timeout, clientVersion, ref cancel, setRetryTimes: setRetryTimes);
        }

        /// <summary>
        /// 执行API请求之商店服务应用请求
        /// </summary>
        /// <typeparam name="TApiModel">请求的模型</typeparam>
        /// <typeparam name="TResult">返回的结果类型</typeparam>
        public static TResult DoStoreApiRequest<TApiModel, TResult>(this IEnableCallStoreApi baseServices, string apiPath, TApiModel content, string clientVersion, int timeout = 60000)
            where TApiModel : BaseApiModel
            where TResult : ApiResult, new()
        {
            var storeApiServices = new StoreApiServices();

            Delegate dcancel = null;

            // No retry count is passed, so StoreApiServices' default applies.
            return storeApiServices.DoStoreApiRequest<TApiModel, TResult>(apiPath, content, timeout, clientVersion, ref dcancel);
        }

        public static TResult DoStoreApiRequest<TResult>(this IEnableCallStoreApi baseServices, string apiPath, string clientVersion, int timeout = 60000)
            where TResult : ApiResult, new()
        {
            var storeApiServices = new StoreApiServices();

            Delegate dcancel = null;

            return storeApiServices.DoStoreApiRequest<BaseApiModel, TResult>(apiPath, null, timeout, clientVersion, ref dcancel);
        }

        /// <summary>
        /// The full form: gzipLimitSize defaults to 5120, token to null and setRetryTimes to 2, and
        /// disableDispatchAreaDomains is passed through unchanged.
        /// </summary>
        public static TResult DoRequest<TApiModel, TResult>(this IEnableCallStoreApi baseServices, string host, string apiPath, TApiModel content, int timeout, string clientVersion, ref Delegate cancel, int gzipLimitSize = 5120, string token = null, int setRetryTimes = 2, bool disableDispatchAreaDomains = false)
            where TApiModel : BaseApiModel
            where TResult : ApiResult, new()
        {
            var storeApiServices = new StoreApiServices();

            return storeApiServices.DoRequest<TApiModel, TResult>(host, apiPath, content, timeout, clientVersion, ref cancel, gzipLimitSize, token, setRetryTimes, disableDispatchAreaDomains);
        }

        public static TResult DoRequest<TApiModel, TResult>(this IEnableCallStoreApi baseServices, string host, string apiPath, TApiModel content, string clientVersion, int timeout = 60000, int gzipLimitSize = 5120, bool disableDispatchAreaDomains = false)
            where TApiModel : BaseApiModel
            where TResult : ApiResult, new()
        {
            var storeApiServices = new StoreApiServices();

            Delegate dcancel = null;

            // The named argument skips token and setRetryTimes, so both take StoreApiServices'
            // defaults.
            return storeApiServices.DoRequest<TApiModel, TResult>(host, apiPath, content, timeout, clientVersion, ref dcancel, gzipLimitSize, disableDispatchAreaDomains: disableDispatchAreaDomains);
        }

        public static TResult DoRequest<TResult>(this IEnableCallStoreApi baseServices, string host, string apiPath, string clientVersion, int timeout = 60000)
            where TResult : ApiResult, new()
        {
            var storeApiServices = new StoreApiServices();

            Delegate dcancel = null;

            // Takes no model, cancel delegate or gzip options; everything except host, path,
            // timeout and version uses StoreApiServices defaults.
            return storeApiServices.DoRequest<BaseApiModel, TResult>(host, apiPath, null, timeout, clientVersion, ref dcancel);
        }
    }
}
