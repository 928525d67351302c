/*
 * Turns one HTTP request and its outcome into a log row and stores it, doing nothing when
 * HttpLogConfig.IsEnabled reports logging off for that request. Each public entry point handles a
 * normal response, a failure or a cancellation. Each one starts from BuildBaseRecord's request
 * fields, adds what it can read from the result, and passes the record to one shared repository.
 * The Safe, ToJson and GetHeader helpers turn read failures into empty values so that gathering
 * log data does not throw.
 */
using System;
using System.Collections.Generic;
using System.Net;

namespace PeltaLin.Infrastructure.Net.Http.Logging
{
    internal static class HttpLogHelper
    {
        /// <summary>
        /// Created with this class, which also triggers the repository's static setup that creates
        /// the database file and table.
        /// </summary>
        private static readonly HttpLogRepository _repo = new HttpLogRepository();

        public static void LogResponse(IHttpResult result, HttpRequestOptions options)
        {
            if (!HttpLogConfig.IsEnabled(options)) return;

            var rec = BuildBaseRecord(options);
            // Status and headers are read only from the concrete HttpResult, and any other
            // IHttpResult type leaves them at their defaults.
            var httpRes = result as HttpResult;
            if (httpRes != null)
            {
                rec.StatusCode = httpRes.StatusCode;
                rec.StatusDescription = httpRes.StatusDescription;
                rec.ResponseHeadersJson = ToJson(httpRes.Headers);
                rec.ContentEncoding = GetHeader(httpRes, "Content-Encoding");
            }

            FillResponseBody(result, rec);
            _repo.Insert(rec);
        }

        public static void LogException(HttpRequestOptions options, IHttpResult result)
        {
            if (!HttpLogConfig.IsEnabled(options)) return;

            var rec = BuildBaseRecord(options);
            var httpRes = result as HttpResult;
            if (httpRes != null)
            {
                rec.StatusCode = httpRes.StatusCode;
                rec.StatusDescription = httpRes.StatusDescription;
                rec.ResponseHeadersJson = ToJson(httpRes.Headers);

                var ex = httpRes.LastException;
                if (ex != null)
                {
                    rec.ExceptionType = ex.GetType().FullName;
                    rec.ExceptionMessage = ex.Message;
                }
                // Called even when ex is null, in which case the as-cast yields null, the status
                // comes back empty and WebStatus stays unset.
                var wStatus = TryGetWebStatus(ex);
                if (!string.IsNullOrEmpty(wStatus)) rec.WebStatus = wStatus;
            }

            _repo.Insert(rec);
        }

        /// <summary>
        /// 记录用户取消请求
        /// </summary>
        /// <remarks>
        /// 当检测到异常是由用户取消引起时使用
        /// </remarks>
        public static void LogCanceled(HttpRequestOptions options, IHttpResult result)
        {
            if (!HttpLogConfig.IsEnabled(options)) return;

            var rec = BuildBaseRecord(options);

            var httpRes = result as HttpResult;
            if (httpRes != null)
            {
                rec.StatusCode = httpRes.StatusCode;
                rec.StatusDescription = httpRes.StatusDescription;
                rec.ResponseHeadersJson = ToJson(httpRes.Headers);
                rec.ContentEncoding = GetHeader(httpRes, "Content-Encoding");
            }

            // 固定标记为用户取消
            rec.WebStatus = "RequestCanceled";
            // 填充消息便于排查（若存在）
            try { rec.ExceptionMessage = result == null ? string.Empty : (result.GetMessage() ?? string.Empty); }
            catch {
                // If GetMessage throws, the message falls back to empty and the cancel row is
                // still inserted.
                rec.ExceptionMessage = string.Empty;
            }
            // 不记录响应体
            rec.ResponseBody = string.Empty;
            rec.ResponseLength = 0;

            _repo.Insert(rec);
        }

        private static HttpLogRecord BuildBaseRecord(HttpRequestOptions options)
        {
            var uri = SafeGetUri(options);
            var reqBody = SafeGetRequestBody(options);
            // options must be non-null here because its properties are read directly.
            // RequestLength counts the characters of the body string, not bytes, so a body
            // "a=1&b=2" gives 7 whatever the request encoding.
            var reqLen = reqBody == null ? 0 : reqBody.Length;

            var rec = new HttpLogRecord
            {
                Timestamp = DateTimeOffset.UtcNow,
                Method = options.Method ?? string.Empty,
                SchemeHost = options.SchemeAndHost ?? string.Empty,
                Path = options.Path ?? string.Empty,
                Url = uri != null ? uri.ToString() : string.Empty,
                RequestEncoding = options.RequestEncoding != null ? options.RequestEncoding.WebName : string.Empty,
                Proxy = options.ProxyIp ?? string.Empty,
                RequestHeadersJson = ToJson(options.Headers),
                RequestBody = reqBody ?? string.Empty,
                RequestLength = reqLen,
            };
            return rec;
        }

        private static void FillResponseBody(IHttpResult result, HttpLogRecord rec)
        {
            var strRes = result as IHttpStringResult;
            if (strRes != null)
            {
                var raw = strRes.RawText ?? string.Empty;
                rec.ResponseBody = raw;
                // Length is the character count of RawText, and a null RawText is stored as an
                // empty body of length 0.
                rec.ResponseLength = raw.Length;
            }
        }

        private static Uri SafeGetUri(HttpRequestOptions options)
        {
            // A URI that cannot be built is logged as an empty Url instead of failing the log
            // call.
            try { return options.GetUri(); } catch { return null; }
        }

        private static string SafeGetRequestBody(HttpRequestOptions options)
        {
            try { return options.GetContentString(); } catch { return string.Empty; }
        }

        private static string ToJson(IDictionary<string, string> dict)
        {
            // Null headers serialize as an empty object, and a serializer failure also yields {}.
            try { return PeltaLin.Core.Json.JsonHelper.ToJson(dict ?? new Dictionary<string, string>()); } catch { return "{}"; }
        }

        private static string GetHeader(HttpResult res, string name)
        {
            try { return res.GetHeader(name) ?? string.Empty; } catch { return string.Empty; }
        }

        private static string TryGetWebStatus(Exception ex)
        {
            try
            {
                var we = ex as WebException;
                if (we != null)
                {
                    // Stores the enum name of the WebException status, e.g. Timeout or
                    // ConnectFailure, while other exception types give an empty string.
                    return we.Status.ToString();
                }
            }
            catch
            {
                // ignore
            }
            return string.Empty;
        }
    }
}
