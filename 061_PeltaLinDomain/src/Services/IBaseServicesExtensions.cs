/*
 * Extension methods on IBaseServices let any service make remote calls without holding an
 * IStoreApiServices itself. Nearly every method resolves that service from ObjectsContainer on
 * each call and forwards to it. Overloads without content send a BaseApiModel type argument with
 * null content, and overloads without a cancel parameter pass a local null delegate. Two methods
 * build multipart uploads directly with HttpCommonRequest. DoFileUpload turns an exception into a
 * failed TResult. DoDataReport can gzip its payload through GzipCompress, marks it with a custom
 * header, and returns null on any exception.
 */
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Objects.DataReport;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Net.Http;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;

namespace PeltaLin.Domain.Services
{
    public static class IBaseServicesExtensions
    {
        /// <summary>
        /// Header name that DoDataReport adds with the value "gzip" whenever it compresses the
        /// uploaded detail bytes.
        /// </summary>
        public const String HTTP_HEADER_COMPRESS = "x-peltalin-compress";

        /// <summary>
        /// 访问JavaApi请求（优先级高）
        /// </summary>
        /// <typeparam name="TApiModel">API请求发送数据类型</typeparam>
        /// <typeparam name="TResult">API请求返回数据类型</typeparam>
        /// <param name="baseServices">基础服务</param>
        /// <param name="apiPath">API路径</param>
        /// <param name="content">API请求发送数据</param>
        /// <param name="timeout">超时时间</param>
        /// <returns>API返回结果</returns>
        public static TResult DoJavaApiRequest<TApiModel, TResult>(this IBaseServices baseServices, String apiPath, TApiModel content, Int32 timeout = 30000)
            where TApiModel : BaseApiModel
            where TResult : ApiResult, new()
        {
            // Resolved on every call and not cached, so each request uses whatever implementation
            // the container returns at that moment.
            IStoreApiServices storeService = ObjectsContainer.GetObject<IStoreApiServices>();
            // A throwaway delegate. Whatever the store service writes back through ref is dropped,
            // so callers of this overload have no handle to cancel the request.
            Delegate cancel = null;
            return storeService.DoJavaApiRequest<TApiModel, TResult>(apiPath, content, timeout, ref cancel);
        }

        /// <summary>
        ///  访问JavaApi请求（优先级高）
        /// </summary>
        /// <typeparam name="TResult">API请求返回数据类型</typeparam>
        /// <param name="baseServices">基础服务</param>
        /// <param name="apiPath">API路径</param>
        /// <param name="timeout">超时时间</param>
        /// <returns>API返回结果</returns>
        public static TResult DoJavaApiRequest<TResult>(this IBaseServices baseServices, String apiPath, Int32 timeout = 30000)
            where TResult : ApiResult, new()
        {
            IStoreApiServices storeService = ObjectsContainer.GetObject<IStoreApiServices>();
            Delegate cancel = null;
            // No request body: the BaseApiModel type argument only satisfies the generic
            // signature, and null is sent as content.
            return storeService.DoJavaApiRequest<BaseApiModel, TResult>(apiPath, null, timeout, ref cancel);
        }

        /// <summary>
        /// 访问JavaApi请求（优先级高）
        /// </summary>
        /// <typeparam name="TApiModel">API请求发送数据类型</typeparam>
        /// <typeparam name="TResult">API请求返回数据类型</typeparam>
        /// <param name="baseServices">基础服务</param>
        /// <param name="apiPath">API路径</param>
        /// <param name="content">API请求发送数据</param>
        /// <param name="timeout">超时时间</param>
        /// <param name="cancel">取消委托</param>
        /// <returns>API返回结果</returns>
        public static TResult DoJavaApiRequest<TApiModel, TResult>(this IBaseServices baseServices, String apiPath, TApiModel content, Int32 timeout, ref Delegate cancel, Int32 setRetryTimes = 2)
             where TApiModel : BaseApiModel
            where TResult : ApiResult, new()
        {
            IStoreApiServices storeService = ObjectsContainer.GetObject<IStoreApiServices>();
            // The caller's cancel is passed by ref, so any delegate the store service assigns to
            // it is visible to the caller after the call. setRetryTimes is passed by name and
            // defaults to 2.
            return storeService.DoJavaApiRequest<TApiModel, TResult>(apiPath, content, timeout, ref cancel, setRetryTimes: setRetryTimes);
        }

        /// <summary>
        /// 访问门店API请求
        /// </summary>
        /// <typeparam name="TApiModel">API请求发送数据类型</typeparam>
        /// <typeparam name="TResult">API请求返回数据类型</typeparam>
        /// <param name="baseServices">基础服务</param>
        /// <param name="apiPath">API路径</param>
        /// <param name="content">API请求发送数据</param>
        /// <param name="timeout">超时时间</param>
        /// <param name="cancel">取消委托</param>
        /// <returns>API返回结果</returns>
        public static TResult DoStoreApiRequest<TApiModel, TResult>(this IBaseServices baseServices, String apiPath, TApiModel content, Int32 timeout, ref Delegate cancel, Int32 setRetryTimes = 2)
            where TApiModel : BaseApiModel
            where TResult : ApiResult, new()
        {
            IStoreApiServices storeService = ObjectsContainer.GetObject<IStoreApiServices>();
            // Same forwarding pattern as the Java variant, but it goes to the store endpoint. Both
            // cancel and the retry count come from the caller.
            return storeService.DoStoreApiRequest<TApiModel, TResult>(apiPath, content, timeout, ref cancel, setRetryTimes: setRetryTimes);
        }
        /// <summary>
        /// 访问门店API请求
        /// </summary>
        /// <typeparam name="TApiModel">API请求发送数据类型</typeparam>
        /// <typeparam name="TResult">API请求返回数据类型</typeparam>
        /// <param name="baseServices">基础服务</param>
        /// <param name="apiPath">API路径</param>
        /// <param name="content">API请求发送数据</param>
        /// <param name="timeout">超时时间</param>
        /// <returns>API返回结果</returns>
        public static TResult DoStoreApiRequest<TApiModel, TResult>(this IBaseServices baseServices, String apiPath, TApiModel content, Int32 timeout = 30000)
            where TApiModel : BaseApiModel
            where TResult : ApiResult, new()
        {
            IStoreApiServices storeService = ObjectsContainer.GetObject<IStoreApiServices>();
            Delegate cancel = null;
            // Timeout defaults to 30000 ms, and the retry count is left to the store service's own
            // default.
            return storeService.DoStoreApiRequest<TApiModel, TResult>(apiPath, content, timeout, ref cancel);
        }
        /// <summary>
        /// 访问门店API请求
        /// </summary>
        /// <typeparam name="TResult">API请求返回数据类型</typeparam>
        /// <param name="baseServices">基础服务</param>
        /// <param name="apiPath">API路径</param>
        /// <param name="timeout">超时时间</param>
        /// <returns>API返回结果</returns>
        public static TResult DoStoreApiRequest<TResult>(this IBaseServices baseServices, String apiPath, Int32 timeout = 30000)
            where TResult : ApiResult, new()
        {
            IStoreApiServices storeService = ObjectsContainer.GetObject<IStoreApiServices>();
            Delegate cancel = null;
            // Body-less store request: null content under the BaseApiModel type argument, with a
            // local cancel delegate.
            return storeService.DoStoreApiRequest<BaseApiModel, TResult>(apiPath, null, timeout, ref cancel);
        }
        /// <summary>
        /// 访问待接订单API请求
        /// </summary>
        /// <typeparam name="TApiModel">API请求发送数据类型</typeparam>
        /// <typeparam name="TResult">API请求返回数据类型</typeparam>
        /// <param name="baseServices">基础服务</param>
        /// <param name="apiPath">API路径</param>
        /// <param name="content">API请求发送数据</param>
        /// <param name="timeout">超时时间</param>
        /// <param name="cancel">取消委托</param>
        /// <returns>API返回结果</returns>
        public static TResult DoOrderApiRequest<TApiModel, TResult>(this IBaseServices baseServices, String apiPath, TApiModel content, Int32 timeout, ref Delegate cancel, Int32 setRetryTimes = 2)
            where TApiModel : BaseApiModel
            where TResult : ApiResult, new()
        {
            IStoreApiServices storeService = ObjectsContainer.GetObject<IStoreApiServices>();
            // Order-API variant that exposes the caller's cancel delegate and retry count, in the
            // same way as the store and Java variants.
            return storeService.DoOrderApiRequest<TApiModel, TResult>(apiPath, content, timeout, ref cancel, setRetryTimes: setRetryTimes);
        }
        /// <summary>
        /// 访问待接订单API请求
        /// </summary>
        /// <typeparam name="TApiModel">API请求发送数据类型</typeparam>
        /// <typeparam name="TResult">API请求返回数据类型</typeparam>
        /// <param name="baseServices">基础服务</param>
        /// <param name="apiPath">API路径</param>
        /// <param name="content">API请求发送数据</param>
        /// <param name="timeout">超时时间</param>
        /// <returns>API返回结果</returns>
        public static TResult DoOrderApiRequest<TApiModel, TResult>(this IBaseServices baseServices, String apiPath, TApiModel content, Int32 timeout = 30000)
            where TApiModel : BaseApiModel
            where TResult : ApiResult, new()
        {
            IStoreApiServices storeService = ObjectsContainer.GetObject<IStoreApiServices>();
            Delegate cancel = null;
            // Order-API call with the callee's defaults for retries and a local cancel delegate.
            return storeService.DoOrderApiRequest<TApiModel, TResult>(apiPath, content, timeout, ref cancel);
        }
        /// <summary>
        /// 访问待接订单API请求
        /// </summary>
        /// <typeparam name="TResult">API请求返回数据类型</typeparam>
        /// <param name="baseServices">基础服务</param>
        /// <param name="apiPath">API路径</param>
        /// <param name="timeout">超时时间</param>
        /// <returns>API返回结果</returns>
        public static TResult DoOrderApiRequest<TResult>(this IBaseServices baseServices, String apiPath, Int32 timeout = 30000)
            where TResult : ApiResult, new()
        {
            IStoreApiServices storeService = ObjectsContainer.GetObject<IStoreApiServices>();
            Delegate cancel = null;
            // Body-less order request with null content.
            return storeService.DoOrderApiRequest<BaseApiModel, TResult>(apiPath, null, timeout, ref cancel);
        }
        /// <summary>
        /// 访问支付网关JavaApi请求（优先级高）
        /// </summary>
        /// <typeparam name="TApiModel">API请求发送数据类型</typeparam>
        /// <typeparam name="TResult">API请求返回数据类型</typeparam>
        /// <param name="baseServices">基础服务</param>
        /// <param name="apiPath">API路径</param>
        /// <param name="content">API请求发送数据</param>
        /// <param name="timeout">超时时间</param>
        /// <param name="cancel">取消委托</param>
        /// <param name="setRetryTimes">重试次数</param>
        /// <returns>API返回结果</returns>
        public static TResult DoNewJavaPaymentRequest<TApiModel, TResult>(this IBaseServices baseServices, String apiPath, TApiModel content, Int32 timeout, ref Delegate cancel, Int32 gzipLimitSize = 5120, String token = null, Int32 setRetryTimes = 2, Boolean disableDispatchAreaDomains = false)
             where TApiModel : BaseApiModel
            where TResult : ApiResult, new()
        {
            IStoreApiServices storeService = ObjectsContainer.GetObject<IStoreApiServices>();
            // Unlike the other named wrappers, this goes through the generic DoRequest with the
            // host fixed to RemoteServicePaths.ActivedJavaPaymentApi. gzipLimitSize, setRetryTimes
            // and disableDispatchAreaDomains are passed positionally in that order.
            return storeService.DoRequest<TApiModel, TResult>(RemoteServicePaths.ActivedJavaPaymentApi, apiPath, content, timeout, ref cancel, gzipLimitSize, setRetryTimes, disableDispatchAreaDomains);
        }

        /// <summary>
        /// 访问请求
        /// </summary>
        /// <typeparam name="TApiModel">API请求发送数据类型</typeparam>
        /// <typeparam name="TResult">API请求返回数据类型</typeparam>
        /// <param name="baseServices">基础服务</param>
        /// <param name="host">域名</param>
        /// <param name="apiPath">API路径</param>
        /// <param name="content">API请求发送数据</param>
        /// <param name="timeout">超时时间</param>
        /// <param name="cancel">取消委托</param>
        /// <returns>API返回结果</returns>
        public static TResult DoRequest<TApiModel, TResult>(this IBaseServices baseServices, String host, String apiPath, TApiModel content, Int32 timeout, ref Delegate cancel, Int32 gzipLimitSize = 5120, String token = null, Int32 setRetryTimes = 2, bool disableDispatchAreaDomains = false)
             where TApiModel : BaseApiModel
            where TResult : ApiResult, new()
        {
            IStoreApiServices storeService = ObjectsContainer.GetObject<IStoreApiServices>();

            // Generic form that takes the host from the caller. The payment wrapper above is this
            // call with a fixed host.
            return storeService.DoRequest<TApiModel, TResult>(host, apiPath, content, timeout, ref cancel, gzipLimitSize, setRetryTimes, disableDispatchAreaDomains);
        }

        /// <summary>
        /// 访问请求
        /// </summary>
        /// <typeparam name="TApiModel">API请求发送数据类型</typeparam>
        /// <typeparam name="TResult">API请求返回数据类型</typeparam>
        /// <param name="baseServices">基础服务</param>
        /// <param name="host">域名</param>
        /// <param name="apiPath">API路径</param>
        /// <param name="content">API请求发送数据</param>
        /// <param name="timeout">超时时间</param>
        /// <returns>API返回结果</returns>
        public static TResult DoRequest<TApiModel, TResult>(this IBaseServices baseServices, String host, String apiPath, TApiModel content, Int32 timeout = 30000, Int32 gzipLimitSize = 5120, Boolean disableDispatchAreaDomains = false)
             where TApiModel : BaseApiModel
            where TResult : ApiResult, new()
        {
            IStoreApiServices storeService = ObjectsContainer.GetObject<IStoreApiServices>();
            Delegate cancel = null;
            // Only gzipLimitSize and disableDispatchAreaDomains are named, so the retry count
            // keeps the store service's default.
            return storeService.DoRequest<TApiModel, TResult>(host, apiPath, content, timeout, ref cancel, gzipLimitSize: gzipLimitSize, disableDispatchAreaDomains: disableDispatchAreaDomains);            
        }

        /// <summary>
        /// 访问请求
        /// </summary>
        /// <typeparam name="TResult">API请求返回数据类型</typeparam>
        /// <param name="baseServices">基础服务</param>
        /// <param name="host">域名</param>
        /// <param name="apiPath">API路径</param>
        /// <param name="timeout">超时时间</param>
        /// <returns>API返回结果</returns>
        public static TResult DoRequest<TResult>(this IBaseServices baseServices, String host, String apiPath, Int32 timeout = 30000)
            where TResult : ApiResult, new()
        {
            IStoreApiServices storeService = ObjectsContainer.GetObject<IStoreApiServices>();
            Delegate cancel = null;
            // Body-less request to an explicit host, with every other option left at the store
            // service's defaults.
            return storeService.DoRequest<BaseApiModel, TResult>(host, apiPath, null, timeout, ref cancel);
        }

        /// <summary>
        /// 访问请求
        /// </summary>
        /// <typeparam name="TResult">API请求返回数据类型</typeparam>
        /// <param name="baseServices">基础服务</param>
        /// <param name="url">请求地址</param>
        /// <param name="timeout">超时时间</param>
        /// <returns>API返回结果</returns>
        public static TResult DoRequestByGet<TResult>(this IBaseServices baseServices, String url, Int32 timeout = 30000)
        {
            IStoreApiServices storeService = ObjectsContainer.GetObject<IStoreApiServices>();

            // GET by full URL. Unlike the other wrappers, TResult has no ApiResult or new()
            // constraint here, so how the response becomes TResult is left entirely to the store
            // service.
            return storeService.DoRequestByGet<TResult>(url, timeout);
        }

        

        /// <summary>
        /// 访问优惠卷服务API请求
        /// </summary>
        /// <typeparam name="TApiModel">API请求发送数据类型</typeparam>
        /// <typeparam name="TResult">API请求返回数据类型</typeparam>
        /// <param name="baseServices">基础服务</param>
        /// <param name="apiPath">API路径</param>
        /// <param name="content">API请求发送数据</param>
        /// <param name="timeout">超时时间</param>
        /// <returns>API返回结果</returns>
        public static TResult DoCouponServiceApiRequest<TApiModel, TResult>(this IBaseServices baseServices, String apiPath, TApiModel content, Int32 timeout = 30000)
          where TApiModel : BaseApiModel
          where TResult : ApiResult, new()
        {
            IStoreApiServices storeService = ObjectsContainer.GetObject<IStoreApiServices>();
            Delegate cancel = null;
            // Coupon-service request using a local cancel delegate and the callee's default retry
            // count.
            return storeService.DoCouponServiceApiRequest<TApiModel, TResult>(apiPath, content, timeout, ref cancel);
        }


        /// <summary>
        /// 访问云厨API请求
        /// </summary>
        /// <typeparam name="TApiModel">API请求发送数据类型</typeparam>
        /// <typeparam name="TResult">API请求返回数据类型</typeparam>
        /// <param name="baseServices">基础服务</param>
        /// <param name="apiPath">API路径</param>
        /// <param name="content">API请求发送数据</param>
        /// <param name="timeout">超时时间</param>
        /// <returns>API返回结果</returns>
        public static TResult DoPCCServiceApiRequest<TApiModel, TResult>(this IBaseServices baseServices, String apiPath, TApiModel content, Int32 timeout = 30000, Int32 retryTime = 2)
          where TApiModel : BaseApiModel
          where TResult : ApiResult, new()
        {
            IStoreApiServices storeService = ObjectsContainer.GetObject<IStoreApiServices>();
            Delegate cancel = null;
            // The public parameter is named retryTime, but it is forwarded as setRetryTimes and
            // defaults to 2.
            return storeService.DoPCCServiceApiRequest<TApiModel, TResult>(apiPath, content, timeout, ref cancel, setRetryTimes:retryTime);
        }


        /// <summary>
        /// 访问厨显KDS服务器API业务接口请求
        /// </summary>
        public static TResult DoKDSServiceApiRequest<TApiModel, TResult>(this IBaseServices baseServices, String apiPath, TApiModel content, Int32 timeout = 30000)
        where TApiModel : BaseApiModel
        where TResult : ApiResult, new()
        {
            IStoreApiServices storeService = ObjectsContainer.GetObject<IStoreApiServices>();
            Delegate cancel = null;
            // KDS request with the same pattern: a local cancel delegate and timeout defaulting to
            // 30000 ms.
            return storeService.DoKDSServiceApiRequest<TApiModel, TResult>(apiPath, content, timeout, ref cancel);
        }


        /// <summary>
        /// 访问v10 winform包装后台接口
        /// </summary>
        public static TResult DoAreaWinApiRequest<TApiModel, TResult>(this IBaseServices baseServices, String apiPath, TApiModel content, Int32 timeout = 30000)
       where TApiModel : BaseApiModel
       where TResult : ApiResult, new()
        {
            IStoreApiServices storeService = ObjectsContainer.GetObject<IStoreApiServices>();
            Delegate cancel = null;
            // Forwards to the area WinForm API with a local cancel delegate.
            return storeService.DoAreaWinApiRequest<TApiModel, TResult>(apiPath, content, timeout, ref cancel);
        }
        
        /// <summary>
        /// 访问订单号服务API请求
        /// </summary>
        /// <typeparam name="TApiModel">API请求发送数据类型</typeparam>
        /// <typeparam name="TResult">API请求返回数据类型</typeparam>
        /// <param name="baseServices">基础服务</param>
        /// <param name="apiPath">API路径</param>
        /// <param name="content">API请求发送数据</param>
        /// <param name="timeout">超时时间</param>
        /// <returns>API返回结果</returns>
        public static TResult DoOrderNumberApiRequest<TApiModel, TResult>(this IBaseServices baseServices, String apiPath, TApiModel content, Int32 timeout = 30000)
           where TApiModel : BaseApiModel
           where TResult : ApiResult, new()
        {
            IStoreApiServices storeService = ObjectsContainer.GetObject<IStoreApiServices>();
            Delegate cancel = null;
            // Order-number service request with a local cancel delegate and the callee's default
            // retries.
            return storeService.DoOrderNumberApiRequest<TApiModel, TResult>(apiPath, content, timeout, ref cancel);
        }

        /// <summary>
        /// 文件上传
        /// </summary>
        public static TResult DoFileUpload<TResult>(this IBaseServices baseServices, String url, String file, Byte[] buffer, Int32 timeout)
            where TResult : ApiResult, new()
        {         
            // Built before the try block, which the new() constraint allows, so the catch can
            // return a failed TResult instead of throwing.
            TResult rs = new TResult();
            try
            {
                FileUploadRequestSetting rs_setting = new FileUploadRequestSetting(url) { Timeout = timeout };
                // The buffer is attached under the form field name passed as file.
                rs_setting.AddFile(file, buffer);
                HttpCommonRequest rs_request = new HttpCommonRequest(rs_setting);
                // On success, the JSON response is parsed into TResult and returned as is. An
                // exception from the request or from parsing goes to the catch.
                return rs_request.GetResultWithJson<TResult>();
            }
            catch (Exception ex)
            {
                // The full exception text is logged, but the returned result carries only
                // ex.Message with Status set to Fail, so callers test Status and get no exception.
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                rs.Status = ResponseStatus.Fail;
                rs.Message = ex.Message;
                return rs;
            }            
        }

        /// <summary>
        /// Gzip-compresses a byte array in memory and returns the compressed bytes. Null data
        /// throws at data.Length, and an empty array still yields a valid gzip stream with no
        /// content.
        /// </summary>
        public static Byte[] GzipCompress(byte[] data)
        {
            byte[] res = null;
            using (MemoryStream stream = new MemoryStream())
            {
                // The GZipStream must be disposed before ToArray so that the final compressed
                // block and gzip trailer are written to the MemoryStream. Reading earlier would
                // give truncated output.
                using (GZipStream zipStream = new GZipStream(stream, CompressionMode.Compress))
                {
                    zipStream.Write(data, 0, data.Length);
                }

                res = stream.ToArray();
            }

            return res;
        }

        /// <summary>
        /// 数据任务上报
        /// </summary>
        public static TimeSyncResponseModel DoDataReport(this IBaseServices baseServices, String url, Dictionary<String, String> headers, Boolean compress, byte[] detail, Int32 timeout)
        {
            TimeSyncResponseModel result = new TimeSyncResponseModel();
            try
            {
                // Form field name for the uploaded detail bytes.
                var name = "detailFile";
                // Unlike DoFileUpload, this upload sets EnableCustomDns on the request setting.
                FileUploadRequestSetting setting = new FileUploadRequestSetting(url) { Timeout = timeout,EnableCustomDns=true};

                // Headers are optional. Each supplied pair is copied onto the request before the
                // compression header is added.
                if (headers != null)
                {
                    foreach (var key in headers.Keys)
                    {
                        setting.Headers.Add(key, headers[key]);
                    }
                }
                // Compressing happens before AddFile, so the uploaded bytes and the gzip header
                // always change together. With compress set, a null detail makes GzipCompress
                // throw, and the general catch turns that into a null result.
                if (compress)
                {
                    setting.Headers.Add(HTTP_HEADER_COMPRESS, "gzip");
                    detail = GzipCompress(detail);
                }
                setting.AddFile(name, detail);
                HttpCommonRequest request = new HttpCommonRequest(setting);
                // Only this path returns a parsed response. Every failure path returns null, so
                // callers must check for null instead of a Status value.
                return request.GetResultWithJson<TimeSyncResponseModel>();
            }
            catch (WebException ex)
            {
                // Web errors are logged at info level with the URL and the full exception text,
                // while other exceptions are logged at error level with only the message.
                LoggerFactory.GetLogger().InfoAsync("url = " + url+"."+ex.ToString());
                return null;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("访问 " + url + " 出现未知异常: " + ex.Message);
                return null;
            }
        }
    }
}
