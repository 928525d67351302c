using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Configuration;
using System.Net.Configuration;
using PeltaLin.Infrastructure.Net.Http.Interfaces;

namespace PeltaLin.Infrastructure.Net.Http
{
    /// <summary>
    /// HTTP请求参数类
    /// </summary>
    public class HttpRequestOptions
    {
        //static establish config
        private static bool? enableHttpProxy = null;

        /// <summary>
        /// 构造函数
        /// </summary>
        public HttpRequestOptions()
        {
            Timeout = 60000;
            Method = "GET";
            Path = string.Empty;
            UriParameters = new List<KeyValuePair<string, string>>();
            Headers = new Dictionary<string, string>();
            Settings = new Dictionary<string, string>();
            EnableCustomDns = true;
            //重试配置
            MaxRetryCount = 3;
            RetryInterval = TimeSpan.Zero;
            RequestDate = DateTimeOffset.Now;
            RequestEncoding = Encoding.UTF8;
        }

        /// <summary>
        /// 请求时间
        /// </summary>
        public DateTimeOffset RequestDate { get; set; }

        /// <summary>
        /// 配置
        /// </summary>
        public Dictionary<string, string> Settings { get; private set; }

        /// <summary>
        /// 请求内容 （可直接指定流）
        /// 对于Get请求本属性无效，请求内容直接配置给UriParameters，默认Post请求方式按照form表单的方式发送内容
        /// </summary>
        public IHttpContent Content { get; set; }

        /// <summary>
        /// 内容类型（含编码） 指定客户端发送的内容类型
        /// </summary>
        public string ContentType { get; set; }

        /// <summary>
        /// 客户端超时时间
        /// </summary>
        public int Timeout { get; set; }

        /// <summary>
        /// 代理服务器
        /// </summary>
        public string ProxyIp { get; set; }

        /// <summary>
        /// 代理服务器账号
        /// </summary>
        public string ProxyAccount { get; set; }

        /// <summary>
        /// 代理服务器密码
        /// </summary>
        public string ProxyPassword { get; set; }

        /// <summary>
        /// 操作完成后不关闭此连接，用于保持长连接
        /// </summary>
        public bool KeepAlive { get; set; }

        /// <summary>
        /// UserAgent
        /// </summary>
        public string UserAgent { get; set; }

        /// <summary>
        /// 请求方法
        /// </summary>
        public string Method { get; set; }

        /// <summary>
        /// 追加 URL 中的值
        /// </summary>
        public string Path { get; set; }

        /// <summary>
        /// 协议 + 主机
        /// </summary>
        public string SchemeAndHost { get; set; }

        /// <summary>
        /// 追加的 URL 参数
        /// </summary>
        public List<KeyValuePair<string, string>> UriParameters { get; private set; }

        /// <summary>
        /// 追加的请求头
        /// </summary>
        public Dictionary<string, string> Headers { get; private set; }

        /// <summary>
        /// 发送请求时使用的编码
        /// </summary>
        public Encoding RequestEncoding { get; set; }

        /// <summary>
        /// 客户端请求证书
        /// </summary>
        public X509Certificate2 Certificate { get; set; }
        
        /// <summary>
        /// JSON 序列化设置
        /// </summary>
        public JsonSerializerSettings JsonSerializerSettings { get; set; }
        
        /// <summary>
        /// 是否启用 Cookie
        /// </summary>
        public bool EnableUseCookie { get; set; }


        /// <summary>
        /// 忽略系统默认代理配置
        /// </summary>
        public bool IgnoreDefaultProxy { get; set; }
        
        /// <summary>
        /// 启动自动洗恶的Ip解析
        /// </summary>
        public bool EnableCustomDns { get; set; }

        /// <summary>
        /// 请求重试次数（当请求异常或 Result.IsRetryRequest 为 true 时）
        /// </summary>
        public int MaxRetryCount { get; set; }

        /// <summary>
        /// 重试间隔时间
        /// </summary>
        public TimeSpan RetryInterval { get; set; }

        /// <summary>
        /// 当客户端发送了重试标识后对于服务器返回体的处理策略
        /// </summary>
        public HttpServerWaitMode ServerWaitMode { get; set; }

        /// <summary>
        /// 签名处理器
        /// </summary>
        public IHttpSignature Signature { get; set; }

        /// <summary>
        /// 用于生成 URL 的 Builder
        /// </summary>
        public IHttpUriBuilder UriBuilder { get; set; }

        /// <summary>
        /// 结果处理器
        /// </summary>
        public IHttpResultHandler ResultHandler { get; set; }

        /// <summary>
        /// 异常处理器
        /// </summary>
        public IHttpExceptionHandler ExceptionHandler { get; set; }

        /// <summary>
        /// 请求执行包装器（接口）
        /// </summary>
        public IHttpRequestExecutionWrapper ExecutionWrapper { get; set; }

        /// <summary>
        /// 表示是否启用http代理
        /// </summary>
        public bool EnableHttpProxy
        {
            get
            {
                // IgnoreDefaultProxy always wins and turns off the configured default proxy.
                if (IgnoreDefaultProxy)
                    return false;
                else
                {
                    if (!enableHttpProxy.HasValue)
                    {
                        // Read once and cached in a static field, so later changes to the config
                        // are not picked up while the process runs.
                        DefaultProxySection defaultProxySection = ConfigurationManager.GetSection("system.net/defaultProxy") as System.Net.Configuration.DefaultProxySection;
                        if (defaultProxySection == null || !defaultProxySection.Enabled)
                        {
                            enableHttpProxy = false;
                        }
                        else
                        {
                            enableHttpProxy = true;
                        }
                    }

                    // enableHttpProxy is never null at this point, so the default value passed
                    // here is never used.
                    return enableHttpProxy.GetValueOrDefault();
                }
            }
        }

        /// <summary>
        /// 添加URL参数
        /// </summary>
        /// <param name="uriParameters">KeyValuePair 参数数组</param>
        public HttpRequestOptions SetUriParameters(params KeyValuePair<string, string>[] uriParameters)
        {
            if (uriParameters != null)
            {
                UriParameters.AddRange(uriParameters);
            }
            return this;
        }

        /// <summary>
        /// 获取请求地址
        /// </summary>
        /// <returns></returns>
        public virtual Uri GetUri()
        {
            // A custom builder replaces the SchemeAndHost + Path combination entirely;
            // on this default path UriParameters are appended as the query string.
            if (UriBuilder != null)
                return UriBuilder.Build(this);
            // SchemeAndHost must be set when there is no builder, otherwise UriBuilder throws.
            var uriBuilder = new UriBuilder(SchemeAndHost);
            uriBuilder.Path = Path;
            uriBuilder.Query = GetQueryString().TrimStart('?');
            return uriBuilder.Uri;
        }

        /// <summary>
        /// 获取请求流
        /// </summary>
        /// <returns></returns>
        public string GetContentString()
        {
            if (Content == null)
                return string.Empty;
            var stringContent = Content as IHttpStringContent;
            if (stringContent == null)
            {
                return string.Empty;
            }

            return stringContent.GetText();
        }


        /// <summary>
        /// 初始化处理，方便用户制定参数，也支持在发送的时候动态修改参数
        /// </summary>
        public virtual void Initialize()
        {
            // 先按请求编码初始化内容，再进行签名
            if (Content != null)
                Content.Initialize(RequestEncoding);

            if (Signature != null)
                Signature.DoSignature(this);
        }

        /// <summary>
        /// 获取追加到 URL 的参数
        /// </summary>
        /// <returns></returns>
        protected virtual string GetQueryString()
        {
            string queryString = string.Empty;
            if (UriParameters != null && UriParameters.Count > 0)
            {
                StringBuilder urlParamsStr = new StringBuilder();
                urlParamsStr.Append("?");
                foreach (KeyValuePair<string, string> p in UriParameters)
                {
                    // Keys and values are URL encoded.
                    urlParamsStr.AppendFormat("{0}={1}&", Uri.EscapeDataString(p.Key ?? string.Empty), Uri.EscapeDataString(p.Value ?? string.Empty));
                }

                queryString = urlParamsStr.ToString();
                // Removes the trailing "&"; for example "?a=1&b=2&" becomes "?a=1&b=2".
                queryString = queryString.Substring(0, queryString.Length - 1);
            }

            return queryString;
        }

        /// <summary>
        /// 获取请求内容的字节数组
        /// </summary>
        /// <param name="buffer"></param>
        /// <returns></returns>
        public virtual bool GetContent(out byte[] buffer)
        {
            // 统一通过 Content.GetBytes() 获取以支持 string/byte[]/Stream 多种来源
            if (Content == null)
            {
                // An empty array instead of null, so callers can send a zero-length body.
                buffer = new byte[0];
            }
            else
            {
                buffer = Content.GetBytes();
            }
            return true;
        }

        /// <summary>
        /// 获取时间戳
        /// 时间戳采用1970年1月1日 00:00:00的所过毫秒数
        /// </summary>
        /// <returns></returns>
        public long GetTimeStamp()
        {
            long timeStamp = (RequestDate.UtcTicks / 10000);//将Ticks转换成毫秒
            // Ticks count from year 1 and this constant is the number of milliseconds from year 1
            // to 1970-01-01. UTC ticks are used, so the result is a true Unix timestamp.
            return timeStamp - 62135596800000;
        }
    }
}
