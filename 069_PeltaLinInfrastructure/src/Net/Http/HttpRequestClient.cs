/*
 * Runs one configured HTTP request synchronously over HttpWebRequest and fills a text, JSON or
 * file result, with retries at several levels. The public Get*Result methods pass through an
 * optional execution wrapper into ExecuteRequestWithRetry. For each attempt, that method rebuilds
 * the request from Options through Initialize and InitRequest, then calls InitResult. InitResult
 * calls GetResponse, which for non-GET methods first writes the body through DoRequest under a
 * per-thread connect limit, with proxy fallback from HttpConnectDetect. It then reads the response
 * and passes the stream, decompressed when needed, to the result. The request, response and
 * streams live in instance fields that each attempt overwrites and Dispose releases.
 */
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Systems.Natives;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Web;
using PeltaLin.Infrastructure.Net.Http.Interfaces;
using PeltaLin.Infrastructure.Helpers;

namespace PeltaLin.Infrastructure.Net.Http
{
    /// <summary>
    /// http请求client，同步访问
    /// </summary>
    public class HttpRequestClient : IDisposable
    {
        /// <summary>
        /// Only CancelRequest sets this flag. The flag is checked by the loop in
        /// ExecuteRequestWithRetry, at the start of InitResult and in GetResponse's first loop.
        /// </summary>
        private bool isUserCancelRequest = false;
        /// <summary>
        /// Makes sure a cancellation is logged once per client, even though three code paths can
        /// detect it.
        /// </summary>
        private bool isCancelLogged = false;
        /// <summary>
        /// True while the execution wrapper runs. During that time ShouldExecuteWithWrapper returns
        /// false, so calls made then are not wrapped a second time.
        /// </summary>
        private bool isExecutingWithWrapper = false;

        /// <summary>
        /// InitRequest creates a new request on every attempt and after each failed body write;
        /// Dispose aborts whichever instance is current.
        /// </summary>
        protected HttpWebRequest request = null;
        /// <summary>
        /// GetResponse assigns this field and GetResponeStream reads it, calling GetResponse first
        /// when the field is still null.
        /// </summary>
        protected HttpWebResponse response = null;
        private Stream requestStream = null;
        private Stream responseStream = null;
        /// <summary>
        /// Holds the GZip or Deflate wrapper when the response is compressed, so that Dispose can
        /// close it.
        /// </summary>
        private Stream compressStream = null;
        private StreamReader responseReader = null;
        private Stopwatch stopwatch = new Stopwatch();
        /// <summary>
        /// The proxy chosen by HttpConnectDetect, either in InitRequest or after a failed connect.
        /// When it is set, the connect limit doubles and DoRequest reapplies the proxy.
        /// </summary>
        private WebProxy CurrentProxy = null;
        /// <summary>
        /// Limits both the body-write attempts inside DoRequest and the attempts in GetResponse's
        /// first loop, so each level tries at most twice.
        /// </summary>
        private static int POST_TIMEOUT_RETRY_COUNT = 2;
        /// <summary>
        /// Compared with the default ordinal, case-sensitive string equality, so only the exact
        /// text GET skips the body write and gets the GET-only proxy retry.
        /// </summary>
        private static string METHOD_GET = "GET";
        /// <summary>
        /// The base connect limit in milliseconds passed to CustomNative. It doubles when a proxy
        /// is in use, and HttpConnectDetect's connect timeout replaces it when that value is
        /// non-zero.
        /// </summary>
        int PostConnectTimeoutMills = 500; //post时，给出合理的连接时长时间提示（连接+数据发送），网络正常情况下的服务器接连正常情况
        /// <summary>
        /// The longest time GetValidProxyWithWait may block while waiting for a proxy after a
        /// failed connect.
        /// </summary>
        int FirstSyncWaitCheckMills = 5000;//打开连接时错误，等待检查启动，可以完成配置检查时的时长上限
        
        /// <summary>
        /// 初始化一个 HttpRequestClient
        /// </summary>
        /// <param name="options"></param>
        public HttpRequestClient(HttpRequestOptions options)
        {
            Options = options;
            // Initialize uses options immediately, so a null argument fails here.
            Initialize();
        }

        /// <summary>
        /// 请求选项
        /// </summary>
        public HttpRequestOptions Options { get; protected set; }

        /// <summary>
        /// 请求地址Uri
        /// </summary>
        public Uri Uri { get; private set; }

        /// <summary>
        /// 初始化基本参数
        /// </summary>
        private void Initialize()
        {
            // This runs before the URI is built, so content is encoded with RequestEncoding and
            // the signature can change Options first. ExecuteRequestWithRetry calls Initialize on
            // every attempt, so the signature is computed again each time.
            Options.Initialize();//先调用初始化内容
            // This overrides the caller's value, so the host is registered with DnsHelper below on
            // every initialization.
            Options.EnableCustomDns = true;
            //设置访问地址
            Uri = Options.GetUri();

            //预解析需要访问的域名ip地址
            string host = Uri.Host;
            if (Options.EnableCustomDns)
            {
                // GetResponse later reads the cached IP from DnsHelper, but only for log and error
                // text.
                DnsHelper.Instance().AddHostResolve(host);
            }

            //支持https需要添加
            if (Uri.Scheme.ToLower() == "https")
            {
                // ServicePointManager is process-wide, so this callback replaces any earlier one
                // for every HTTPS request in the process. It accepts a certificate only when there
                // are no policy errors, unless a subclass overrides RemoteCertificateValidate.
                ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(RemoteCertificateValidate);
            }
            InitRequest();
        }

        private void InitRequest()
        {
            // The URI is built again from Options instead of reusing Uri, so a custom UriBuilder
            // can return a different address on each rebuild.
            request = (HttpWebRequest)WebRequest.Create(Options.GetUri());

            #region 基本属性设置

            request.Method = Options.Method;
            // The same millisecond value serves as the whole-request timeout and as the stream
            // read/write timeout.
            request.ReadWriteTimeout = request.Timeout = Options.Timeout;
            request.KeepAlive = Options.KeepAlive;
            // A non-zero value from HttpConnectDetect overrides Options.Timeout; zero keeps the
            // option's value.
            if (HttpConnectDetect.GetInstance().GetRequestTimeout() != 0)
            {
                request.ReadWriteTimeout = request.Timeout = HttpConnectDetect.GetInstance().GetRequestTimeout();
            }
            //客户端无法自动判定具体请求时长究竟在什么合理范围内，网络出问题时，会导致ui交互无响应问题
            //当前配置用于修改connect阶段的时长，Post时更长，可能包含上传速度慢的情况
            if (HttpConnectDetect.GetInstance().GetRequestConnTimeout() != 0)
            {
                // This changes only the connect limit used by DoRequest and GetResponse, not the
                // request timeouts above.
                PostConnectTimeoutMills = HttpConnectDetect.GetInstance().GetRequestConnTimeout();
            }

            //用于输出的内容很大时，将缓存排队清空，避免长时间占用内存不释放
            request.AllowWriteStreamBuffering = false;

            if (Options.Certificate != null)
            {
                // The collection holds only this one certificate and is presented during the TLS
                // handshake.
                request.ClientCertificates = new X509CertificateCollection { Options.Certificate };
            }

            //设置发起请求的头信息

            request.UserAgent = Options.UserAgent;
            // An explicit ContentType wins. Otherwise the content object's type is used, and null
            // leaves the header unset.
            request.ContentType = Options.ContentType ?? Options.Content?.ContentType;
            request.Accept = "*/*";

            // Options.Headers is replayed on every rebuild, so headers added through SetHeaders
            // survive retries.
            InnerSetHeaders(Options.Headers);

            //user code的方式 代理配置
            //如果配置了代理信息，就用配置的代理信息，否则都当做不需要代理访问处理
            if (!string.IsNullOrEmpty(Options.ProxyIp))
            {
                // An explicit ProxyIp takes precedence over the system proxy settings.
                request.Proxy = new WebProxy(Options.ProxyIp);

                //设置用户信息
                if (Options.ProxyAccount != null && Options.ProxyPassword != null)
                {
                    // Credentials are attached only when both the account and the password are
                    // non-null.
                    request.Proxy.Credentials = new NetworkCredential(Options.ProxyAccount, Options.ProxyPassword);
                }
            }
            else
            {
                if (!Options.EnableHttpProxy)
                {
                    // Clearing Proxy stops HttpWebRequest from using the system default proxy.
                    // When EnableHttpProxy is true, the default proxy stays in place.
                    request.Proxy = null;
                }
            }

            #endregion

            #region 网络配置

            //请求执行时的扩张属性管理
            InitServicePoint(request.ServicePoint);
            // A proxy that HttpConnectDetect reports as valid for this host and port overrides all
            // the settings above and is remembered in CurrentProxy. A null result leaves
            // CurrentProxy as it was.
            WebProxy proxy = HttpConnectDetect.GetInstance().GetValidProxyForHost(request.RequestUri.Host, request.RequestUri.Port);
            if (proxy != null)
            {
                request.Proxy = CurrentProxy = proxy;
            }
            #endregion
        }

        //初始化全局配置
        private void InitServicePoint(ServicePoint servicePoint)
        {
            if (servicePoint == null)
            {
                return;
            }
            
            // ServicePoint objects are shared by every request to the same endpoint, so these
            // settings reach beyond this request. A limit of 65500 effectively removes the
            // per-host connection cap.
            servicePoint.Expect100Continue = true; //设置为true，防止并发参数设置较小时，需要发送堵塞情况
            servicePoint.UseNagleAlgorithm = true;
            servicePoint.ConnectionLimit = 65500;
        }

        /// <summary>
        /// 设置头标签
        /// </summary>
        /// <param name="headers"></param>
        private void InnerSetHeaders(Dictionary<string, string> headers)
        {
            string autoUrlEncodeForHeaders;
            // Header values are URL-encoded only when Settings holds exactly "1" under this key; a
            // missing key leaves the values as given.
            Options.Settings.TryGetValue("AutoUrlEncodeForHeaders", out autoUrlEncodeForHeaders);
            bool autoUrlEncode = !string.IsNullOrEmpty(autoUrlEncodeForHeaders) && autoUrlEncodeForHeaders == "1";
            foreach (var item in headers)
            {
                string val = item.Value;
                if (autoUrlEncode && val != null)
                {
                    try
                    {
                        Encoding enc = Options.RequestEncoding ?? Encoding.UTF8;
                        // Uses RequestEncoding, or UTF-8 when that is null. For example, a space
                        // becomes + and non-ASCII characters become percent-escaped bytes.
                        val = HttpUtility.UrlEncode(val, enc);
                    }
                    catch { /* 编码失败则保持原值 */ }
                }
                // Set replaces any earlier value for the same name. Headers that the framework
                // controls through properties, such as Content-Type, throw ArgumentException here.
                request.Headers.Set(item.Key, val);
            }
        }
        /// <summary>
        /// 设置头标签
        /// </summary>
        /// <param name="headers"></param>
        public void SetHeaders(Dictionary<string , string> headers)
        {
            // Copying the headers into Options.Headers makes them last across retries, because
            // every rebuild reads from Options. A repeated key overwrites the earlier value.
            if (headers!=null && Options!=null)
            {
                foreach (var item in headers)
                {
                    Options.Headers[item.Key] = item.Value;
                }
            }
            // Applies the same headers to the current request right away, with the same optional
            // URL encoding.
            InnerSetHeaders(headers);
        }

        /// <summary>
        /// 设置安全传输协议类型
        /// </summary>
        /// <param name="type">具体类型</param>
        public void SetSecurityProtocol(SecurityProtocolType type)
        {
            // Any scheme ending in s qualifies. The setting on ServicePointManager is process-wide
            // and stays in effect after this client is gone.
            if (Uri.Scheme.ToLower().EndsWith("s"))
            {
                ServicePointManager.SecurityProtocol = type;
            }
        }
        
        /// <summary>
        /// 是否应使用包装器执行请求
        /// </summary>
        private bool ShouldExecuteWithWrapper()
        {
            var wrapper = Options?.ExecutionWrapper;
            // Returns false when no wrapper is configured or when a wrapped call is already
            // running on this client; otherwise the wrapper decides based on Options.
            if (isExecutingWithWrapper || wrapper == null) return false;
            // 调用 wrapper 的 ShouldWrap 方法进行判断
            return wrapper.ShouldWrap(Options);
        }

        /// <summary>
        /// 通过包装器执行一次 HTTP 请求
        /// </summary>
        /// <typeparam name="TResult">响应类型</typeparam>
        /// <param name="requestAction">真正的请求执行委托</param>
        private TResult ExecuteWithWrapper<TResult>(Func<TResult> requestAction)
        {
            if (!ShouldExecuteWithWrapper())
            {
                return requestAction();
            }
            // The flag is set before the wrapper runs and cleared in finally, even when the
            // wrapper throws, so later calls can be wrapped again.
            isExecutingWithWrapper = true;
            try
            {
                // The wrapper receives the request delegate and decides whether and how often to
                // run it; its return value becomes the public method's result.
                return Options.ExecutionWrapper.Execute(Options, requestAction);
            }
            finally
            {
                isExecutingWithWrapper = false;
            }
        }

        /// <summary>
        /// 默认以https访问的方式
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="cert"></param>
        /// <param name="chain"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        protected virtual bool RemoteCertificateValidate(object sender, X509Certificate cert, X509Chain chain, SslPolicyErrors error)
        {
            return error == SslPolicyErrors.None;
        }

        /// <summary>
        /// 采用定制流程处理访问请求
        /// </summary>
        private bool DoRequest(out bool hasLimitConnectTimeout, out Exception lastException)
        {
            // InitRequest may have cleared Proxy or chosen another one. Reapplying CurrentProxy
            // keeps a proxy that was picked after an earlier failure.
            if (CurrentProxy != null)
            {
                //启动调整，之前被设置为无代理，被代理需要检测的过程中，采用直连方式访问，需要对代理进行恢复
                request.Proxy = CurrentProxy;
            }

            lastException = null;
            hasLimitConnectTimeout = false;
            // A GET sends no body, so its connection and any connect failure happen in
            // GetResponse's second loop.
            if (request.Method.Equals(METHOD_GET))
            {
                //get请求，进行直接访问，需要调用者自己管理错误重试等机制
                return true;
            }

            //post请求时，可以占用较长的连接时间（以便适应大stream数据表单），限定大post的多次重试
            //post方式，可以增加重试机制

            bool connectSuccess = false;

            byte[] buffer;
            // This is an empty array when Content is null, and the same bytes are reused by both
            // write attempts.
            Options.GetContent(out buffer);

            try
            {
                #region 获取写入流权限到服务器
                // head/connect异常之后，尝试直连IP请求，直连ip失败之后，采用本次请求使用代理请求的方式
                WebProxy newProxy = HttpConnectDetect.GetInstance().GetValidProxyForHost(request.RequestUri.Host, request.RequestUri.Port);
                // A direct-connection probe is started only when a proxy is known and the request
                // is currently going through a proxy.
                if (newProxy != null && request.Proxy != null)
                {
                    HttpConnectDetect.GetInstance().DetectDirectLink(request.RequestUri.Host, request.RequestUri.Port, newProxy);
                }

                int retryCount = 0;
                for (retryCount = 0; retryCount < POST_TIMEOUT_RETRY_COUNT; retryCount++)
                {
                    //buffer不为空时，写入请求stream
                    int length = 0;
                    if (buffer != null && buffer.Length > 0)
                    {
                        length = buffer.Length;
                    }
                    // Set inside the loop because a failed attempt replaces the request. With
                    // write buffering turned off, the length must be known before
                    // GetRequestStream.
                    request.ContentLength = length;

                    // For example, with the default 500 ms, a proxied attempt is limited to 1000
                    // ms and a direct attempt to 500 ms.
                    int currentTimeout = PostConnectTimeoutMills * (CurrentProxy != null ? 2 : 1);
                    // The limit applies per thread and is reset to 0 in finally.
                    // hasLimitConnectTimeout records whether any attempt could apply it, and
                    // GetResponse checks that before waiting for a proxy.
                    bool canLimitConnectTimeout = CustomNative.SetThreadConnectTimeoutMills(currentTimeout);
                    if (canLimitConnectTimeout)
                    {
                        hasLimitConnectTimeout = true;
                    }

                    DateTime time1 = DateTime.Now;
                    try
                    {
                        // GetRequestStream opens the connection, and the body is written and
                        // closed within the limited window. A zero-length body still connects.
                        using (Stream requestStream = request.GetRequestStream())
                        {
                            if (buffer != null && buffer.Length > 0)
                            {
                                requestStream.Write(buffer, 0, buffer.Length);
                            }
                            requestStream.Close();
                        }

                        connectSuccess = true;
                        
                        //访问成功，将用户代理调整为系统默认代理
                        if (Options.IgnoreDefaultProxy)
                        {
                            // This block only logs which proxy served the request; it does not
                            // change the proxy.
                            IWebProxy proxy = request.Proxy;
                            if (proxy != null)
                            {
                                Uri uri = request.RequestUri;
                                if (uri != null)
                                {
                                    Uri uri1 = proxy.GetProxy(uri);
                                    LoggerFactory.GetLogger().InfoAsync($"【DoRequest】请求（{uri.ToString()}）使用代理：{(uri1 != null ? uri1.ToString() : "无")}");
                                }
                            }
                        }
                        // The loop ends after the first successful write, so a second attempt
                        // happens only after a WebException.
                        break;
                    }
                    catch (WebException wex)
                    {
                        lastException = wex;
                        TimeSpan time = DateTime.Now - time1;
                        // The request is rebuilt because the next iteration must set ContentLength
                        // and open a stream on a fresh request.
                        InitRequest(); //wex异常时，有可能request已经无效了，需要重建request
                        string desciption = "操作";
                        int connectTimeoutMills = CustomNative.GetThreadConnectTimeoutMills();
                        // The native reading is compared with the limit set above: one less is
                        // labelled as sending data, one more as connecting, zero as unknown, and
                        // anything else as a generic operation. For example, with a 500 ms limit,
                        // a reading of 501 gives the connect label.
                        if (connectTimeoutMills == currentTimeout - 1)
                        {
                            desciption = "请求数据";
                        }
                        else if (connectTimeoutMills == currentTimeout + 1)
                        {
                            desciption = "连接服务器";
                        }
                        else if (connectTimeoutMills == 0)
                        {
                            desciption = "未知";
                        }
                        LoggerFactory.GetLogger().InfoAsync("【DoRequest】第" + (retryCount + 1) + "次" + desciption + "异常(耗时" + (int)time.TotalMilliseconds +
                                                           "ms，尝试重新连接, url = " + request.RequestUri.AbsoluteUri + ", " + wex.Message);
                    }
                    finally
                    {
                        // Resets the per-thread limit so that it does not carry over into later
                        // network calls on this thread.
                        CustomNative.SetThreadConnectTimeoutMills(0);
                    }
                }

                // With two attempts allowed, this logs only when the write succeeded on the second
                // attempt (retryCount 1).
                if (retryCount != 0 && retryCount != POST_TIMEOUT_RETRY_COUNT & connectSuccess)
                {
                    LoggerFactory.GetLogger().ErrorAsync("【DoRequest】重新连接成功, url = " + request.RequestUri.AbsoluteUri);
                }
                #endregion
            }
            catch (InvalidOperationException ioe)
            {
                lastException = ioe;
                LoggerFactory.GetLogger().InfoAsync("【DoRequest】GetRequestStream出现线程耗尽，走同步请求模式, url = " + request.RequestUri.AbsoluteUri,ioe);
                // Both handlers return connectSuccess as it stood when the exception escaped, and
                // they keep the exception for GetResponse's error message.
                return connectSuccess;
            }
            catch(Exception ex)
            {
                lastException = ex;
                LoggerFactory.GetLogger().ErrorAsync("【DoRequest】GetRequestStream失败，走同步请求模式, url = " + request.RequestUri.AbsoluteUri,ex);
                return connectSuccess;
            }

            return connectSuccess;
        }

        /// <summary>
        /// 做实际请求
        /// </summary>
        /// <returns></returns>
        public HttpWebResponse GetResponse()
        {
            string proxyInfo = "无代理";
            // Proxy details are logged only when the request is proxied and the proxy came from
            // HttpConnectDetect.
            if (request.Proxy != null && CurrentProxy!=null)
            {
                proxyInfo = CurrentProxy.Address.AbsoluteUri;
                LoggerFactory.GetLogger().InfoAsync("直连服务不通，本次请求走代理访问, url = " + request.RequestUri.AbsoluteUri + ", 代理 = " + proxyInfo);
            }

            int retryCount = 0;
            while (retryCount < POST_TIMEOUT_RETRY_COUNT) //客户端写入请求时失败
            {
                if (isUserCancelRequest)
                {
                    throw new WebException("用户取消请求！", WebExceptionStatus.RequestCanceled);
                }

                bool hasLimitConnectTimeout;
                //检测是否可以进入读取过程，进入读取过程则表示可以发送请求
                Exception lastException;
                // This always succeeds for GET. For other methods, false means both body writes
                // failed and lastException holds the cause.
                if (!DoRequest(out hasLimitConnectTimeout, out lastException))
                {
                    string cacheIp = DnsHelper.Instance().GetDnsCacheIp(request.RequestUri.Host);
                    LoggerFactory.GetLogger().InfoAsync("【GetResponse】第" + (retryCount + 1) + "次尝试" + POST_TIMEOUT_RETRY_COUNT + "次连接失败, url = " 
                        + request.RequestUri.AbsoluteUri + ", 当前代理信息: " + proxyInfo 
                        + ", 自定义解析IP: " + (cacheIp != null ? cacheIp : "无"));
                    // The non-short-circuit & makes AddHostForDetect run every time, but the wait
                    // for a proxy happens only when the native connect limit could be applied.
                    if (HttpConnectDetect.GetInstance().AddHostForDetect(request.RequestUri.Host, request.RequestUri.Port, CurrentProxy)&hasLimitConnectTimeout)
                    {
                        //添加后，如果存在可用的代理，则开始此次访问的代理信息，以此代理信息继续尝试连接
                        WebProxy proxyTemp = HttpConnectDetect.GetInstance().GetValidProxyWithWait(request.RequestUri.Host, request.RequestUri.Port, FirstSyncWaitCheckMills);
                        if (proxyTemp != null)
                        {
                            CurrentProxy = proxyTemp;
                            retryCount++;
                            continue;
                        }
                    }
                    string exceptionDesc = string.Format("\n第{4}/{0}次尝试请求地址 {1} 失败，当前代理信息: {2}, 自定义解析IP: {3}",POST_TIMEOUT_RETRY_COUNT,request.RequestUri.AbsoluteUri,proxyInfo,(cacheIp!=null?cacheIp:"无"),retryCount+1);
                    // ThrowException always throws, so a failed DoRequest never reaches the break
                    // below.
                    ThrowException(exceptionDesc, lastException);
                }
                break;
            }

            // The second phase reads the response and allows at most one extra try, which only GET
            // can use.
            retryCount = 0;
            while (retryCount < 2)
            {
                bool canLimitConnectTimeout = false;
                int currentTimeout = PostConnectTimeoutMills * (CurrentProxy != null ? 2 : 1);
                try
                {
                    try
                    {
                        canLimitConnectTimeout = CustomNative.SetThreadConnectTimeoutMills(currentTimeout);
                        // Runs under the same per-thread connect limit as the body write; for a
                        // GET, the connection is made here.
                        response = request.GetResponse() as HttpWebResponse;
                    }
                    catch (WebException ex)
                    {
                        // Only the first GET failure can retry, and only through a proxy that
                        // becomes available. Other methods throw immediately.
                        if (request.Method.Equals(METHOD_GET) && retryCount + 1 < 2)
                        {
                            if (HttpConnectDetect.GetInstance().AddHostForDetect(request.RequestUri.Host, request.RequestUri.Port, CurrentProxy) & canLimitConnectTimeout)
                            {
                                //添加后，如果存在可用的代理，则开始此次访问的代理信息，以此代理信息继续尝试连接
                                WebProxy proxyTemp = HttpConnectDetect.GetInstance().GetValidProxyWithWait(request.RequestUri.Host, request.RequestUri.Port, FirstSyncWaitCheckMills);
                                if (proxyTemp != null)
                                {
                                    // The request is rebuilt first and the new proxy applied
                                    // afterwards, so the new proxy overrides whatever InitRequest
                                    // chose.
                                    InitRequest();
                                    request.Proxy = CurrentProxy = proxyTemp;
                                    retryCount++;
                                    continue;
                                }
                            }
                        }

                        string cacheIp = DnsHelper.Instance().GetDnsCacheIp(request.RequestUri.Host);
                        string desciption = "操作";
                        // Same labelling as in DoRequest; the value is read before the finally
                        // block resets the limit.
                        int connectTimeoutMills = CustomNative.GetThreadConnectTimeoutMills();
                        if (connectTimeoutMills == currentTimeout - 1)
                        {
                            desciption = "请求数据";
                        }
                        else if (connectTimeoutMills == currentTimeout + 1)
                        {
                            desciption = "连接服务器";
                        }
                        else if (connectTimeoutMills == 0)
                        {
                            desciption = "未知";
                        }
                        string exceptionDesc = string.Format("\n第{4}次访问地址 {0} {5}失败，当前代理信息: {1}, 自定义解析IP: {2}, 原始错误: {3}", request.RequestUri.AbsoluteUri, proxyInfo, (cacheIp != null ? cacheIp : "无"), ex.Message, retryCount + 1,desciption);
                        // Always throws, keeping the original WebException's status and server
                        // response.
                        ThrowException(exceptionDesc, ex);
                    }
                }
                finally
                {
                    CustomNative.SetThreadConnectTimeoutMills(0);
                }
                break;
            }

            // Reached only on success. The response also stays in the field for GetResponeStream
            // and Dispose.
            return response;
        }

        private void ThrowException(string message, Exception innerException)
        {
            // Copying Status and Response onto the new exception lets callers and
            // IsUserCanceledException still inspect them; for example, a RequestCanceled status is
            // kept. Any other exception type is wrapped in an AggregateException.
            WebException we = ToWebException(innerException);
            if (we != null)
            {
                throw new WebException(message, innerException, we.Status, we.Response);
            }
            // 如果不是 WebException，则将原始异常包含在 AggregateException 中，以便上层统一处理
            throw new AggregateException(message, innerException);
        }

        /// <summary>
        /// 获取网络响应流
        /// </summary>
        /// <returns></returns>
        public Stream GetResponeStream()
        {
            // Lets callers read the body without calling GetResponse themselves.
            if (response == null)
            {
                GetResponse();
            }

            responseStream = response.GetResponseStream();

            //如果采用了压缩方式，则取压缩流
            string compressType = response.ContentEncoding.ToLower();
            // ContentEncoding is compared in lower case, so gzip and deflate are decoded and any
            // other value returns the raw stream.
            if (compressType == "gzip")
            {
                // The decompressing wrapper closes responseStream when it is disposed; both
                // streams are kept in fields for Dispose.
                compressStream = new System.IO.Compression.GZipStream(responseStream, System.IO.Compression.CompressionMode.Decompress);
                return compressStream;
            }
            else if (compressType == "deflate")
            {
                compressStream = new System.IO.Compression.DeflateStream(responseStream, System.IO.Compression.CompressionMode.Decompress);
                compressStream.Flush();
                return compressStream;
            }

            return responseStream;
        }
        
        /// <summary>
        /// 返回 string 类型的结果
        /// </summary>
        /// <param name="encoding"></param>
        /// <returns></returns>
        public HttpStringResult GetHttpStringResult(Encoding encoding = null)
        {
            // The lambda creates a new result each time it runs, so a wrapper that runs it more
            // than once gets a new result on each run.
            return ExecuteWithWrapper(() =>
            {
                var result = new HttpStringResult();
                // Without an encoding argument, the result keeps its own default encoding.
                if (encoding != null) result.Encoding = encoding;
                ExecuteRequestWithRetry(Options, result);
                return result;
            });
        }

        /// <summary>
        /// 返回 HttpJsonResult 类型结果
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="encoding"></param>
        /// <param name="settings"></param>
        /// <returns></returns>
        public HttpJsonResult<T> GetHttpJsonResult<T>(Encoding encoding = null, Newtonsoft.Json.JsonSerializerSettings settings = null)
        {
            return ExecuteWithWrapper(() =>
            {
                var result = new HttpJsonResult<T>();
                if (encoding != null) result.Encoding = encoding;
                // Settings passed to this call take precedence over
                // Options.JsonSerializerSettings, and either may be null.
                result.Settings = settings ?? Options.JsonSerializerSettings;
                ExecuteRequestWithRetry(Options, result);
                return result;
            });
        }

        /// <summary>
        /// 下载接口，返回文件结果
        /// </summary>
        public HttpFileResult GetHttpFileResult(string filePath, int bufferSize = 81920, Action<long, long> progress = null)
        {
            return ExecuteWithWrapper(() =>
            {
                // The path constructor throws for a blank path before any request is sent.
                var result = new HttpFileResult(filePath)
                {
                    BufferSize = bufferSize,
                    Progress = progress
                };
                ExecuteRequestWithRetry(Options, result);
                return result;
            });
        }

        /// <summary>
        /// 下载接口，写入指定输出流
        /// </summary>
        public HttpFileResult GetHttpFileResult(Stream output, bool leaveOpen = true, int bufferSize = 81920, Action<long, long> progress = null)
        {
            return ExecuteWithWrapper(() =>
            {
                // The caller keeps ownership of the output stream unless leaveOpen is false, in
                // which case the result closes it after copying.
                var result = new HttpFileResult(output, leaveOpen)
                {
                    BufferSize = bufferSize,
                    Progress = progress
                };
                ExecuteRequestWithRetry(Options, result);
                return result;
            });
        }

        /// <summary>
        /// 执行请求，并对部分结果进行自动重试处理
        /// </summary>
        private void ExecuteRequestWithRetry(HttpRequestOptions options, IHttpResult result)
        {
            if (options == null) throw new ArgumentNullException("options");
            int retries = 0;
            // The cast requires every result to derive from HttpResult, which holds for the
            // results the public methods create.
            HttpResult httpResult = (HttpResult)result;
            while (!isUserCancelRequest)
            {
                // The stopwatch times a single attempt: it is restarted here and stopped in
                // finally, so the log shows that attempt's duration.
                stopwatch.Restart();
                try
                {
                    // The attempt number starts at 0 and does not grow on server-wait retries,
                    // because those skip the increment below.
                    httpResult.SetAttempt(retries); // 设置请求次数（从0开始）
                    //每次重试都要重新初始化，这样可以将URL再次交给路由，获取新的可用的URL来重试
                    Initialize();
                    // InitResult catches request errors and records them on the result, so the
                    // checks below decide whether to try again.
                    InitResult(options, result);

                    // A canceled result also ends the loop immediately.
                    if (result.IsSuccess || result.IsCanceled)
                        return;

                    //请求已经执行成功，但是结果无法使用，需要进一步检查原因，针对部分情况进行处理，需要依据服务器返回结果来具体确定

                    if (result.IsServerRequestWait)
                    {
                        //根据服务器忙的处理策略进行处理
                        if (options.ServerWaitMode == HttpServerWaitMode.NoWait)
                        {
                            return;//不等待，直接返回
                        }
                        if (options.ServerWaitMode == HttpServerWaitMode.WaitUntilServerResponse)
                        {
                            // WaitUntilServerResponse retries without counting toward
                            // MaxRetryCount, so it continues until the server stops asking to wait
                            // or the request is canceled. Any other wait mode falls through to the
                            // counted retry.
                            if (options.RetryInterval > TimeSpan.Zero) Thread.Sleep(options.RetryInterval);//重试间隔
                            continue;
                        }
                    }

                    // With the default MaxRetryCount of 3, failures raise retries to 1, 2, 3 and
                    // then 4, so four attempts run before the last result is returned.
                    retries++;
                    if (retries > options.MaxRetryCount)
                    {
                        return;//返回最后一个结果
                    }
                }
                finally
                {
                    stopwatch.Stop();
                    // Logs each attempt whose result holds an exception, with the WebException
                    // status or UnknownError for other exception types.
                    if (httpResult.LastException != null)
                    {
                        var logMessage = $"访问API时出错：{Uri}\r\n请求响应状态：{ToWebException(httpResult.LastException)?.Status ?? WebExceptionStatus.UnknownError}" +
                                         $"请求耗时：(ms){stopwatch.ElapsedMilliseconds}";
                        LoggerFactory.GetLogger().ErrorAsync(logMessage);
                    }
                }
            }

            // 用户主动取消
            if (isUserCancelRequest)
            {
                // Reached only when the loop ends because of cancellation. The result is marked
                // canceled and logged at most once per client.
                httpResult.SetCanceled();
                if (!isCancelLogged)
                {
                    try
                    {
                        PeltaLin.Infrastructure.Net.Http.Logging.HttpLogHelper.LogCanceled(options, result);
                        isCancelLogged = true;
                    }
                    catch { }
                }
            }
        }

        private void InitResult(HttpRequestOptions options, IHttpResult result)
        {
            HttpResult r = (HttpResult)result;
            try
            {
                // A cancellation before the attempt starts marks the result without any network
                // activity.
                if (isUserCancelRequest)
                {
                    r.SetCanceled();
                    if (!isCancelLogged)
                    {
                        try
                        {
                            PeltaLin.Infrastructure.Net.Http.Logging.HttpLogHelper.LogCanceled(options, result);
                            isCancelLogged = true;
                        }
                        catch { }
                    }
                    return;
                }

                var response = GetResponse();
                // Header information is set before the body is read, so HttpFileResult takes
                // TotalBytes from Content-Length before it copies.
                r.SetHttpInfo(response);

                // Disposing the stream after reading closes the underlying response stream, so the
                // result must consume everything inside ReadFromStream.
                using (var ioStream = GetResponeStream())
                {
                    result.ReadFromStream(ioStream);
                }

                // 读取成功
                r.SetSuccess();

                // HTTP请求响应日志记录（成功时）
                try
                {
                    // Logging failures are swallowed, so they cannot turn a successful read into a
                    // failed result.
                    PeltaLin.Infrastructure.Net.Http.Logging.HttpLogHelper.LogResponse(result, options);
                }
                catch { }

                // The result handler runs only after a successful read. An exception it throws is
                // caught below and recorded like a request failure.
                if (options.ResultHandler != null)
                    options.ResultHandler.HandleResult(result, options);
            }
            catch (Exception ex)
            {
                // The exception is recorded first and then classified. A WebException with
                // RequestCanceled status, such as the one CancelRequest's Abort produces, marks
                // the result canceled and skips the exception handler.
                r.SetException(ex);
                if (IsUserCanceledException(ex))
                {
                    r.SetCanceled();
                    if (!isCancelLogged)
                    {
                        try
                        {
                            PeltaLin.Infrastructure.Net.Http.Logging.HttpLogHelper.LogCanceled(options, result);
                            isCancelLogged = true;
                        }
                        catch { }
                    }
                    return;
                }
                else
                {
                    // HTTP请求异常日志记录
                    try
                    {
                        PeltaLin.Infrastructure.Net.Http.Logging.HttpLogHelper.LogException(options, result);
                    }
                    catch { }
                }

                // Other failures go to the optional ExceptionHandler after logging. Nothing is
                // rethrown, so ExecuteRequestWithRetry decides whether to retry.
                var handler = options.ExceptionHandler;
                handler?.OnException(options, result);
            }
        }

        // 将异常转换为 WebException
        private WebException ToWebException(Exception ex)
        {
            // Returns null for anything that is not a WebException, including null itself.
            WebException wex = ex as WebException;
            return wex;
        }

        // 判断是否为用户取消导致的异常
        private bool IsUserCanceledException(Exception ex)
        {
            var wex = ToWebException(ex);
            if (wex != null)
            {
                if (wex.Status == WebExceptionStatus.RequestCanceled)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 取消请求
        /// </summary>
        public void CancelRequest()
        {
            // The flag stops further attempts. Abort makes a pending GetRequestStream or
            // GetResponse on another thread fail with a RequestCanceled WebException.
            isUserCancelRequest = true;
            if (request != null)
            {
                request.Abort();
            }
        }

        /// <summary>
        /// 释放
        /// </summary>
        public void Dispose()
        {
            // Resources are released from the streams to the response to the request, and each
            // field is cleared once released so that a repeated Dispose skips it.
            if (requestStream != null)
            {
                requestStream.Close();
                requestStream.Dispose();
                requestStream = null;
            }
            if (responseStream != null)
            {
                // A reader, when present, owns the response stream, so closing the reader also
                // closes that stream.
                if (responseReader != null)
                {
                    responseReader.Close();
                    responseReader.Dispose();
                    responseReader = null;
                }
                else
                {
                    responseStream.Close();
                    responseStream.Dispose();
                    responseStream = null;
                }
            }
            if (compressStream != null)
            {
                compressStream.Close();
                compressStream.Dispose();
                compressStream = null;
            }
            if (response != null)
            {
                response.Close();
                response = null;
            }
            if (request != null)
            {
                // Abort also cancels a request that is still running on another thread.
                request.Abort();
                request = null;
            }
        }
    }
}
