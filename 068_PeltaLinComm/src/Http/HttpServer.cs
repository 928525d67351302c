using PeltaLin.Comm.Serialize;
using PeltaLin.Comm.Threading;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
namespace PeltaLin.Comm.Http
{
    public class HttpServer
    {
        #region 状态定义
        private const int STS_None = 0;//停止
        private const int STS_Starting = 1;//正在启动
        private const int STS_Started = 2;//已启动
        private const int STS_Stopping = 3;//正在停止
        private int status;
        #endregion

        public HttpServer()
        {
           
        }

        private HttpListener listener;
        private AsyncCallback callback;

        public int Port
        {
            get;
            private set;
        }

        public bool IsStarted
        {
            get { return this.status == STS_Started; }
        }

        #region Http业务类定义，实现注册业务的功能，若无业务关联，http连接也无效了
        private List<HttpProviderAttribute> providers;

        /// <summary>
        /// Compares provider instances by reference. It is also called while the writer lock is
        /// held, which ReaderWriterLock allows for the thread that owns the writer lock.
        /// </summary>
        private bool ExistProvider(object provider)
        {
            bool ret = false;
            providerLock.AcquireReaderLock(-1);
            try
            {
                if (this.providers != null)
                {
                    foreach (HttpProviderAttribute attr in this.providers)
                    {
                        if (attr.Instance == provider)
                        {
                            ret = true;
                            break;
                        }
                    }
                }
            }
            finally
            {
                providerLock.ReleaseReaderLock();
            }
            return ret;
        }

        /// <summary>
        /// Only the first HttpProviderAttribute on the class is used, and a class without one is
        /// ignored. The check is repeated under the writer lock so two threads registering the same
        /// object cannot add it twice.
        /// </summary>
        public void RegisterProvider(object provider)
        {
            if (!this.ExistProvider(provider))
            {
                object[] arrs = provider.GetType().GetCustomAttributes(typeof(HttpProviderAttribute), true);
                HttpProviderAttribute attr = (arrs == null || arrs.Length == 0) ? null : (HttpProviderAttribute)arrs[0];
                if (attr != null)
                {
                    attr.Init(provider);
                    providerLock.AcquireWriterLock(-1);
                    try
                    {
                        if (!this.ExistProvider(provider))
                        {
                            if (providers == null)
                            {
                                providers = new List<HttpProviderAttribute>();
                            }
                            providers.Add(attr);
                        }
                    }
                    finally
                    {
                        providerLock.ReleaseWriterLock();
                    }
                }
            }
        }

        /// <summary>
        /// Removes one matching entry, searching from the end. Register keeps at most one entry per
        /// instance.
        /// </summary>
        public void UnregisterProvider(object provider)
        {
            providerLock.AcquireWriterLock(-1);
            try
            {
                if (this.ExistProvider(provider) && this.providers != null)
                {
                    for (int i = this.providers.Count - 1; i >= 0; i--)
                    {
                        if (this.providers[i].Instance == provider)
                        {
                            this.providers.RemoveAt(i);
                            break;
                        }
                    }
                }
            }
            finally
            {
                providerLock.ReleaseWriterLock();
            }
        }
        #endregion

        /// <summary>
        /// All acquisitions pass -1, which waits without a timeout.
        /// </summary>
        private ReaderWriterLock providerLock = new ReaderWriterLock();
        #region 外部控制一个------- http服务启动和停止，质量保证
        //启动端口
        public void Start(int port)
        {
            // Only a stopped server starts. A call in any other state returns without doing
            // anything.
            if (Interlocked.CompareExchange(ref this.status, STS_Starting, STS_None) == STS_None)
            {
                try
                {
                    this.Port = port;

                    this.callback = new AsyncCallback(this.AsyncGetContext);//当有新的控制连接时通知回调方法
                    this.listener = new HttpListener();

                    //保证能同时收到localhost或者127.0.0.1的所有请求
                    this.listener.Prefixes.Add(string.Format("http://localhost:{0}/", this.Port));
                    this.listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", this.Port));

                    this.listener.Start();
                    this.listener.BeginGetContext(this.callback, null);
                    Interlocked.CompareExchange(ref this.status, STS_Started, STS_Starting);//走到这里status一定保持STS_Starting专题，为了质量可以加入对这个数的检查，可以早发现问题
                }
                catch (Exception ex)
                {
                    LogUtils.LogError(ex);
                    // On failure the status goes back to None so Start can be retried, and the
                    // exception still reaches the caller.
                    Interlocked.CompareExchange(ref this.status, STS_None, STS_Starting);
                    throw;
                }
            }
        }

        public void Stop()
        {
            // Only a started server stops. The listener is released and the status returns to None
            // even when Stop throws.
            if (Interlocked.CompareExchange(ref this.status, STS_Stopping, STS_Started) == STS_Started)
            {//只有成功启动后才会进入真正的stop操作
                try
                {
                    this.listener.Stop();
                }
                catch (Exception ex)
                {
                    LogUtils.LogError(ex);
                    throw;
                }
                finally
                {
                    //回收监听器
                    SysUtils.Release(this.listener);
                    //重置为停止状态
                    Interlocked.CompareExchange(ref this.status, STS_None, STS_Stopping);
                }
            }
        }
        #endregion


        //每收到一个http请求的异步回调处理函数 
        private void AsyncGetContext(IAsyncResult asyncResult)
        {
            try
            {
                // EndGetContext throws once the listener has stopped. That is logged, and the
                // finally block re-arms only while the status is Started, which ends the accept
                // loop after Stop.
                HttpListenerContext context = this.listener.EndGetContext(asyncResult);//当前回调已经处理完毕，客户端和服务器的连接已经是新建的了。

                //对请求进行处理（如果采用线程池的话，http对带宽的利用率会高很多，只是开销大），与监听http请求是并行执行的
                ThreadWorkPool.QueueThreadWork(new CallbackThreadWork(new WaitCallback(ProcessRequest), context));
            }
            catch (Exception ex)
            {//回调中的异常统一归口在这里，处理完了继续begin开始下一个回调
                LogUtils.LogError(ex);
            }
            finally
            {
                //一定要重新开启一次监听
                if (this.status == STS_Started)
                {
                    this.listener.BeginGetContext(this.callback, null);
                }
            }
        }


        /// <summary>
        /// Html writes a string as UTF-8 without BOM or copies a Stream, and any other object
        /// writes nothing. Json copies a Stream as-is or serialises any other object. Stream writes
        /// only Stream results. None and other types write no body. Result streams are disposed
        /// after copying.
        /// </summary>
        private void SaveResult(HttpListenerResponse response, HttpResultType resultType, object result)
        {
            if (resultType == HttpResultType.Html)
            {
                response.ContentType = "text/html;charset=UTF-8";
                string text = result as string;
                if (text != null)
                {
                    response.ContentEncoding = Encoding.UTF8;
                    using (StreamWriter writer = new StreamWriter(response.OutputStream, SysUtils.UTF8NoBom))
                    {
                        writer.Write(text);
                    }
                }
                else
                {
                    Stream stream = result as Stream;
                    if (stream != null)
                    {
                        using (stream)
                        {
                            SysUtils.CopyStream(stream, response.OutputStream);//将返回结果结果的流拷贝到Http输出流里面，返回给浏览器/客户端
                        }
                    }
                }
            }
            else if (resultType == HttpResultType.Json)
            {
                response.ContentType = "application/json;charset=UTF-8";
                Stream stream = result as Stream;
                if (stream != null)
                {
                    using (stream)
                    {
                        SysUtils.CopyStream(stream, response.OutputStream);
                    }
                }
                else
                {
                    //ContentEncoding属性不能设置为null 
                    response.ContentEncoding = Encoding.UTF8;
                    //序列化结果，最终返回给client
                    JsonSerializer.Serialize(response.OutputStream, result);
                }
            }
            else if (resultType == HttpResultType.Stream)
            {
                Stream stream = result as Stream;
                if (stream != null)
                {
                    using (stream)
                    {
                        SysUtils.CopyStream(stream, response.OutputStream);
                    }
                }
            }
        }

        /// <summary>
        /// Example: "api/user/list?id=1" becomes the parts ["api","user","list"], while "?x"
        /// becomes no parts. When httpMethod is None, args.Method is Unknown and FindMethod ignores
        /// the verb check. Otherwise the verb must match. Returns args.Result, and an unmatched url
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        public object MockRequest(string url, string body, HttpMethodType httpMethod = HttpMethodType.None)
        {
            string path = url;
            int pos = path.IndexOf('?');
            if (pos == 0)
            {
                path = null;
            }
            else if (pos > 0)
            {
                path = path.Substring(0, pos);
            }
            string[] urlParts = string.IsNullOrEmpty(path) ? new string[0] : path.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);


            HttpMethodAttribute attr = null;
            HttpInvokeArgs args = new HttpInvokeArgs(new MockContextWrapper(url, body));
            bool fixedMethod;
            if (httpMethod == HttpMethodType.None)
            {
                args.Method = HttpMethodType.Unknown;
                fixedMethod = true;
            }
            else
            {
                args.Method = httpMethod;
                fixedMethod = false;
            }
            providerLock.AcquireReaderLock(-1);
            try
            {
                if (providers != null)
                {
                    foreach (HttpProviderAttribute provider in providers)
                    {
                        attr = provider.FindMethod(urlParts, args, fixedMethod);
                        if (attr != null)
                        {
                            attr.AssignToInvokeArgs(args);
                            break;
                        }
                    }
                }
            }
            finally
            {
                providerLock.ReleaseReaderLock();
            }


            if (attr != null)
            {//外部访问资源，核心调用服务的代码
                try
                {//资源访问的业务错误可以在这里处理，是JSON的还是Html的
                    IHttpController controller = attr.Provider.Instance as IHttpController;
                    bool processed = false;
                    // processed separates a handler failure from a failure inside
                    // AfterProcessSuccess, and the second kind is always rethrown. A handler
                    // failure is rethrown unless a controller's AfterProcessFail returns true, in
                    // which case args.Result is returned. SetError is recorded before the hook
                    // either way.
                    try
                    {
                        //这里是关键的执行过程，可以跟反射一样理解，通过拼装、搜索进行精确参数的调用是一个很不错的原创技术，跟ws的webapi是一样的
                        object objResult = attr.Invoke(args);
                        args.SetSuccss(HttpResultType.Default, objResult);
                        processed = true;
                        if (controller != null)
                        {
                            controller.AfterProcessSuccess(args);
                        }
                    }
                    catch (Exception ex)
                    {
                        args.SetError(HttpResultType.Json, ex);
                        if (processed || controller == null || !controller.AfterProcessFail(args))
                        {
                            throw;
                        }
                    }

                    return args.Result;
                }
                catch (Exception e)
                {
                    LogUtils.LogError(e);
                    throw;
                }
            }
            else
            {
                throw new ArgumentOutOfRangeException("url", "请求的地址不存在！");
            }
        }

        //Http 请求的响应函数
        private void ProcessRequest(object state)
        {
            HttpListenerContext context = state as HttpListenerContext;
            HttpListenerRequest request = context.Request;

            // Disposing the response sends and closes it once the body is written.
            using (HttpListenerResponse response = context.Response)
            {

                //声明跨域请求
                response.AppendHeader("Access-Control-Allow-Origin","*");
                response.AppendHeader("Access-Control-Allow-Credentials", "true");
                // Preflight requests get the CORS headers and "OK" without any routing.
                if (request.HttpMethod == "OPTIONS")
                {//跨域时预请求，這種請求的方法通常是OPTIONS，相當于预访问，仅用于告知服务器随后的请求是否是被允许的，由服务器来判断。
                    response.AppendHeader("Access-Control-Allow-Headers", "Authorization,Content-Type,Accept,Origin,User-Agent,DNT,Cache-Control,X-Mx-ReqToken,X-Requested-With");
                    response.AppendHeader("Access-Control-Max-Age", "86400");
                    SaveResult(response, HttpResultType.Html, "OK");
                    return;
                }
                //由于路由条件是不含参数的，这里要过滤成路由能匹配的url部分
                string path = request.RawUrl;
                int pos = path.IndexOf('?');
                if (pos == 0)
                {
                    path = null;
                }
                else if (pos > 0)
                {
                    path = path.Substring(0, pos);
                }
                string[] urlParts = string.IsNullOrEmpty(path) ? new string[0] : path.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);


                HttpMethodAttribute attr = null;
                HttpInvokeArgs args = new HttpInvokeArgs(new HttpContextWrapper(context));//HTTP上下文包括Request和Response

                //根据路径进行路由，确定是那个类型、哪个具体的函数来提供服务，那么path一定可以唯一确定一个endpoint
                providerLock.AcquireReaderLock(-1);
                try
                {
                    if (providers != null)
                    {
                        foreach (HttpProviderAttribute provider in providers)
                        {
                            // Real requests always apply the verb check.
                            attr = provider.FindMethod(urlParts, args, false);
                            if (attr != null)
                            {
                                attr.AssignToInvokeArgs(args);
                                break;
                            }
                        }
                    }
                }
                finally
                {
                    providerLock.ReleaseReaderLock();
                }

                if (attr != null)
                {//确定服务点并调用
                    try
                    {//资源访问的业务错误可以在这里处理，是JSON的还是Html的
                        IHttpController controller = attr.Provider.Instance as IHttpController;//这里是关键的执行过程，可以跟反射一样理解，通过拼装、搜索进行精确参数的调用是一个很不错的原创技术，跟ws的webapi是一样的
                        bool processed = false;
                        try
                        {
                            object objResult = attr.Invoke(args);
                            args.SetSuccss(HttpResultType.Default, objResult);
                            processed = true;
                            if (controller != null)
                            {
                                controller.AfterProcessSuccess(args);
                            }
                        }
                        catch (Exception ex)
                        {
                            args.SetError(HttpResultType.Json, ex);
                            if (processed || controller == null || !controller.AfterProcessFail(args))
                            {
                                throw;
                            }
                        }

                        //根据请求的结果类型保存处理结果（结果类型会在调用Invoke时被重置，所以必须放在Invoke之后）
                        response.StatusCode = 200;
                        SaveResult(response, args.GetResultType(attr.ResultType), args.Result);
                    }
                    catch (Exception e)
                    {
                        LogUtils.LogError(e);
                        // Rethrown handler errors and errors from SaveResult both end here with a
                        // 500 page.
                        response.StatusCode = 500;
                        SaveResult(response, HttpResultType.Html, "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html;charset=utf-8\"/></head><body>服务器出现异常。</body></html>");
                    }
                }
                else
                {
                    // No provider matched the path and verb.
                    response.StatusCode = 404;
                    SaveResult(response, HttpResultType.Html, "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html;charset=utf-8\"/></head><body>请求的页面不存在。</body></html>");
                }
            }
        }
    }
}
