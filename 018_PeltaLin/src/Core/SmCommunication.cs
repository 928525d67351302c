/*
 * Implements a duplex request/response and one-way message channel over a shared-memory handler.
 * Every transfer is framed by a 16-byte header holding the request id, response id, command or
 * tag, and payload length. Request and BeginRequest register a WaitResult under a fresh id and
 * send the frame through InternalSend; AsyncRead completes that entry when a frame arrives whose
 * response id matches. Incoming requests go to callbacks registered per command, and their
 * ProcessCommandArgsEx sends the reply back through the same send path, or sends a serialized
 * exception under command -1. Incoming messages go to callbacks registered per tag and get no
 * reply, while closing sends a -2 request to the peer, releases the handler, fails pending waits
 * and raises Closed.
 */
using System;
using System.IO;
using System.Threading;
using System.Collections.Generic;
using PeltaLin.Core.SmHelpers;
namespace PeltaLin.Core
{
    public delegate void SmChannelClosedHandler(object sender, SmChannelClosedArgs e);
    /// <summary>
    /// 命令处理过程
    /// </summary>
    /// <param name="args">可用于获取命令处理的相关信息</param>
    public delegate void ProcessCommandCallback(ProcessCommandArgs args);
    /// <summary>
    /// 消息处理过程
    /// </summary>
    /// <param name="args">可用于获取消息的相关信息</param>
    public delegate void ProcessMessageCallback(ProcessMessageArgs args);
    /// <summary>
    /// 共享内存管道已关闭
    /// </summary>
    public class SmChannelClosedArgs : EventArgs
    {
        private SmChannel channel;
        private bool isManual;
        /// <summary>
        /// IsManual is true when the local side called Close, and false when a close request from
        /// the peer triggered InternalClose.
        /// </summary>
        internal SmChannelClosedArgs(SmChannel channel, bool isManual)
        {
            this.channel = channel;
            this.isManual = isManual;
        }
        public SmChannel Channel
        {
            get { return channel; }
        }
        public bool IsManual
        {
            get { return isManual; }
        }
    }
    /// <summary>
    /// 消息处理参数
    /// </summary>
    public class ProcessMessageArgs
    {
        // 通道对象
        private SmChannel channel;
        // 消息标识
        private int command;
        // 参数
        private Stream requestStream;
        /// <summary>
        /// The reader disposes the request stream as soon as the callback returns, so a handler
        /// must read it before returning.
        /// </summary>
        internal ProcessMessageArgs(SmChannel channel, int command, Stream requestStream)
        {
            this.channel = channel;
            this.command = command;
            this.requestStream = requestStream;
        }
        public SmChannel Channel
        {
            get { return channel; }
        }
        /// <summary>
        /// Returns null when the channel is not an SmClient, so handlers registered on plain
        /// channels must check for null.
        /// </summary>
        public SmClient Client
        {
            get { return channel as SmClient; }
        }
        public int Command
        {
            get { return this.command; }
        }
        public Stream RequestStream
        {
            get { return this.requestStream; }
        }
    }
    /// <summary>
    /// 命令处理参数
    /// </summary>
    public abstract class ProcessCommandArgs : ProcessMessageArgs
    {
        /// <summary>
        /// Set only through SetAsyncReturn. When it is true and the callback returns without
        /// throwing, the reader sends no response, and DoAsyncFinish must be called later to send
        /// it.
        /// </summary>
        private bool isAsync;
        internal ProcessCommandArgs(SmChannel channel, int command, Stream requestStream)
            : base(channel, command, requestStream)
        { }
        /// <summary>
        /// 获取响应流
        /// </summary>
        public abstract Stream ResponseStream { get; }
        /// <summary>
        /// 指示当前命令是否为异步返回
        /// </summary>
        public bool IsAsync
        {
            get { return this.isAsync; }
        }
        /// <summary>
        /// 由命令处理函数调用，表明当前命令处理调用需要异步返回结果。例如，命令处理函数调用了异步IO的读或写，将命令处理函数返回之前，调用此方法，则在异步IO完成后，需要异步调用DoAsyncFinish来结束本次调用。
        /// </summary>
        public void SetAsyncReturn()
        {
            this.isAsync = true;
        }
        /// <summary>
        /// 异步结束响应
        /// </summary>
        public void DoAsyncFinish(Exception error)
        {
            // Delegates to the subclass's DoFinish. In this file's implementation, any call after
            // a successful send does nothing.
            DoFinish(error);
        }
        // 完成响应过程
        protected abstract void DoFinish(Exception error);
    }
    /// <summary>
    /// 当共享内存发生错误时出现此异常。
    /// </summary>
    public class PeerNotExistException : Exception
    {
        /// <summary>
        /// The message is fixed text, and the exception carries no other data.
        /// </summary>
        public override string Message
        {
            get { return "对方连线已关闭。"; }
        }
    }
    /// <summary>
    /// 当共享内存对方执行出错时出现此异常。
    /// </summary>
    public class PeerErrorException : Exception
    {
        private string errorClass;
        private string errorMessage;
        private string errorStackTrace;
        /// <summary>
        /// Built by ReadErrorInfo from the ClassName, Message and StackTrace values that the peer
        /// serialized with WriteErrorInfo, so the peer's exception object itself never crosses the
        /// channel.
        /// </summary>
        internal PeerErrorException(string errorClass, string errorMessage, string errorStackTrace)
        {
            this.errorClass = errorClass;
            this.errorMessage = errorMessage;
            this.errorStackTrace = errorStackTrace;
        }
        /// <summary>
        /// Message属性返回固定字符串。此异常记录了对方的异常相关信息
        /// </summary>
        public override string Message
        {
            get { return "对方执行异常。"; }
        }
        public string ErrorClass
        {
            get { return errorClass; }
        }
        public string ErrorMessage
        {
            get { return errorMessage; }
        }
        public string ErrorStacktrace
        {
            get { return errorStackTrace; }
        }
    }
    /// <summary>
    /// 当共享内存做异步回调时，回调函数执行过程中抛出异常，可能是因为用户的代码出错，也可能是因为系统故障。例如线程错误、连接断开等等。
    /// </summary>
    public class AsyncCallbackException : Exception
    {
        /// <summary>
        /// EndRequest throws this, with no inner exception, when it is called before the request
        /// has completed.
        /// </summary>
        public AsyncCallbackException(string message, Exception innerException)
            : base(message, innerException)
        { }
    }
    /// <summary>
    /// 共享内存通信双工通道
    /// </summary>
    public class SmChannel : IDisposable
    {
        /// <summary>
        /// 通道数据单次传输量
        /// </summary>
        private const int DataBufferSize = 1024;
        // 内存分配（读、写）
        internal static readonly BufferPool Buffers = new BufferPool(DataBufferSize);
        // 通道句柄
        private SmHander handler;
        // 指令请求编号分配
        private int idInc = 1;
        // 写入同步
        private Object writeLock = new Object();
        // 读缓冲
        private byte[] readBuffer;
        // 写缓冲
        private byte[] writeBuffer;
        // 响应等待
        private Dictionary<int, WaitResult> dicResposeWaitings = new Dictionary<int, WaitResult>();
        // 指令处理过程
        private Dictionary<int, ProcessCommandCallback> dicCommandProcedures = new Dictionary<int, ProcessCommandCallback>();
        // 消息处理过程
        private Dictionary<int, ProcessMessageCallback> dicMessageProcedures = new Dictionary<int, ProcessMessageCallback>();
        // 异步读回调
        private AsyncSmReadCallback asyncReadCallback;
        // 关闭消息
        private SmChannelClosedHandler closedHandler;
        /// <summary>
        /// 响应等待类
        /// </summary>
        private class WaitResult : IAsyncResult
        {
            /// <summary>
            /// Non-null only for synchronous waits. Finish checks for it to choose between pulsing
            /// a blocked thread and invoking the async callback.
            /// </summary>
            private Object syncObject; // 同步对象，使用此进行通知
            private SmChannel channel; // 关联的channel
            private int id; // 请求指令ID
            private AsyncCallback callback;
            private Object state;
            /// <summary>
            /// Finish assigns stream or error before setting this. IsCompleted, IsSuccess and Wait
            /// all decide from it.
            /// </summary>
            private int status; // 0=等待中，1=成功，2=异常
            private CacheStream stream;
            private Exception error;
            /// <summary>
            /// For isAsync the callback and state are kept and no sync object is created. Otherwise
            /// callback and state are ignored and only the sync object is made.
            /// </summary>
            public WaitResult(SmChannel channel, int id, bool isAsync, AsyncCallback callback, Object state)
            {
                this.channel = channel;
                this.id = id;
                if (isAsync)
                {
                    this.callback = callback;
                    this.state = state;
                }
                else
                    this.syncObject = new Object();
            }
            /// <summary>
            /// 获取指令请求ID
            /// </summary>
            public int Id
            {
                get { return id; }
            }
            public bool IsSuccess
            {
                get { return status == 1; }
            }
            public CacheStream Stream
            {
                get { return stream; }
            }
            public Exception Error
            {
                get { return error; }
            }
            public AsyncCallback Callback
            {
                get { return callback; }
            }
            public object State
            {
                get { return state; }
            }
            bool IAsyncResult.IsCompleted
            {
                get { return status > 0; }
            }
            /// <summary>
            /// Returns null, so users of this IAsyncResult cannot block on a handle. They must rely
            /// on the callback or on EndRequest.
            /// </summary>
            WaitHandle IAsyncResult.AsyncWaitHandle
            {
                get { return null; }
            }
            object IAsyncResult.AsyncState
            {
                get { return state; }
            }
            bool IAsyncResult.CompletedSynchronously
            {
                get { return false; }
            }
            /// <summary>
            /// 完成
            /// </summary>
            /// <param name="success">指示是否成功返回，false表示有异常</param>
            /// <param name="result">成功时为返回结果的流对象，否则为出现的异常。</param>
            /// <returns>是否已异步回调函数，仅当以异步方式调用(BeginRequest)时返回true，否则返回false。</returns>
            public bool Finish(bool success, Object result)
            {
                if (success)
                {
                    this.stream = (CacheStream)result;
                    status = 1;
                }
                else
                {
                    this.error = (Exception)result;
                    status = 2;
                }
                // The return value tells AsyncRead who owns a success stream. False means a
                // synchronous waiter will take it, so the reader must not dispose it. True means
                // the callback has already run and the reader disposes the stream afterwards, so
                // an async callback must consume the result inside the callback.
                if (syncObject != null)
                {
                    lock (syncObject)
                    {
                        Monitor.PulseAll(syncObject);
                    }
                    return false;
                }
                else
                {
                    callback(this);
                    return true;
                }
            }
            public CacheStream Wait()
            {
                // Wakes at least every 3 seconds even without a pulse. After each timeout it
                // throws ObjectDisposedException if the channel has released its handler, and
                // otherwise runs the handler's peer check before waiting again.
                while (true)
                {
                    lock (syncObject)
                    {
                        // Checking status inside the lock before waiting ensures a pulse that
                        // happened before this thread took the lock is not missed, because Finish
                        // sets status before it locks to pulse.
                        if (status == 0)
                            Monitor.Wait(syncObject, 3000);
                    }
                    if (status > 0)
                        break;
                    SmHander h = channel.handler;
                    if (h == null)
                        throw new ObjectDisposedException("handler", "共享内存管道已释放");
                    h.CheckPeerExist();
                }
                // Status 2 rethrows the stored exception. For example, that is a
                // PeerErrorException for a peer-side failure, or an ObjectDisposedException when
                // the channel closed.
                if (status == 2)
                    throw error;
                return stream;
            }
        }
        /// <summary>
        /// 指令头
        /// </summary>
        private class CommandHeader
        {
            /// <summary>
            /// Four 32-bit fields written with BitConverter, so both sides use the machine's native
            /// byte order. Request id is at offset 0, response id at 4, command or tag at 8, and
            /// data length at 12.
            /// </summary>
            public const int HeaderSize = 16;
            private int requestId;
            private int responseId;
            private int command;
            private int dataLength;
            private CommandHeader()
            { }
            public static CommandHeader CreateRequest(int requestId, int command, int length)
            {
                CommandHeader header = new CommandHeader();
                header.requestId = requestId;
                header.responseId = 0;
                header.command = command;
                header.dataLength = length;
                return header;
            }
            public static CommandHeader CreateResponse(int responseId, int command, int length)
            {
                CommandHeader header = new CommandHeader();
                header.requestId = 0;
                header.responseId = responseId;
                header.command = command;
                header.dataLength = length;
                return header;
            }
            public static CommandHeader CreateMessage(int messageId, int length)
            {
                CommandHeader header = new CommandHeader();
                header.requestId = 0;
                header.responseId = 0;
                header.command = messageId;
                header.dataLength = length;
                return header;
            }
            /// <summary>
            /// The frame kind depends on which id is nonzero: requests carry their requestId,
            /// responses echo it as responseId, and messages leave both zero. This is why ids from
            /// NewId must stay nonzero.
            /// </summary>
            public bool IsRequest
            {
                get { return requestId != 0; }
            }
            public bool IsResponse
            {
                get { return responseId != 0; }
            }
            public bool IsMessage
            {
                get { return requestId == 0 && responseId == 0; }
            }
            public int RequestId
            {
                get { return this.requestId; }
            }
            public int Command
            {
                get { return this.command; }
            }
            public int ResponseId
            {
                get { return this.responseId; }
            }
            /// <summary>
            /// Messages reuse the command field for their tag.
            /// </summary>
            public int MessageTag
            {
                get { return this.command; }
            }
            public int DataLength
            {
                get { return this.dataLength; }
            }
            /// <summary>
            /// Writes only the 16 header bytes, starting at index, so the buffer must have at least
            /// HeaderSize bytes from that point.
            /// </summary>
            public void Write(byte[] buffer, int index)
            {
                byte[] buf = BitConverter.GetBytes(RequestId);
                Array.Copy(buf, 0, buffer, index, 4);
                buf = BitConverter.GetBytes(ResponseId);
                Array.Copy(buf, 0, buffer, index + 4, 4);
                buf = BitConverter.GetBytes(MessageTag);
                Array.Copy(buf, 0, buffer, index + 8, 4);
                buf = BitConverter.GetBytes(DataLength);
                Array.Copy(buf, 0, buffer, index + 12, 4);
            }
            /// <summary>
            /// Reads the same layout back without validation, so any 16 bytes produce a header.
            /// </summary>
            public static CommandHeader Read(byte[] buffer, int index)
            {
                CommandHeader header = new CommandHeader();
                header.requestId = BitConverter.ToInt32(buffer, index);
                header.responseId = BitConverter.ToInt32(buffer, index + 4);
                header.command = BitConverter.ToInt32(buffer, index + 8);
                header.dataLength = BitConverter.ToInt32(buffer, index + 12);
                return header;
            }
        }
        /// <summary>
        /// 命令处理参数
        /// </summary>
        private class ProcessCommandArgsEx : ProcessCommandArgs
        {
            // 指令请求ID
            private int requestId;
            // 参数
            private Stream responseStream;
            // 是否已完成
            private bool isFinished;
            internal ProcessCommandArgsEx(SmChannel channel, int command, Stream requestStream, int requestId)
                : base(channel, command, requestStream)
            {
                this.requestId = requestId;
            }
            /// <summary>
            /// Created lazily with 4 pool blocks. A handler that never touches it sends a response
            /// with length 0 and no payload.
            /// </summary>
            public override Stream ResponseStream
            {
                get
                {
                    if (responseStream == null)
                        responseStream = new CacheStream(Buffers, 4);
                    return responseStream;
                }
            }
            /// <summary>
            /// 完成处理
            /// </summary>
            internal void Finish(Exception error)
            {
                DoFinish(error);
            }
            /// <summary>
            /// isFinished is set only after InternalSend returns, and once it is set, further calls
            /// do nothing, so a request receives one successful reply.
            /// </summary>
            protected override void DoFinish(Exception error)
            {
                if (!isFinished)
                {
                    // 响应
                    int responseCommand = 0;
                    // On error, any partial response is discarded and replaced with the serialized
                    // error. Command -1 tells the requester's AsyncRead to turn the payload into a
                    // PeerErrorException.
                    if (error != null)
                    {
                        // 异常
                        SmUtils.ReleaseObject(responseStream);
                        responseStream = new CacheStream(Buffers, 4);
                        Channel.WriteErrorInfo(error, responseStream);
                        responseCommand = -1;
                    }
                    // 返回
                    int responseLength = 0;
                    if (responseStream != null)
                    {
                        // Rewinds because the handler left the stream positioned after what it
                        // wrote, and InternalSend reads from the current position. Example: a
                        // handler writing 40 bytes leaves Position at 40, so without the rewind no
                        // bytes would follow a header that announces 40.
                        responseLength = (int)responseStream.Length;
                        if (responseLength > 0)
                            responseStream.Position = 0;
                    }
                    var header = CommandHeader.CreateResponse(requestId, responseCommand, responseLength);
                    try
                    {
                        Channel.InternalSend(header, responseStream);
                    }
                    finally
                    {
                        // The stream is released even if sending throws, and the field is cleared
                        // so a later call cannot reuse a released stream.
                        SmUtils.ReleaseObject(responseStream);
                        responseStream = null;
                    }
                    isFinished = true;
                }
            }
        }
        /// <summary>
        /// 创建二进制流
        /// </summary>
        public static Stream CreateStream()
        {
            // Uses the shared pool with an initial 4 blocks, as response streams do. Rewind it to
            // 0 before passing it to Request or SendMessage: only bytes after the current position
            // are sent, while the header announces the full Length.
            return new CacheStream(Buffers, 4);
        }
        /// <summary>
        /// 注册处理指令过程
        /// </summary>
        /// <param name="command">指令</param>
        /// <param name="callback">进程回调</param>
        public void RegisterCommandProcedure(int command, ProcessCommandCallback callback)
        {
            // Passing null removes the entry, and registering the same command again replaces the
            // earlier callback. The lock lets registration run while the reader thread looks
            // procedures up.
            lock (dicCommandProcedures)
            {
                if (callback == null)
                    dicCommandProcedures.Remove(command);
                else
                    dicCommandProcedures[command] = callback;
            }
        }
        /// <summary>
        /// 注册处理消息过程
        /// </summary>
        /// <param name="messageTag">消息</param>
        /// <param name="callback">过程回调</param>
        public virtual void RegisterMessageProcedure(int messageTag, ProcessMessageCallback callback)
        {
            lock (dicMessageProcedures)
            {
                if (callback == null)
                    dicMessageProcedures.Remove(messageTag);
                else
                    dicMessageProcedures[messageTag] = callback;
            }
        }
        /// <summary>
        /// 连接
        /// </summary>
        /// <param name="isServer">指定是通道处于服务端，还是客户端</param>
        /// <param name="address">地址</param>
        public virtual void Connect(bool isServer, string address)
        {
            // handler is assigned only after Connect succeeds. The read and write buffers are then
            // created, and the first asynchronous read is armed; from then on, each received frame
            // arms the next read inside AsyncRead.
            SmHander newHandler = new SmHander(isServer, address, DataBufferSize);
            newHandler.Connect();
            handler = newHandler;
            readBuffer = handler.CreateDataBuffer();
            writeBuffer = handler.CreateDataBuffer();
            asyncReadCallback = new AsyncSmReadCallback(AsyncRead);
            handler.AsyncRead(readBuffer, asyncReadCallback, null);
        }
        /// <summary>
        /// 指示通道是否已连接
        /// </summary>
        public bool IsConnected
        {
            get { return handler != null && handler.IsConnected; }
        }
        /// <summary>
        /// 指示通道参数中是否以服务端方式创建
        /// </summary>
        public bool IsServerChannel
        {
            get { return handler != null && handler.IsServer; }
        }
        /// <summary>
        /// 消息：通道关闭
        /// </summary>
        public event SmChannelClosedHandler Closed
        {
            add { closedHandler += value; }
            remove { closedHandler -= value; }
        }
        /// <summary>
        /// 检查对方是否存在
        /// </summary>
        public void CheckPeerExist()
        {
            // Forwards to the handler without a null check, so it is meant for a connected
            // channel, unlike IsPeerExist, which returns false once the handler is gone.
            handler.CheckPeerExist();
        }
        /// <summary>
        /// 指示对方是否存在
        /// </summary>
        public bool IsPeerExist()
        {
            return handler != null && handler.IsPeerExist();
        }
        /// <summary>
        /// 检查指定的共享内存通道对方是否存在
        /// </summary>
        public static bool IsPeerExist(bool isServer, string address)
        {
            return SmHander.IsPeerExist(isServer, address);
        }
        /// <summary>
        /// 创建一个新的通讯地址
        /// </summary>
        public static string NewAddress()
        {
            // Prefixes a new reference code from SmUtils with "SM" to form an address for Connect.
            return "SM" + SmUtils.NewRefCode();
        }
        public Stream Request(int command, Stream argusStream)
        {
            // Commands must be positive because -1 marks error responses and -2 marks close
            // requests on the wire.
            if (command <= 0)
                throw new ArgumentOutOfRangeException("command", string.Format("指令必须大于0（实际值为：{0}）", command));
            int requestId = NewId();
            // Registered before sending, so a reply that arrives before Wait starts still finds
            // its entry.
            WaitResult waitResult = new WaitResult(this, requestId, false, null, null);
            lock (dicResposeWaitings)
                dicResposeWaitings[requestId] = waitResult;
            try
            {
                int length = argusStream != null ? (int)argusStream.Length : 0;
                var requestHeader = CommandHeader.CreateRequest(requestId, command, length);
                InternalSend(requestHeader, argusStream);
                // Blocks the calling thread until AsyncRead completes the entry, the channel
                // closes, or the wait loop throws. The stream is sent from its current position
                // while the header announces its full Length.
                return waitResult.Wait();
            }
            catch
            {
                // Removing the entry on failure keeps the table from holding an entry that nothing
                // will complete. On a normal reply, AsyncRead has already removed it.
                lock (dicResposeWaitings)
                    dicResposeWaitings.Remove(requestId);
                throw;
            }
        }
        /// <summary>
        /// The callback runs on the thread that delivers the reply, and the result stream is
        /// disposed right after the callback returns. The callback should therefore call EndRequest
        /// and read the stream there.
        /// </summary>
        public void BeginRequest(int command, Stream argusStream, AsyncCallback callback, object state)
        {
            if (command <= 0)
                throw new ArgumentOutOfRangeException("command", string.Format("指令必须大于0（实际值为：{0}）", command));
            int requestId = NewId();
            WaitResult waitResult = new WaitResult(this, requestId, true, callback, state);
            lock (dicResposeWaitings)
                dicResposeWaitings[requestId] = waitResult;
            try
            {
                int length = argusStream != null ? (int)argusStream.Length : 0;
                var dataHeader = CommandHeader.CreateRequest(requestId, command, length);
                InternalSend(dataHeader, argusStream);
            }
            catch
            {
                lock (dicResposeWaitings)
                    dicResposeWaitings.Remove(requestId);
                throw;
            }
        }
        /// <summary>
        /// Expects the IAsyncResult passed to the BeginRequest callback. It rethrows any stored
        /// failure, such as a PeerErrorException or an ObjectDisposedException.
        /// </summary>
        public Stream EndRequest(IAsyncResult asyncResult)
        {
            if (!asyncResult.IsCompleted)
                throw new AsyncCallbackException("异步调用未结束！", null);
            WaitResult waitResult = (WaitResult)asyncResult;
            if (!waitResult.IsSuccess)
                throw waitResult.Error;
            return waitResult.Stream;
        }
        /// <summary>
        /// 发送消息
        /// </summary>
        public void SendMessage(int tag, Stream stream)
        {
            // Messages get no id and no reply. The stream must be non-null because its Length is
            // read, unlike Request, where null means an empty payload.
            var dataHeader = CommandHeader.CreateMessage(tag, (int)stream.Length);
            InternalSend(dataHeader, stream);
        }
        /// <summary>
        /// 关闭通道
        /// </summary>
        public void Close()
        {
            // A manual close notifies the peer before releasing the handler. Dispose does the
            // same, and a second call finds handler null and does nothing.
            InternalClose(true);
        }
        public void Dispose()
        {
            Close();
        }
        /// <summary>
        /// 当接收到数据时进行处理
        /// </summary>
        private void AsyncRead(byte[] buffer, int readSize, Exception error, object state)
        {
            // Runs for each frame the handler delivers: it parses the header, collects the
            // payload, arms the next read, and then dispatches the frame as a response, request or
            // message.
            CommandHeader header = null;
            CacheStream cacheStream = null;
            if (error == null)
            {
                // 没有出现网络层异常
                try
                {
                    // 解析指令头
                    header = CommandHeader.Read(buffer, 0);
                    int length = header.DataLength;
                    // Initial capacity is one block per 1024 payload bytes plus one. For a
                    // DataLength of 2500, that is 2500/1024+1 = 3 blocks.
                    CacheStream stream = new CacheStream(Buffers, length / DataBufferSize + 1);
                    // When the first read is shorter than a header, no payload is collected and
                    // cacheStream stays null, but the parsed header is still dispatched.
                    if (readSize >= CommandHeader.HeaderSize)
                    {
                        // 读取数据
                        int cs = readSize - CommandHeader.HeaderSize;
                        stream.Write(buffer, CommandHeader.HeaderSize, cs);
                        length -= cs;
                        while (length > 0)
                        {
                            cs = handler.Read(buffer, true);
                            // A zero-length read stops collection early, so the stream can hold
                            // fewer bytes than DataLength.
                            if (cs > 0)
                            {
                                stream.Write(buffer, 0, cs);
                                length -= cs;
                            }
                            else
                                break;
                        }
                        if (stream.Length > 0)
                            stream.Position = 0;
                        cacheStream = stream;
                    }
                }
                catch (Exception exp)
                {
                    // A parse or read failure is logged and carried forward as error, so a
                    // response waiter matching this header is failed instead of left waiting.
                    LogUtils.LogError(exp);
                    error = exp;
                }
                finally
                {
                    // The next read is armed only after the payload has been copied out of
                    // readBuffer, so reusing the buffer cannot corrupt this frame. Dispatch below
                    // runs after re-arming.
                    if (handler.IsConnected)
                        handler.AsyncRead(readBuffer, asyncReadCallback, null);
                }
            }
            try
            {
                // 在此处理，防止发生异常时，再次调用AsyncRead导致异常状况。
                if (header != null)
                {
                    if (header.IsResponse)
                    {
                        WaitResult waitResult;
                        lock (dicResposeWaitings)
                        {
                            // Removing the entry here means each reply is matched at most once. A
                            // reply with no waiting entry, for example for a request whose send
                            // failed, is dropped.
                            if (dicResposeWaitings.TryGetValue(header.ResponseId, out waitResult))
                                dicResposeWaitings.Remove(header.ResponseId);
                        }
                        if (waitResult != null)
                        {
                            if (error != null)
                                waitResult.Finish(false, error);
                            else
                            {
                                // Command -1 means the peer's handler failed and the payload holds
                                // its serialized error. Otherwise a synchronous waiter takes the
                                // stream, and clearing cacheStream stops the finally block below
                                // from disposing it.
                                if (header.Command == -1)
                                {
                                    // 这个是异常消息
                                    var peerError = ReadErrorInfo(cacheStream);
                                    waitResult.Finish(false, peerError);
                                }
                                else if (!waitResult.Finish(true, cacheStream))
                                    cacheStream = null;
                            }
                        }
                    }
                    else if (header.IsRequest)
                    {
                        // 接收调用
                        if (error != null)
                            LogUtils.LogError(error, "接收指令（ID：{0}）时，出现异常：", header.RequestId);
                        else if (header.Command == -2)
                        {
                            // 要求关闭
                            InternalClose(false);
                        }
                        else
                        {
                            // A missing procedure is raised as an exception inside the inner try,
                            // so the requester receives it as a PeerErrorException rather than
                            // waiting for a reply that never comes.
                            ProcessCommandCallback callback = GetCommandProcedure(header.Command);
                            ProcessCommandArgsEx args = new ProcessCommandArgsEx(this, header.Command, cacheStream, header.RequestId);
                            try
                            {
                                Exception callbackException = null;
                                try
                                {
                                    if (callback == null)
                                    {
                                        throw new Exception(string.Format("未注册指令“{0}”的处理函数。", header.Command));
                                    }
                                    callback(args);
                                }
                                catch (Exception exp)
                                {
                                    callbackException = exp;
                                }
                                // The reply is sent here unless the callback called SetAsyncReturn
                                // and returned normally. A throwing callback is answered with its
                                // error even if it had set async.
                                if (callbackException != null || !args.IsAsync)
                                    args.Finish(callbackException);
                            }
                            catch (Exception exp)
                            {
                                // Failures while sending the reply are only logged, because the
                                // reader thread has no caller to report them to.
                                LogUtils.LogError(exp);
                            }
                        }
                    }
                    else if (header.IsMessage)
                    {
                        // 消息
                        if (error != null)
                            LogUtils.LogError(error, "接收消息（Tag：{0}）时，出现异常", header.MessageTag);
                        else
                        {
                            // Unlike a command, a message with no registered procedure is only
                            // logged, and nothing is sent back.
                            ProcessMessageCallback callback = GetMessageProcedure(header.MessageTag);
                            if (callback != null)
                            {
                                ProcessMessageArgs args = new ProcessMessageArgs(this, header.MessageTag, cacheStream);
                                callback(args);
                            }
                            else
                                LogUtils.LogError(error, "未注册消息（Tag：{0}）的处理函数", header.MessageTag);
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                // Exceptions from dispatch and from message handlers are logged here, so they do
                // not escape into the handler's read callback.
                LogUtils.LogError(exp);
            }
            finally
            {
                // Disposes the payload unless ownership passed to a synchronous waiter. For async
                // command handlers and for messages, this happens as soon as the callback returns.
                if (cacheStream != null)
                    cacheStream.Dispose();
            }
        }
        /// <summary>
        /// 写调用指令
        /// </summary>
        private void InternalSend(CommandHeader header, Stream stream)
        {
            // The lock keeps frames from different threads from interleaving. One frame may take
            // several writes, and the receiver reassembles frames by length.
            lock (writeLock)
            {
                header.Write(writeBuffer, 0);
                // A null or empty stream sends only the header, as close requests and empty
                // responses do.
                if (stream == null || stream.Length == 0)
                    handler.Write(writeBuffer, CommandHeader.HeaderSize);
                else
                {
                    int bl = writeBuffer.Length;
                    // Fills the rest of the first buffer after the header, so the first write
                    // carries both. If the stream yields nothing from its position, only the
                    // header is written.
                    int ts = stream.Read(writeBuffer, CommandHeader.HeaderSize, bl - CommandHeader.HeaderSize);
                    if (ts <= 0)
                        ts = CommandHeader.HeaderSize;
                    else
                        ts += CommandHeader.HeaderSize;
                    // Each later read may fill the whole buffer, since no header is repeated, and
                    // the loop ends when the stream returns 0.
                    do
                    {
                        handler.Write(writeBuffer, ts);
                        ts = stream.Read(writeBuffer, 0, bl);
                    } while (ts > 0);
                }
            }
        }
        /// <summary>
        /// 分配指令请求编号
        /// </summary>
        private int NewId()
        {
            // Ids start at 2, because the counter begins at 1 and is incremented before use.
            int id = Interlocked.Increment(ref idInc);
            // At 0x10000000 the counter is reset to 1. The compare-exchange lets only a thread
            // that still sees the high value reset it, and a thread that finds it already below
            // the limit stops retrying. Ids stay positive, which matters because 0 in the header
            // means "not a request" or "not a response".
            if (id >= 0x10000000)
            {
                while (true)
                {
                    int v = idInc;
                    if (v < 0x10000000 || Interlocked.CompareExchange(ref idInc, 1, v) == v)
                        break;
                }
                id = Interlocked.Increment(ref idInc);
            }
            return id;
        }
        /// <summary>
        /// 写出错信息
        /// </summary>
        private void WriteErrorInfo(Exception ex, Stream dest)
        {
            // Only the type's short name, the message and the trace text from LogUtils cross the
            // channel, not the exception object.
            WriteErrorInfo(ex.GetType().Name, ex.Message, LogUtils.GetErrorTrace(ex), dest);
        }
        private void WriteErrorInfo(string className, string message, string stacktrace, Stream dest)
        {
            SmSerializableObject obj = new SmSerializableObject();
            obj["ClassName"] = className;
            obj["Message"] = message;
            obj["StackTrace"] = stacktrace;
            SmSerializableObject.SerializeObject(dest, obj);
        }
        /// <summary>
        /// 读出错信息
        /// </summary>
        private PeerErrorException ReadErrorInfo(Stream source)
        {
            // The cast relies on the payload being what WriteErrorInfo serialized, which the -1
            // response command indicates.
            SmSerializableObject obj = (SmSerializableObject)SmSerializableObject.DeserializeObject(source);
            string className = obj.GetStringValue("ClassName");
            string message = obj.GetStringValue("Message");
            string stackTrace = obj.GetStringValue("StackTrace");
            return new PeerErrorException(className, message, stackTrace);
        }
        /// <summary>
        /// 关闭通道 
        /// </summary>
        private void InternalClose(bool isManual)
        {
            // A non-null handler is the only guard, so the first close does the work and later
            // calls return without effect.
            if (handler != null)
            {
                // Only a locally started close notifies the peer with a -2 request. The peer
                // handles it by calling InternalClose(false), which sends nothing back, so the
                // notice never bounces.
                if (isManual)
                {
                    // 发送通知消息
                    var header = CommandHeader.CreateRequest(NewId(), -2, 0);
                    InternalSend(header, null);
                }
                SmUtils.ReleaseObject(handler);
                // Clearing handler lets a synchronous Wait loop see the disposal on its next
                // timeout.
                handler = null;
                // Outstanding requests are failed so their waiters and callbacks end.
                List<WaitResult> pendingWaits;
                lock (dicResposeWaitings)
                {
                    // Entries are copied and cleared under the lock but finished outside it, so
                    // callbacks run by Finish cannot hold up other threads that use the table.
                    pendingWaits = new List<WaitResult>(dicResposeWaitings.Values);
                    dicResposeWaitings.Clear();
                }
                foreach (WaitResult pendingWait in pendingWaits)
                {
                    try
                    {
                        pendingWait.Finish(false, new ObjectDisposedException("handler", "共享内存管道已释放"));
                    }
                    catch (Exception exp)
                    {
                        LogUtils.LogError(exp);
                    }
                }
                // Copying the delegate first protects against a handler being removed
                // concurrently. Handler exceptions are logged and do not stop the close.
                var callback = closedHandler;
                if (callback != null)
                {
                    try
                    {
                        SmChannelClosedArgs args = new SmChannelClosedArgs(this, isManual);
                        callback(this, args);
                    }
                    catch (Exception exp)
                    {
                        LogUtils.LogError(exp);
                    }
                }
            }
        }
        /// <summary>
        /// 获取处理指令的过程
        /// </summary>
        protected virtual ProcessCommandCallback GetCommandProcedure(int command)
        {
            // Virtual so a subclass can supply procedures another way. A null result makes
            // AsyncRead answer with an unregistered-command error.
            ProcessCommandCallback callback;
            lock (dicCommandProcedures)
                dicCommandProcedures.TryGetValue(command, out callback);
            return callback;
        }
        /// <summary>
        /// 获取处理消息的过程
        /// </summary>
        protected virtual ProcessMessageCallback GetMessageProcedure(int messageTag)
        {
            // Virtual like the command lookup. A null result makes AsyncRead log the message and
            // drop it.
            ProcessMessageCallback callback;
            lock (dicMessageProcedures)
                dicMessageProcedures.TryGetValue(messageTag, out callback);
            return callback;
        }
    }
}
