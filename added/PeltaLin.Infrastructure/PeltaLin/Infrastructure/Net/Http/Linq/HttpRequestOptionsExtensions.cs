using PeltaLin.Infrastructure.Net.Http.Platform;

namespace PeltaLin.Infrastructure.Net.Http.Linq
{
    /// <summary>
    /// Fluent setters for request options, and calls that run the request.
    /// </summary>
    public static class HttpRequestOptionsExtensions
    {
        public static HttpRequestOptions SetSchemeAndHost(this HttpRequestOptions options, string schemeAndHost)
        {
            options.SchemeAndHost = schemeAndHost;
            return options;
        }

        public static HttpRequestOptions SetApiPath(this HttpRequestOptions options, string path)
        {
            options.Path = path;
            return options;
        }

        public static HttpRequestOptions HttpGet(this HttpRequestOptions options)
        {
            options.Method = "GET";
            return options;
        }

        public static HttpRequestOptions HttpPost(this HttpRequestOptions options)
        {
            options.Method = "POST";
            return options;
        }

        public static HttpRequestOptions SetTimeout(this HttpRequestOptions options, int timeoutMills)
        {
            options.Timeout = timeoutMills;
            return options;
        }

        public static HttpRequestOptions SetHeader(this HttpRequestOptions options, string name, string value)
        {
            options.Headers[name] = value;
            return options;
        }

        /// <summary>
        /// Sets the header only when the request does not carry it yet.
        /// </summary>
        public static HttpRequestOptions SetHeaderIfNotExit(this HttpRequestOptions options, string name, string value)
        {
            if (!options.Headers.ContainsKey(name))
            {
                options.Headers[name] = value;
            }
            return options;
        }

        /// <summary>
        /// The context path (e.g. "/orderservice/") used instead of the request path to choose the
        /// area domain; kept in Settings["CustomContextPath"].
        /// </summary>
        public static HttpRequestOptions SetCustomContextPath(this HttpRequestOptions options, string contextPath)
        {
            options.Settings["CustomContextPath"] = contextPath;
            return options;
        }

        public static HttpRequestOptions SetJsonContent(this HttpRequestOptions options, object data)
        {
            options.Content = new HttpJsonContent(data);
            return options;
        }

        /// <summary>
        /// The JSON body is gzip-compressed when it is at least compressionThreshold bytes long.
        /// </summary>
        public static HttpRequestOptions SetJsonContentWithGzip(this HttpRequestOptions options, object data, int compressionThreshold)
        {
            options.Content = new HttpEncodingContent(new HttpJsonContent(data), HttpEncodingContent.CompressionAlgorithm.GZip, compressionThreshold);
            return options;
        }

        public static HttpJsonResult<T> GetHttpJsonResult<T>(this HttpRequestOptions options)
        {
            using (var client = new HttpRequestClient(options))
            {
                return client.GetHttpJsonResult<T>();
            }
        }

        public static PeltaLinApiResult GetHttpPeltaLinApiResult(this HttpRequestOptions options)
        {
            return GetHttpPeltaLinApiResult<PeltaLinApiResult>(options);
        }

        /// <summary>
        /// A failed request, or one without a body, gives a result with status Error and the
        /// request's message.
        /// </summary>
        public static T GetHttpPeltaLinApiResult<T>(this HttpRequestOptions options) where T : PeltaLinApiResult, new()
        {
            var result = GetHttpJsonResult<T>(options);
            if (result.IsSuccess && result.Data != null)
            {
                return result.Data;
            }
            return new T { Status = PeltaLinApiResponseStatus.Error, Message = result.GetMessage() };
        }
    }
}
