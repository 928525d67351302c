/*
 * Client side of the remote call protocol. RemoteClient wraps an SmClient, encodes service, method
 * and arguments into one request stream, and sends it under command code 10000, which matches
 * RemoteServer's default. Invoke waits for the reply and deserializes it as JSON. AsyncInvoke
 * hands the request to BeginRequest and completes a RemoteInvokeResult from EndInvoke, where the
 * first outcome wins and triggers the caller's callback once. Closed events from the SmClient are
 * re-raised with the RemoteClient attached.
 */
using System;
using System.IO;
using System.Threading;
using PeltaLin.Core.SmHelpers;

namespace PeltaLin.Comm.Remote {
    /// <summary>
    /// 远程客户端关闭事件参数
    /// </summary>
    public class RemoteClientClosedArgs : SmChannelClosedArgs {
        private RemoteClient client;

        public RemoteClientClosedArgs(RemoteClient client, SmChannel channel, bool isManual)
            : base(channel, isManual) {
            this.client = client;
        }

        /// <summary>
        /// 引起事件的客户端
        /// </summary>
        public RemoteClient Client {
            get {
                return this.client;
            }
        }
    }

    /// <summary>
    /// 远程客户端
    /// </summary>
    public class RemoteClient : IDisposable {
        private SmClient client;
        private RemoteClientClosedHandler closedHandler;

        public RemoteClient() {
            this.client = new SmClient();
            // Subscribed once in the constructor; events are forwarded only while some handler is
            // attached to Closed.
            this.client.Closed += Client_Closed;
        }

        private void Client_Closed(object sender, SmChannelClosedArgs args) {
            if (this.closedHandler != null) {
                this.closedHandler(this, new RemoteClientClosedArgs(this, args.Channel, args.IsManual));
            }
        }

        /// <summary>
        /// 获取远程调用码
        /// </summary>
        protected virtual int RemoteCommand {
            // Command code for every request; it has to equal the server's RemoteCommand for
            // ProcessRemoteCommand to receive the call.
            get {
                return 10000;
            }
        }

        /// <summary>
        /// 连接服务器
        /// </summary>
        /// <param name="address">服务器地址</param>
        public void Connect(string address) {
            this.client.Connect(address);
        }

        /// <summary>
        /// 客户端关闭事件
        /// </summary>
        public event RemoteClientClosedHandler Closed {
            add {
                this.closedHandler += value;
            }
            remove {
                this.closedHandler -= value;
            }
        }

        /// <summary>
        /// 是否已经连接服务端
        /// </summary>
        public bool IsConnected {
            get {
                return this.client.IsConnected;
            }
        }

        /// <summary>
        /// Request layout, read back by RemoteServer.ProcessRemoteCommand: VERSION (short), header
        /// size 12 (short), a 12-byte header, the service and method strings, then the JSON array
        /// of args. The header is filled in last because the two section lengths are known only
        /// after writing.
        /// </summary>
        private Stream CreateInvokeRequest(string service, string method, object[] args) {
            CacheStream stream = new CacheStream(SmChannel.Buffers, 4);
            SmUtils.WriteShort(stream, RemoteServer.VERSION);
            SmUtils.WriteShort(stream, 12);
            stream.Skip(12);
            long lastPostion = stream.Length;

            SmUtils.WriteString(stream, service);
            SmUtils.WriteString(stream, method);

            // Bytes taken by the two strings; the server reads service and method from a window of
            // exactly this length.
            int serviceSize = (int)(stream.Length - lastPostion);

            lastPostion = stream.Length;
            PeltaLin.Comm.Serialize.JsonSerializer.Serialize(stream, args);
            int argsSize = (int)(stream.Length - lastPostion);

            // Writes serviceSize, then argsSize, into the header area reserved after the two
            // shorts. The server reads them in this order and needs only 8 of the 12 bytes.
            int preInfoPos = stream.SuspendWrite(4);
            SmUtils.WriteInteger(stream, serviceSize);
            SmUtils.WriteInteger(stream, argsSize);
            stream.ResumeWrite(preInfoPos);

            // Rewound so the request is sent from its first byte.
            stream.Position = 0;
            return stream;
        }

        /// <summary>
        /// 调用由远程服务器提供的方法，并等待返回结果
        /// </summary>
        /// <param name="service">服务名</param>
        /// <param name="method">方法名</param>
        /// <param name="args">参数列表</param>
        public void Invoke(string service, string method, params object[] args) {
            Stream stream = CreateInvokeRequest(service, method, args);

            // The reply stream is discarded; only completion of the call matters here.
            this.client.Request(RemoteCommand, stream);
        }


        /// <summary>
        /// 调用由远程服务器提供的方法，并等待返回结果
        /// </summary>
        /// <typeparam name="T">方法返回值的类型</typeparam>
        /// <param name="service">服务名</param>
        /// <param name="method">方法名</param>
        /// <param name="args">参数列表</param>
        /// <returns>调用结果</returns>
        public T Invoke<T>(string service, string method, params object[] args) {
            Stream stream = CreateInvokeRequest(service, method, args);

            Stream responseStream = this.client.Request(RemoteCommand, stream);

            // The server writes the service method's return value as JSON, which is read back here
            // as T.
            return PeltaLin.Comm.Serialize.JsonSerializer.Deserialize<T>(responseStream);
        }

        /// <summary>
        /// 异步调用由远程服务器提供的方法
        /// </summary>
        /// <typeparam name="T">方法返回值的类型</typeparam>
        /// <param name="service">服务名</param>
        /// <param name="method">方法名</param>
        /// <param name="args">参数列表</param>
        /// <param name="callback">回调函数</param>
        public void AsyncInvoke<T>(string service, string method, object[] args, Action<RemoteInvokeResult<T>> callback) {
            Stream stream = CreateInvokeRequest(service, method, args);

            RemoteInvokeResult<T> result = new RemoteInvokeResult<T>(service, method, args, callback);

            // The result object travels as the async state and is recovered in EndInvoke.
            this.client.BeginRequest(RemoteCommand, stream, EndInvoke<T>, result);
        }

        private void EndInvoke<T>(IAsyncResult asyncResult) {
            RemoteInvokeResult<T> result = (RemoteInvokeResult<T>)asyncResult.AsyncState;

            try {
                Stream responseStream = this.client.EndRequest(asyncResult);

                T value;
                // An empty reply yields default(T) without deserializing, e.g. 0 for int or null
                // for a class.
                if (responseStream.Length == 0) {
                    value = default(T);
                }
                else {
                    value = PeltaLin.Comm.Serialize.JsonSerializer.Deserialize<T>(responseStream);
                }

                result.SaveSuccess(value);
            }
            catch (Exception ex) {
                // Errors from EndRequest and from deserialization both go to SaveFail, so the
                // callback sees them rather than having them propagate from the completion
                // callback.
                result.SaveFail(ex);
            }
        }

        /// <summary>
        /// 关闭客户端
        /// </summary>
        public void Close() {
            this.client.Close();
        }

        /// <summary>
        /// Dispose only closes the SmClient.
        /// </summary>
        public void Dispose() {
            Close();
        }
    }

    /// <summary>
    /// 远程调用结果
    /// </summary>
    /// <typeparam name="T">结果类型</typeparam>
    public class RemoteInvokeResult<T> {
        private string service;
        private string method;
        private object[] args;
        private Action<RemoteInvokeResult<T>> callback;

        private Exception error;
        private T result;
        /// <summary>
        /// 0 while pending, 1 after SaveSuccess, 2 after SaveFail; it changes only through
        /// CompareExchange from 0.
        /// </summary>
        private int status;

        internal RemoteInvokeResult(string service, string method, object[] args, Action<RemoteInvokeResult<T>> callback) {
            this.service = service;
            this.method = method;
            this.args = args;
            this.callback = callback;
        }

        /// <summary>
        /// 服务名
        /// </summary>
        public string Service {
            get {
                return this.service;
            }
        }

        /// <summary>
        /// 方法名
        /// </summary>
        public string Method {
            get {
                return this.method;
            }
        }

        /// <summary>
        /// 调用参数
        /// </summary>
        public object[] Arguments {
            get {
                return this.args;
            }
        }

        /// <summary>
        /// 是否已经调用完成
        /// </summary>
        public bool IsFinished {
            get {
                return this.status > 0;
            }
        }

        /// <summary>
        /// 是否调用成功
        /// </summary>
        public bool IsSuccess {
            get {
                // Reads true for status 0 and 1, so a still-pending result also reports success;
                // only SaveFail makes it false.
                return this.status != 2;
            }
        }

        /// <summary>
        /// 异常
        /// </summary>
        public Exception Error {
            get {
                return this.error;
            }
        }

        /// <summary>
        /// 调用结果
        /// </summary>
        public T Result {
            get {
                return this.result;
            }
        }

        /// <summary>
        /// Runs the callback on the thread that completed the call; its exceptions are logged and
        /// not propagated.
        /// </summary>
        private void Finish() {
            if (callback != null) {
                try {
                    this.callback(this);
                }
                catch(Exception ex) {
                    LogUtils.LogError(ex);
                }
            }
        }

        internal void SaveSuccess(T result) {
            // Only the first of SaveSuccess or SaveFail moves status off 0, so the value is stored
            // and the callback runs at most once.
            if (Interlocked.CompareExchange(ref status, 1, 0) == 0) {
                this.result = result;
                Finish();
            }
        }

        internal void SaveFail(Exception error) {
            if (Interlocked.CompareExchange(ref status, 2, 0) == 0) {
                this.error = error;
                Finish();
            }
        }
    }
}
