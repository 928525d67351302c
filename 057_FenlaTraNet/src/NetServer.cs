/*
 * Runs a TCP listener that sends each client a public key and reads its startup message. It then
 * either opens a new connection or reattaches an existing one by id and check value. Accept, key
 * send, startup receive and reconnect reply each run as an async callback whose state object
 * carries the socket and any buffers on to the next step. The accept callback re-arms itself until
 * stopping begins. Live connections sit in an id-keyed dictionary under a reader-writer lock,
 * which is shared by lookups, the idle-sweep timer, Stop, and the add and remove calls that raise
 * ConnectionChanged. Incoming method calls go to this server or to a named service added before
 * Start.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace FenlaTra.Net
{
    public class NetServer : NetServiceBase
    {
        /// <summary>
        /// Bit flags held together in status and changed only through NetUtils.CheckInclude calls.
        /// </summary>
        private const int STS_Starting = 0x0001;
        private const int STS_Started = 0x0002;
        private const int STS_Stopping = 0x0004;
        private const int STS_Stopped = 0x0008;

        /// <summary>
        /// Idle-check period in milliseconds, 5000, used as both the first delay and the repeat
        /// interval.
        /// </summary>
        private const int CT_CheckConnTimerTicks = 1000 * 5;

        private int port;
        /// <summary>
        /// The private key is handed to DeserializeStartupInfo for every startup message, and the
        /// public key is serialized to every accepted client.
        /// </summary>
        private string privateKey;
        private string publicKey;

        private int status;
        private Socket listenSocket;
        
        /// <summary>
        /// Wrapped once by NetAsyncWork.Create in the constructor and reused for every async
        /// operation of that kind.
        /// </summary>
        private AsyncCallback acceptCallback;
        private AsyncCallback sendKeyCallback;
        private AsyncCallback startupCallback;
        private AsyncCallback sendReconnectCallback;
        
        // 用于定时检测连线是否正常的定时器
        private Timer checkConnTimer;

        // 连接发生改变后的回调事件
        private ConnectionChangedHandler connChanged;

        /// <summary>
        /// Keyed by connection id; every read and write in this class goes through connLock.
        /// </summary>
        private Dictionary<long, NetServerConnection> connList = new Dictionary<long, NetServerConnection>();
        private ReaderWriterLock connLock = new ReaderWriterLock();

        /// <summary>
        /// Written only by AddService, which refuses once the server is started, so lookups made
        /// while serving read it without a lock.
        /// </summary>
        private Dictionary<string, NetServiceBase> dicServices = new Dictionary<string, NetServiceBase>();

        /// <summary>
        /// Cryptographic generator for the per-connection check value that a reconnecting client
        /// has to present.
        /// </summary>
        private RandomNumberGenerator connCheckRand = RandomNumberGenerator.Create();

        public NetServer(int port, string privateKey)
        {
            this.port = port;
            this.privateKey = privateKey;

            // A null or empty key makes the server generate a fresh RSA key pair through NetUtils.
            if (string.IsNullOrEmpty(this.privateKey)) 
            {
                NetUtils.RSACreate(out this.privateKey, out this.publicKey);
            }

            acceptCallback = NetAsyncWork.Create(DoAcceptAsync);
            sendKeyCallback = NetAsyncWork.Create(DoSendKeyAsync);
            startupCallback = NetAsyncWork.Create(DoStartupAsync);
            sendReconnectCallback = NetAsyncWork.Create(DoSendReconnectAsync);
        }

        protected bool CheckStatus(int inclusiveCheck, int exclusiveCheck)
        {
            return NetUtils.CheckInclude(ref this.status, 0, 0, inclusiveCheck, exclusiveCheck);
        }

        protected bool CheckIncludeStatus(int added, int removed, int inclusiveCheck, int exclusiveCheck)
        {
            return NetUtils.CheckInclude(ref this.status, added, removed, inclusiveCheck, exclusiveCheck);
        }

        private NetServerConnection GetConnection(long connId)
        {
            NetServerConnection conn;

            // Waits up to 10 seconds for the lock; ReaderWriterLock throws ApplicationException if
            // that timeout elapses.
            this.connLock.AcquireReaderLock(10 * 1000);
            try
            {
                this.connList.TryGetValue(connId, out conn);
            }
            finally
            {
                this.connLock.ReleaseReaderLock();
            }

            return conn;
        }

        // 在服务启动时开启
        private void CheckConnTimerStarted()
        {
            if (this.checkConnTimer == null)
            {
                Timer timer = new Timer(this.CheckConnCallback);
                // Two concurrent starts could both pass the null test. CompareExchange installs
                // and starts only the first timer, and the other is released without ever firing,
                // since a Timer built with only a callback has no due time.
                if (Interlocked.CompareExchange(ref this.checkConnTimer, timer, null) == null)
                {
                    timer.Change(CT_CheckConnTimerTicks, CT_CheckConnTimerTicks);
                }
                else
                {
                    NetUtils.ReleaseObject(timer);
                }
            }
        }

        // 检测连接活跃情况
        private void CheckConnCallback(object state)
        {
            // Captured once so that every connection in this sweep is judged against the same
            // tick.
            int tick = Environment.TickCount;
            List<NetServerConnection> closeList = null;

            // Candidates are only collected under the reader lock. They are closed after it is
            // released, so no Close runs while this thread holds the reader lock, which a
            // writer-lock request such as RemoveConnection would otherwise wait on.
            this.connLock.AcquireReaderLock(10 * 1000);
            try
            {
                foreach (var pair in this.connList)
                {
                    if (pair.Value.CheckInvalid(tick))
                    {
                        if (closeList == null)
                        {
                            closeList = new List<NetServerConnection>();
                        }
                        closeList.Add(pair.Value);
                    }
                }
            }
            finally
            {
                this.connLock.ReleaseReaderLock();
            }

            // 关闭超过一定时间没有访问的连接
            if (closeList != null)
            {
                foreach (NetServerConnection conn in closeList)
                {
                    // The reason is set before Close so it is already in place when Close runs.
                    conn.ClosedReason = ConnectionClosedReason.AccessTimeout;
                    conn.Close();
                }
            }
        }

        /// <summary>
        /// 当服务监听连接后所执行的回调函数
        /// </summary>
        /// <param name="asyncResult"></param>
        private void DoAcceptAsync(IAsyncResult asyncResult)
        {
            // The listener comes from the async state, not the field, so the code can tell whether
            // Stop or a restart has replaced it.
            Socket listener = (Socket)asyncResult.AsyncState;
            Socket socket = null;

            try
            {
                socket = listener.EndAccept(asyncResult);

                // A socket accepted after stopping has begun is dropped at once.
                if (!this.IsStarted)
                {
                    NetUtils.ReleaseObject(socket);
                }
                else
                {
                    // The cache is built on NetUtils.DataBuffers and disposed by DoSendKeyAsync
                    // after the send completes.
                    CacheStream cache = new CacheStream(NetUtils.DataBuffers, 4);
                    KeyInfo key = KeyInfo.Create(this.publicKey);
                    key.Serialize(cache);
                    cache.Position = 0;
                    // The state array order, socket then cache, has to match the unpacking in
                    // DoSendKeyAsync.
                    socket.BeginSend(cache.CreateArraySegments(), SocketFlags.None, this.sendKeyCallback, new object[] { socket, cache });
                }
            }
            catch (Exception e)
            {
                NetUtils.ReleaseObject(socket);
                // Errors are logged only while not stopping or stopped, because closing the
                // listener during Stop makes EndAccept throw.
                if (this.CheckStatus(0, STS_Stopping | STS_Stopped))
                {
                    NetUtils.LogError(e);
                }
            }
            finally
            {
                // Runs even after an error, so one failed accept does not end listening. The
                // listener is re-armed only if it is still the current listenSocket; an old one is
                // released.
                if (this.CheckStatus(0, STS_Stopping | STS_Stopped))
                {
                    if (object.ReferenceEquals(listener, this.listenSocket))
                    {
                        listener.BeginAccept(this.acceptCallback, listener);   // 重新监听
                    }
                    else
                    {
                        NetUtils.ReleaseObject(listener);
                    }
                }
            }
        }

        /// <summary>
        /// 当发送完公钥后所执行的回调函数
        /// </summary>
        /// <param name="asyncResult"></param>
        private void DoSendKeyAsync(IAsyncResult asyncResult)
        {
            object[] args = (object[])asyncResult.AsyncState;
            Socket socket = (Socket)args[0];
            CacheStream cache = (CacheStream)args[1];
            // Four-byte buffer for the first part of the startup message; DoStartupAsync accepts
            // nothing but exactly 4 bytes.
            byte[] dataBuffer = new byte[4];

            // Disposed before EndSend so the cache is freed even if EndSend throws.
            cache.Dispose();

            try
            {
                socket.EndSend(asyncResult);
                // The state array order, socket then buffer, has to match the unpacking in
                // DoStartupAsync.
                socket.BeginReceive(dataBuffer, 0, 4, SocketFlags.None, this.startupCallback, new object[] { socket, dataBuffer });
            }
            catch (Exception e)
            {
                NetUtils.LogError(e);
                NetUtils.ReleaseObject(socket);
            }
        }

        /// <summary>
        /// 当启动连接所接收到的回调函数
        /// </summary>
        /// <param name="asyncResult"></param>
        private void DoStartupAsync(IAsyncResult asyncResult)
        {
            object[] args = (object[])asyncResult.AsyncState;
            Socket socket = (Socket)args[0];
            byte[] dataBuffer = (byte[])args[1];
            bool processed = false;

            try
            {
                // A short read, including 0 when the client has closed, leaves processed false, so
                // the finally block releases the socket.
                int length = socket.EndReceive(asyncResult);
                if (length == 4)
                {
                    StartupInfo startup = NetConnection.DeserializeStartupInfo(socket, dataBuffer, this.privateKey, this.ClientInfoType);

                    // 如果是新连线请求
                    if (startup.Version == 1 || startup.Version == 3)
                    {
                        long connId = NetUtils.NewRefId();
                        byte[] checkBytes = new byte[8];
                        this.connCheckRand.GetBytes(checkBytes);
                        // Masking with long.MaxValue clears the sign bit so the check value is
                        // never negative; e.g. bytes reading as -5 (0xFFFFFFFFFFFFFFFB) become
                        // 0x7FFFFFFFFFFFFFFB.
                        long connCheck = BitConverter.ToInt64(checkBytes, 0) & long.MaxValue;

                        NetServerConnection conn = new NetServerConnection(this, socket, connId, connCheck);
                        conn.Startup(startup);

                        // From here the connection holds the socket, so the finally block must
                        // leave it open.
                        processed = true;
                    }
                    // 如果是重新连接
                    else if (startup.Version == 2)
                    {
                        NetServerConnection conn = this.GetConnection(startup.ConnId);
                        // A connection found by id is still treated as missing unless its
                        // CheckFlag accepts the presented id and check value.
                        if (conn != null && !conn.CheckFlag(startup.ConnId, startup.ConnCheck)) conn = null;

                        StartupResult msg;
                        if (conn == null) msg = StartupResult.CreateReconnectFails(string.Format("重连接失败，连线标识（Id:{0}, Flag:{1}）对应的连线。", startup.ConnId, startup.ConnCheck));
                        else msg = StartupResult.CreateReconnectSuccess();

                        // The reply is serialized with the head check and keys taken from this
                        // client's startup message.
                        CacheStream cache = NetConnection.SerializeObject(startup.HeadCheck, startup.HeadKey, startup.BodyKey, 0, 0, msg);
                        // conn travels as null on failure, which tells DoSendReconnectAsync to
                        // release the socket after replying.
                        socket.BeginSend(cache.CreateArraySegments(), SocketFlags.None, this.sendReconnectCallback, new object[] { socket, conn, cache });

                        // The socket now belongs to DoSendReconnectAsync, which either hands it to
                        // the old connection or releases it.
                        processed = true;
                    }
                }
            }
            catch (Exception e)
            {
                NetUtils.LogError(e);
            }
            finally
            {
                if (!processed)
                {
                    NetUtils.ReleaseObject(socket);
                }
            }
        }

        private void DoSendReconnectAsync(IAsyncResult asyncResult)
        {
            object[] args = (object[])asyncResult.AsyncState;
            Socket socket = (Socket)args[0];
            NetServerConnection conn = (NetServerConnection)args[1];
            CacheStream cache = (CacheStream)args[2];

            try
            {
                cache.Dispose();
                socket.EndSend(asyncResult);
                if (conn != null)
                {
                    // The old connection takes over the new socket only after the success reply
                    // has been sent.
                    conn.ReconnectSuccess(socket);
                }
                else
                {
                    NetUtils.ReleaseObject(socket);
                }
            }
            catch (Exception e)
            {
                NetUtils.LogError(e);
            }
        }

        // 因为可以不同的Session持有，所以设置为internal方便访问
        internal string PrivateKey
        {
            get { return this.privateKey; }
        }

        /// <summary>
        /// An empty service name routes to this server's own NetMethod methods, such as
        /// DoCloseConnection; otherwise the name has to match a service added by AddService, or an
        /// exception is thrown.
        /// </summary>
        internal object InvokeMethod(NetServerConnection conn, string service, string method, object[] argus, out bool ignoreSendResult)
        {
            NetServiceBase svc;
            if (string.IsNullOrEmpty(service)) {
                svc = this;
            }
            else if (!this.dicServices.TryGetValue(service, out svc)) {
                throw new Exception("找不到服务：" + service);
            }

            return svc.InnerInvoke(conn, method, argus, out ignoreSendResult);
        }

        internal void AddConnection(long connId, NetServerConnection conn)
        {
            this.connLock.AcquireWriterLock(10 * 1000);
            try
            {
                // Dictionary.Add throws on a duplicate id; the finally block still releases the
                // lock and the event is not raised.
                this.connList.Add(connId, conn);
            }
            finally
            {
                this.connLock.ReleaseWriterLock();
            }

            // The event is raised outside the lock, so handlers can query connections without
            // meeting a held writer lock.
            if (this.connChanged != null)
            {
                this.connChanged(ConnectionOperate.Connected, conn);
            }
        }

        internal void RemoveConnection(long connId, NetServerConnection conn)
        {
            this.connLock.AcquireWriterLock(10 * 1000);
            try
            {
                NetServerConnection oldConn;
                // Removed only if the id still maps to this very object, so a different connection
                // registered under the same id stays.
                if (this.connList.TryGetValue(connId, out oldConn) && object.ReferenceEquals(oldConn, conn))
                {
                    this.connList.Remove(connId);
                }
            }
            finally
            {
                this.connLock.ReleaseWriterLock();
            }

            if (this.connChanged != null)
            {
                this.connChanged(ConnectionOperate.Closed, conn);
            }
        }

        /// <summary>
        /// With no name given, NetServiceBase registers it as DoCloseConnection. Its connection
        /// parameter is filled with the caller, so it takes no wire arguments.
        /// </summary>
        [NetMethod(IgnoreSendResult = true /* 因为无论如何，连线都已经被关闭，所以这里可以不返回结果 */)]
        internal void DoCloseConnection(NetServerConnection conn)
        {
            conn.ClosedReason = ConnectionClosedReason.ClientClosed;
            conn.Close();
        }

        /// <summary>
        /// Passed to DeserializeStartupInfo for every startup message; null unless a subclass
        /// overrides it.
        /// </summary>
        protected virtual Type ClientInfoType
        {
            get { return null; }
        }

        /// <summary>
        /// Called inside Start's try block, so an exception here rolls the start back and is
        /// rethrown.
        /// </summary>
        protected virtual void OnStarted()
        {
        }

        /// <summary>
        /// Called inside Stop's try block; an exception here is logged and the server is still
        /// marked stopped.
        /// </summary>
        protected virtual void OnStopped()
        {
        }

        public event ConnectionChangedHandler ConnectionChanged
        {
            add { this.connChanged += value; }
            remove { this.connChanged -= value; }
        }

        public int Port
        {
            get { return this.port; }
        }

        /// <summary>
        /// 服务是否已经启动成功
        /// </summary>
        public bool IsStarted
        {
            get
            {
                return this.CheckStatus(STS_Started, STS_Stopping | STS_Stopped);
            }
        }

        /// <summary>
        /// 启动
        /// </summary>
        public void Start()
        {
            // Asks CheckIncludeStatus to add Starting, with Starting and Started as exclusive
            // checks; when it returns false, Start does nothing.
            if (this.CheckIncludeStatus(STS_Starting, 0, 0, STS_Starting | STS_Started))
            {
                try
                {
                    IPEndPoint endPoint = new IPEndPoint(IPAddress.Any, this.port);
                    this.listenSocket = new Socket(endPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
                    this.listenSocket.Bind(endPoint);
                    // Up to 1024 pending connections may queue before being accepted.
                    this.listenSocket.Listen(1024);
                    // The listener itself is the async state, so DoAcceptAsync can compare it with
                    // the current field.
                    this.listenSocket.BeginAccept(this.acceptCallback, this.listenSocket);  // 开始监听等待客户端
                    
                    this.CheckConnTimerStarted();   // 启动连线检测的计时器

                    this.OnStarted();

                    // Started is set only after the listener, the timer and OnStarted have all
                    // succeeded.
                    this.CheckIncludeStatus(STS_Started, STS_Starting, 0, 0); // 完成服务器的启动

                }
                catch
                {
                    // Rollback: releases whatever was created, removes Starting so that Start can
                    // be tried again, and rethrows.
                    Socket lstn = this.listenSocket;
                    this.listenSocket = null;
                    NetUtils.ReleaseObject(lstn);

                    Timer timer = this.checkConnTimer;
                    this.checkConnTimer = null;
                    NetUtils.ReleaseObject(timer);

                    this.CheckIncludeStatus(0, STS_Starting, 0, 0);
                    
                    throw;
                }
            }
        }

        /// <summary>
        /// 停止
        /// </summary>
        public void Stop()
        {
            // Adds Stopping, with Started as the inclusive check and Stopping or Stopped as
            // exclusive checks; when it returns false, Stop does nothing.
            if (this.CheckIncludeStatus(STS_Stopping, 0, STS_Started, STS_Stopping | STS_Stopped))
            {
                try
                {
                    // 关闭侦听
                    Socket lstn = this.listenSocket;
                    // Clearing the field first makes any pending accept callback see a different
                    // socket and release it instead of re-arming.
                    this.listenSocket = null;
                    NetUtils.ReleaseObject(lstn);

                    List<NetServerConnection> list = new List<NetServerConnection>();
                    this.connLock.AcquireWriterLock(10 * 1000);
                    try
                    {
                        // A snapshot is taken and the dictionary cleared under the writer lock;
                        // the closes run afterwards outside it, and any later RemoveConnection for
                        // them finds no entry.
                        foreach (var pair in this.connList) list.Add(pair.Value);
                        this.connList.Clear();
                    }
                    finally
                    {
                        this.connLock.ReleaseWriterLock();
                    }

                    foreach (NetServerConnection conn in list)
                    {
                        conn.ClosedReason = ConnectionClosedReason.ServerStopped;
                        conn.Close();
                    }

                    NetUtils.ReleaseObject(this.checkConnTimer);
                    this.checkConnTimer = null;

                    this.OnStopped();
                }
                catch (Exception e)
                {
                    // Errors are logged rather than rethrown, and the finally block still marks
                    // the server Stopped.
                    NetUtils.LogError(e);
                }
                finally
                {
                    // 完成服务的停止
                    this.CheckIncludeStatus(STS_Stopped, STS_Stopping, 0, 0);
                }
            }
        }

        /// <summary>
        /// 添加服务
        /// </summary>
        /// <param name="service"></param>
        public void AddService(NetService service)
        {
            if (this.IsStarted) throw new Exception("服务已启动，无法添加新的服务。");
            string name = service.ServiceName;
            // A repeated non-empty name replaces the earlier service rather than failing.
            if (string.IsNullOrEmpty(name)) throw new ArgumentOutOfRangeException("service", "服务的名称不能为空。");

            this.dicServices[name] = service;
        }

        /// <summary>
        /// 根据连线标识获取连线
        /// </summary>
        /// <param name="connId"></param>
        /// <returns></returns>
        public NetServerConnection QueryConnectionById(long connId)
        {
            NetServerConnection conn;

            this.connLock.AcquireReaderLock(10 * 1000);
            try
            {
                this.connList.TryGetValue(connId, out conn);
            }
            finally
            {
                this.connLock.ReleaseReaderLock();
            }

            return conn;
        }

        /// <summary>
        /// 获取连线列表
        /// </summary>
        /// <param name="checkCallback">检查函数，如果函数返回true则加入列表</param>
        /// <param name="state">用户自己定义使用的对象</param>
        public void QueryConnections(List<NetServerConnection> list, CheckValueCallback<NetServerConnection> checkCallback, object state)
        {
            // A null list makes the call do nothing, and a null callback adds every connection.
            // The callback runs under the reader lock, so a callback that adds or removes
            // connections would block until the 10-second timeout.
            if (list != null)
            {
                this.connLock.AcquireReaderLock(10 * 1000);
                try
                {
                    foreach (var pair in this.connList)
                    {
                        if (checkCallback == null || checkCallback(pair.Value, state)) list.Add(pair.Value);
                    }
                }
                finally
                {
                    this.connLock.ReleaseReaderLock();
                }
            }
        }

        /// <summary>
        /// 获取连线列表
        /// </summary>
        /// <param name="checkCallback">检查函数，如果函数返回true则加入列表</param>
        /// <param name="state">用户自己定义使用的对象</param>
        /// <returns></returns>
        public IList<NetServerConnection> QueryConnections(CheckValueCallback<NetServerConnection> checkCallback, object state)
        {
            // Returns a new list; later changes to the server's connections do not alter it.
            List<NetServerConnection> list = new List<NetServerConnection>();
            this.QueryConnections(list, checkCallback, state);
            return list;
        }
    }

}
