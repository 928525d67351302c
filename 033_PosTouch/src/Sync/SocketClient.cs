/*
 * Keeps one TCP connection open to one server from a list. When a connect fails it moves through
 * the list with growing waits, and it reconnects whenever the link drops. After a connect it
 * starts an asynchronous receive loop and a 30-second heartbeat timer, then sends a login request
 * carrying a new random 16-byte session key, encrypted with an embedded RSA public key; later
 * payloads in both directions are JSON, GZip-compressed and AES-encrypted with that key. Received
 * bytes are buffered, split into length-prefixed packets and dispatched by command, and push
 * notices lead to pull requests guarded by interlocked flags. A username must be set through Init
 * or UpdatePassword before BeginConnect, and Dispose sets the stop flag that ends every wait and
 * retry loop.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Net;
using System.Threading;
using PeltaLin.Infrastructure.Data.Log;
using System.Runtime.InteropServices;
using FenlaTra.Entity;
using FenlaTra.Util;
using FenlaTra.Constant;

namespace PosTouch.Sync
{
    /// <summary>
    /// Runs on caller threads, on thread-pool connect and receive callbacks, and on the timer
    /// thread. Shared state is coordinated through the server-list lock, the Interlocked fetch
    /// flags, the closing flag and the volatile stop flag.
    /// </summary>
    public class SocketClient : IDisposable
    {
        /// <summary>
        /// When false, CloseClientSocket tears the connection down without calling BeginConnect, so
        /// the client stays disconnected.
        /// </summary>
        private bool m_bAutoReconnect;
        /// <summary>
        /// 服务器列表
        /// </summary>
        private List<FenlaTra.Tcp.ServerInfo> m_ServerList;
        /// <summary>
        /// 当前连接的服务器索引
        /// </summary>
        private int m_iServerIndex;
        /// <summary>
        /// SOCKET
        /// </summary>
        private Socket m_Socket;
        /// <summary>
        /// 当前连接轮次
        /// </summary>
        private int m_iRound;

        /// <summary>
        /// 最后连接成功的索引
        /// </summary>
        private int m_iRightIndex;
        /// <summary>
        /// 当前消息序列号
        /// </summary>
        private int m_iSequence;
        /// <summary>
        /// 通用消息接收缓冲区
        /// </summary>
        private FenlaTra.Util.ByteBuffer m_ReceiveBuffer;
        /// <summary>
        /// 异步消息缓冲区
        /// </summary>
        private byte[] m_AsyncBuffer;
        /// <summary>
        /// 消息随机密码
        /// </summary>
        private byte[] m_SessionKey;
        /// <summary>
        /// 心跳定时器
        /// </summary>
        private Timer m_HeartTimer;
        /// <summary>
        /// 重连等待时间
        /// </summary>
        private int m_ReconnectWait;
        /// <summary>
        /// 心跳包计数
        /// </summary>
        private int m_HeartBeatCount;
        /// <summary>
        /// Refreshed each time FetchNotify runs. HeartBeatProc starts a pull once 180 seconds have
        /// passed since then.
        /// </summary>
        private DateTime m_LastNotifyTime;
        /// <summary>
        /// Set when a heartbeat reply arrives and when the timer is (re)started. HeartBeatProc
        /// closes the connection if more than 120 seconds pass without an update.
        /// </summary>
        private DateTime m_LastHeartBeatTime;
        /// <summary>
        /// 正在关闭
        /// </summary>
        private bool m_isClosing;
        /// <summary>
        /// Volatile because Dispose writes it on one thread while Wait and the connect callbacks
        /// poll it on others.
        /// </summary>
        private volatile bool m_Stoped;

        /// <summary>
        /// Holds 0 or 1. CompareExchange from 0 to 1 lets only one sync request be in flight; it is
        /// cleared by a sync response or by a new connection.
        /// </summary>
        private int m_isFetching;
        /// <summary>
        /// Set to 1 when a pull was wanted while another was still in flight. OnSyncResponse
        /// consumes it to send one more request.
        /// </summary>
        private int m_isContinueFetch;


        #region Receive

        /// <summary>
        /// One instance is reused across reconnects and bound to m_AsyncBuffer. It is created on
        /// the first successful connect and disposed only by a shutdown close.
        /// </summary>
        private System.Net.Sockets.SocketAsyncEventArgs m_SocketAsyncEventArgs;

        #endregion

        
        /// <summary>
        /// Raised with Connect (data is the remote IPEndPoint, possibly null), Auth or AuthFailed,
        /// synchronously on the thread that detected the change.
        /// </summary>
        public event StatusUpdateHandler StatusUpdateHandler;
        /// <summary>
        /// Gets notifications that have no sub-table; each subscriber is invoked separately and
        /// asynchronously by OnSyncResponse.
        /// </summary>
        public event INotifyHandler NotifyHandler;
        /// <summary>
        /// 快速详情通知处理类
        /// </summary>
        public DetailNotifyDataHandler FastDetailNotifyHandler;
        /// <summary>
        /// Notifications with a sub-table are queued here when IsNotify is false; the fast handler
        /// receives those with IsNotify true.
        /// </summary>
        public DetailNotifyDataHandler SlowDetailNotifyHandler;

        /// <summary>
        /// Zero until a successful login response and reset to zero on every connect attempt and
        /// close. Push notices for any other id are discarded.
        /// </summary>
        public int UserId { get; set; }
        /// <summary>
        /// The login fields are read only by SendManualAuth, so they are resent on every connect,
        /// and changes apply from the next login on.
        /// </summary>
        private string m_Username;
        private string m_Password;
        private ulong m_ClientVersion;
        private byte m_Platform;
        private LoginMode m_LoginMode;
        private string m_DeviceNumber;

        /// <summary>
        /// Both indexes start at -1, meaning no server has been tried or has succeeded yet. The
        /// session key stays null until the first login request.
        /// </summary>
        public SocketClient(bool autoReconnect = true)
        {
            m_iRightIndex = -1;
            m_iServerIndex = -1;

            m_ServerList = new List<FenlaTra.Tcp.ServerInfo>();
            m_bAutoReconnect = autoReconnect;
            m_iSequence = 0;
            // Each asynchronous receive fills at most 4096 bytes; larger packets are assembled
            // across receives in m_ReceiveBuffer.
            m_AsyncBuffer = new byte[4096];
            m_ReceiveBuffer = new FenlaTra.Util.ByteBuffer();
            m_ReconnectWait = 0;
            m_HeartBeatCount = 0;
            m_LastNotifyTime = DateTime.Now;
            m_LastHeartBeatTime = DateTime.Now;
            m_isClosing = false;

            FastDetailNotifyHandler = new DetailNotifyDataHandler();
            SlowDetailNotifyHandler = new DetailNotifyDataHandler();
            m_Stoped = false;

            m_isFetching = 0;
            m_isContinueFetch = 0;
            m_SocketAsyncEventArgs = null;
        }

        /// <summary>
        /// 添加服务器
        /// </summary>
        /// <param name="address"></param>
        /// <param name="port"></param>
        /// <returns></returns>
        public bool AddServer(string address, int port)
        {
            //检查端口号
            if (port < 0 || port > 65535)
            {
                // Ports 0 through 65535 are accepted. Duplicate entries are not checked, and the
                // address is resolved only when a connect starts.
                return false;
            }

            //检查域名地址
            if (string.IsNullOrEmpty(address))
            {
                return false;
            }

            // Entries are appended in order, and connect attempts walk them in this order starting
            // at index 0.
            lock (m_ServerList)
            {
                FenlaTra.Tcp.ServerInfo server = new FenlaTra.Tcp.ServerInfo();
                server.Address = address;
                server.Port = port;
                m_ServerList.Add(server);
            }

            return true;
        }

        public bool AddServerList(List<FenlaTra.Tcp.ServerInfo> serverList)
        {
            // Concat builds a new list and replaces the field's reference. A null argument makes
            // Concat throw an ArgumentNullException.
            lock (m_ServerList)
            {
                m_ServerList = m_ServerList.Concat(serverList).ToList();
            }
            return true;
        }

        /// <summary>
        /// Once the list is empty, BeginConnect and the retry loop in AsyncConnectCallback log and
        /// give up instead of retrying.
        /// </summary>
        public void ClearServerList()
        {
            lock (m_ServerList)
            {
                m_ServerList.Clear();
            }
        }

        /// <summary>
        /// Starts both detail handlers here so that they are running before OnSyncResponse queues
        /// any notification to them.
        /// </summary>
        public void Init(string user, string password, ulong version, byte platform, string deviceNumber, LoginMode mode = LoginMode.TouchMode)
        {
            this.m_Username = user;
            this.m_Password = password;
            this.m_ClientVersion = version;
            this.m_Platform = platform;
            this.m_LoginMode = mode;
            this.m_DeviceNumber = deviceNumber;
            FastDetailNotifyHandler.Start(true);
            SlowDetailNotifyHandler.Start(false);
        }

        /// <summary>
        /// Only changes what the next login request carries; the current session keeps its login.
        /// </summary>
        public void UpdatePassword(string user, string password, LoginMode mode)
        {
            this.m_Username = user;
            this.m_Password = password;
            m_LoginMode = mode;
        }

        public LoginMode CurrentMode => m_LoginMode;


        /// <summary>
        /// The same handler is added to this client and to both detail handlers, so calling this
        /// twice delivers each notification twice.
        /// </summary>
        public void SetNotifyCallback(INotifyHandler handler)
        {
            NotifyHandler += handler;
            FastDetailNotifyHandler.NotifyHandler += handler;
            SlowDetailNotifyHandler.NotifyHandler += handler;
        }


        /// <summary>
        /// 发起连接
        /// </summary>
        public bool BeginConnect()
        {
            // Returns true only when an asynchronous connect was started; the outcome arrives
            // later in AsyncConnectCallback.
            bool ret = false;
            lock (m_ServerList)
            {
                if (m_ServerList.Count == 0)
                {
                    LoggerFactory.GetLogger().Info("服务器列表为空，无法连接.");
                    return false;
                }
            }
            

            // Refuses while a socket is still connected; a leftover disconnected socket is
            // disposed and replaced.
            if (m_Socket != null)
            {
                if (m_Socket.Connected)
                {
                    LoggerFactory.GetLogger().Info("连接状态为TRUE，无法重复连接.");
                    return false;
                }
                m_Socket.Dispose();
                m_Socket = null;
            }

            if (string.IsNullOrEmpty(this.m_Username))
            {
                LoggerFactory.GetLogger().Info("用户名为空，无法连接.");
                return false;
            }

            m_Socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

            // Starts from the server that last worked, if one is recorded, and clears that record
            // so it is used only once.
            if (m_iRightIndex != -1)
            {
                m_iServerIndex = m_iRightIndex;
                m_iRightIndex = -1;
            }
            else
            {
                m_iServerIndex = 0;
            }
            m_iRound = 0;

            // The user id is unknown until the login response for this connection arrives.
            UserId = 0;
            ret = false;

            // If BeginConnect throws synchronously, the loop waits about one second and tries the
            // next server. It repeats with no round limit until an attempt starts, the list
            // empties or the stop flag is set.
            do
            {
                FenlaTra.Tcp.ServerInfo server = null;

                lock (m_ServerList)
                {
                    if (m_ServerList.Count == 0)
                    {
                        LoggerFactory.GetLogger().Info("服务器列表为空，无法连接.");
                        return false;
                    }
                    // The modulo keeps the index valid if the list shrank; for example, index 3
                    // with two servers becomes 1.
                    m_iServerIndex = m_iServerIndex % m_ServerList.Count;
                    server = m_ServerList[m_iServerIndex];
                }

                try
                {
                    // The server index travels as AsyncState so that the callback can record which
                    // server answered.
                    m_Socket.BeginConnect(server.Address, server.Port, AsyncConnectCallback, m_iServerIndex);
                    ret = true;
                    break;
                }
                catch
                {
                    Wait(1000);
                    if (m_Stoped)
                    {
                        LoggerFactory.GetLogger().Info("停止了，退出发起连接例程.");
                        return false;
                    }
                    m_iServerIndex++;
                    continue;
                }
            } while (true);

            return ret;
        }

        /// <summary>
        /// Runs on a thread-pool thread. On failure it picks the next server and starts another
        /// connect that comes back here; on success it resets per-connection state, starts
        /// receiving and the heartbeat, and sends the login.
        /// </summary>
        private void AsyncConnectCallback(IAsyncResult ar)
        {
            int index = (int)ar.AsyncState;
            if (ar.IsCompleted == false)
            {
                LoggerFactory.GetLogger().Info($"ar.IsCompleted == false");
                return;
            }

            try
            {
                // Connect errors are only logged; the Connected property checked below decides
                // between success and retry.
                m_Socket.EndConnect(ar);
            }
            catch (System.Net.Sockets.SocketException e)
            {
                LoggerFactory.GetLogger().Error($"EndConnect SocketException", e);
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().Error($"EndConnect SocketException", e);
            }

            LoggerFactory.GetLogger().Info($"连接回调完成,index = {index}, connect = {m_Socket.Connected}, 客户端UTC时间:{DateTime.UtcNow}");

            // After Dispose the socket is closed even when this connect succeeded, so no session
            // is started.
            if (m_Stoped)
            {
                LoggerFactory.GetLogger().Info("停止，关闭连接并退出.");
                m_Socket.Close();
                return;
            }


            // In the failure branch, a recorded good server is retried once; otherwise the index
            // moves to the next server in the list.
            if (m_Socket.Connected == false)
            {
                int nextIndex = -1;

                if (m_iRightIndex != -1)
                {
                    nextIndex = m_iRightIndex;
                    m_iRightIndex = -1;
                }
                else
                {
                    lock (m_ServerList)
                    {
                        if (m_ServerList.Count > 0)
                            m_iServerIndex = (m_iServerIndex + 1) % m_ServerList.Count;
                    }
                    // Wrapping back to index 0 marks a full pass over the list. The pause grows by
                    // 2 seconds per pass: pass 3 waits 6000 ms, and from pass 200 on it stays at
                    // 400000 ms, with one error logged at pass 200.
                    if (m_iServerIndex == 0)
                    {
                        m_iRound++;
                        if (m_iRound == 200)
                        {
                            LoggerFactory.GetLogger().Error($"重试了 {m_iRound} 次列表，仍然连接不上服务器");
                        }
                        Wait(Math.Min(m_iRound, 200) * 2000);
                        if (m_Stoped)
                        {
                            LoggerFactory.GetLogger().Info("停止，退出连接.");
                            return;
                        }
                    }
                    nextIndex = m_iServerIndex;
                }

                // Per-attempt backoff: the first failure sets 1000 ms without waiting. Later
                // failures wait 1000, 2000, 4000 and so on, doubling each time, until 16000
                // doubles to 32000 and is capped at 30000. A successful connect resets it to 0.
                if (m_ReconnectWait > 0)
                {
                    Wait(m_ReconnectWait);
                    if (m_Stoped)
                    {
                        LoggerFactory.GetLogger().Info("停止，退出连接2.");
                        return;
                    }
                    m_ReconnectWait <<= 1;
                    if (m_ReconnectWait > 30 * 1000)
                        m_ReconnectWait = 30 * 1000;
                }
                else
                {
                    m_ReconnectWait = 1 * 1000;
                }

                // Each attempt disposes the failed socket and creates a new one before starting
                // the next asynchronous connect.
                do
                {
                    FenlaTra.Tcp.ServerInfo server = null;
                    lock (m_ServerList)
                    {
                        if (m_ServerList.Count == 0)
                        {
                            LoggerFactory.GetLogger().Info("列表为空，退出连接3.");
                            return;
                        }
                        nextIndex = nextIndex % m_ServerList.Count;
                        m_iServerIndex = nextIndex;
                        server = m_ServerList[nextIndex];
                    }
                    try
                    {
                        m_Socket.Dispose();
                        m_Socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                        m_Socket.BeginConnect(server.Address, server.Port, AsyncConnectCallback, nextIndex);
                    }
                    catch
                    {
                        // A synchronous throw moves on to the next server after the current
                        // backoff wait.
                        nextIndex++;
                        Wait(m_ReconnectWait);
                        if (m_Stoped)
                        {
                            LoggerFactory.GetLogger().Info("停止，退出连接4.");
                            return;
                        }
                        continue;
                    }
                    break;
                } while (true);
                // Control ends here; the new attempt, if started, continues in a fresh callback.
                return;
            }

            // Reading the remote endpoint can throw; the Connect status is then raised with a null
            // endpoint.
            IPEndPoint endpoint = null;
            try
            {
                endpoint = m_Socket.RemoteEndPoint as IPEndPoint;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().Info($"获取远程地址异常" + ex.ToString());
            }
            CallStatusUpdate(FenlaTra.Constant.SocketStatusEnum.Connect, endpoint, null);
            // Records the server that answered and resets the backoff, the sequence (the first
            // numbered packet gets 1), the receive buffer, the closing flag and the fetch flags.
            // This drops partial bytes from the old connection and unlocks SendData again.
            m_iRightIndex = index;
            m_ReconnectWait = 0;
            m_iSequence = 0;
            m_ReceiveBuffer = new ByteBuffer();
            m_isClosing = false;
            m_isFetching = 0;
            m_isContinueFetch = 0;

            // The event args are created once and re-bound to the same buffer and IO_Completed
            // handler for every later connection.
            if (m_SocketAsyncEventArgs == null)
            {
                System.Net.Sockets.SocketAsyncEventArgs newAsyncEvent = new System.Net.Sockets.SocketAsyncEventArgs();
                newAsyncEvent.SetBuffer(m_AsyncBuffer, 0, m_AsyncBuffer.Length);
                newAsyncEvent.Completed += new System.EventHandler<System.Net.Sockets.SocketAsyncEventArgs>(IO_Completed);
                m_SocketAsyncEventArgs = newAsyncEvent;
            }

            // ReceiveAsync returns false when it completed synchronously, and then Completed is
            // not raised, so the data is processed inline. A false result from ProcessReceive
            // means the connection was closed, and the login is then skipped.
            bool bSendManualAuth = true;

            //基于异步模式开始接收数据
            try
            {
                if (!m_Socket.ReceiveAsync(m_SocketAsyncEventArgs))
                {
                    bSendManualAuth = ProcessReceive(m_SocketAsyncEventArgs);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().Info($"AsyncConnectCallback 发起接收数据未知异常", ex);
                CloseClientSocket(false);
                return;
            }

            // Heartbeats start before the login reply; OnManualAuthResponse restarts the timer
            // once login succeeds.
            StartHeartBeat(true);

            //发送手动认证包
            if (bSendManualAuth)
            {
                SendManualAuth();
            }
        }

        /// <summary>
        /// 解析收到的消息
        /// </summary>
        /// <param name="e"></param>
        private bool ProcessReceive(System.Net.Sockets.SocketAsyncEventArgs e)
        {
            // Zero bytes means the peer closed the stream. Either case closes with reconnect.
            if (e.BytesTransferred <= 0 || e.SocketError != SocketError.Success)
            {
                LoggerFactory.GetLogger().Info($"错误的SOCKET接收状态，关闭连接");
                CloseClientSocket();
                return false;
            }

            FenlaTra.Util.ByteBuffer buffer = m_ReceiveBuffer;
            // A single receive may hold part of a packet or several packets, so bytes accumulate
            // here until complete packets can be cut off.
            buffer.AddBytes(e.Buffer, e.Offset, e.BytesTransferred);
            int headerLength = Marshal.SizeOf(typeof(FenlaTra.Tcp.TcpHeader));

            while (buffer.Length >= headerLength)
            {
                // The first four bytes are the total packet length including the header, in
                // network byte order; for example, 00 00 00 30 gives 48 bytes.
                int dataLength = IPAddress.NetworkToHostOrder(BitConverter.ToInt32(buffer.Buffer, 0));

                // A length shorter than the header cannot frame a packet, so the stream is
                // abandoned and the client reconnects.
                if (dataLength < headerLength)
                {
                    LoggerFactory.GetLogger().Info($"数据包长度无效 {dataLength}，关闭连接");
                    CloseClientSocket(false);
                    return false;
                }

                // The incomplete tail stays in the buffer and is completed by the next receive.
                if (dataLength > buffer.Length)
                {
                    //数据包尚未接收完整
                    break;
                }

                FenlaTra.Tcp.TcpHeader tcpHeader;
                // The loop reads each length from offset 0, so it depends on ReadBytes removing
                // the packet from the front of the buffer.
                byte[] data = FenlaTra.Tcp.TcpPack.UnpackHeader(buffer.ReadBytes(dataLength), out tcpHeader);

                // This exception is not caught here and propagates to whoever called
                // ProcessReceive.
                if (m_SessionKey == null)
                {
                    throw new Exception("预料之外的解密错误，没有KEY");
                }
                byte[] decrptData = null;
                // A null body, as in a packet made of only a header, skips decryption and reaches
                // its handler as null.
                if (data != null)
                {
                    try
                    {
                        // Reverses SendData's AES step: AES-decrypt with the session key, then
                        // GZip-uncompress.
                        decrptData = EncryptUtil.GZipUncompress(EncryptUtil.AesDecrypt(data, m_SessionKey));
                    }
                    catch (Exception ex)
                    {
                        LoggerFactory.GetLogger().Info($"解密接收数据未知异常", ex);
                        CloseClientSocket(false);
                        return false;
                    }
                    data = decrptData;
                }

                // Commands not listed here are ignored after decryption. Both sync response
                // commands go to the same handler.
                switch (tcpHeader.Command)
                {
                    case FenlaTra.Constant.TcpConstant.HEART_BEAT_RESPONSE:
                        // For heartbeat replies the header's sequence field is read as a
                        // timestamp.
                        OnHeartBeatResponse(tcpHeader.Sequence);
                        break;
                    case FenlaTra.Constant.TcpConstant.MANUAL_AUTH_RESPONSE:
                        OnManualAuthResponse(ref tcpHeader, data);
                        break;
                    case FenlaTra.Constant.TcpConstant.SYNC_REQ_RESPONSE:
                        OnSyncResponse(ref tcpHeader, data);
                        break;
                    case FenlaTra.Constant.TcpConstant.SYNC_REQ_NEW_RESPONSE:
                        OnSyncResponse(ref tcpHeader, data);
                        break;
                    case FenlaTra.Constant.TcpConstant.NOTIFY_NEW:
                        OnNewNotify(ref tcpHeader, data);
                        break;
                    case FenlaTra.Constant.TcpConstant.ERROR_NOTIFY:
                        OnErrorNotify(ref tcpHeader, data);
                        break;
                    case FenlaTra.Constant.TcpConstant.POPWINDOW_NOTIFY:
                        OnPopupWindowNotify(ref tcpHeader, data);
                        break;
                }
            }


            // Re-arms the receive. A synchronous completion is processed by a recursive call; a
            // pending one resumes in IO_Completed.
            try
            {
                if (!m_Socket.ReceiveAsync(e))
                {
                    return ProcessReceive(e);
                }
            }
            catch (SocketException ex)
            {
                LoggerFactory.GetLogger().Info(string.Format("发起接收数据异常"), ex);
                CloseClientSocket(false);
                return false;
            }
            catch (ObjectDisposedException ex)
            {
                // A disposed socket means another path already closed it, so no second close or
                // reconnect is started.
                LoggerFactory.GetLogger().Info(string.Format("接收数据异常"), ex);
                return true;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().Info($"发起接收数据未知异常", ex);
                CloseClientSocket(false);
                return false;
            }
            // True means the receive loop is still armed and the connection is usable.
            return true;
        }

        private void OnHeartBeatResponse(int timeStamp)
        {
            // This timestamp is what HeartBeatProc's 120-second check compares against.
            m_LastHeartBeatTime = DateTime.Now;
            DateTime time = DateTimeUtil.TimeStampToDateTime(timeStamp);
            LoggerFactory.GetLogger().Info($"收到心跳回包, 服务器UTC时间:{time},客户端UTC时间:{DateTime.UtcNow}");
        }

        /// <summary>
        /// Timer callback, every 30 seconds. With the 120-second limit and a last reply at 0 s, the
        /// tick at 120 s passes (not greater than 120) and the tick at 150 s closes the connection.
        /// </summary>
        private void HeartBeatProc(object state)
        {
            m_HeartBeatCount++;
            if (m_Socket.Connected == false)
            {
                LoggerFactory.GetLogger().Info("无连接，不发送心跳, 关闭准备重连");
                CloseClientSocket(false);
                return;
            }

            //120秒没有回复心跳包就认为连接断开，尝试重连
            TimeSpan span = DateTime.Now - m_LastHeartBeatTime;
            if (span.TotalSeconds > 120)
            {
                LoggerFactory.GetLogger().Info($"心跳包长时间没有回复, 关闭准备重连.");
                CloseClientSocket(false);
                return;
            }

            //180秒没有收到推送通知，发起主动拉取数据
            TimeSpan notifySpan = DateTime.Now - m_LastNotifyTime;
            if (notifySpan.TotalSeconds >= 180)
            {
                LoggerFactory.GetLogger().Info($"超时主动拉取{notifySpan.TotalSeconds}, 客户端UTC时间:{DateTime.UtcNow}");
                // Only one pull may be in flight; if one is pending, the continue flag asks
                // OnSyncResponse to pull again afterwards.
                if (Interlocked.CompareExchange(ref m_isFetching, 1, 0) == 0)
                {
                    FetchNotify();
                }
                else
                {
                    m_isContinueFetch = 1;
                }
            }
            // Heartbeats carry no body and use sequence 0.
            bool suc = SendData(FenlaTra.Constant.TcpConstant.HEART_BEAT, null);
            if (suc == false)
            {
                // The timer is paused when a send fails; StartHeartBeat restarts it on the next
                // connect or login.
                m_HeartTimer.Change(Timeout.Infinite, Timeout.Infinite);
            }
            LoggerFactory.GetLogger().Info($"发送心跳, 客户端UTC时间:{DateTime.UtcNow}, suc = {suc}");
        }

        private void StartHeartBeat(bool preStart)
        {
            // Resetting the reply time starts a new 120-second window, so a stale time from an
            // earlier connection cannot trigger an immediate close.
            m_HeartBeatCount = 0;
            m_LastHeartBeatTime = DateTime.Now;
            LoggerFactory.GetLogger().Info($"启动心跳定时器, 客户端UTC时间:{DateTime.UtcNow}, preStart: {preStart}");
            if (m_HeartTimer != null)
            {
                // An existing timer is reused and re-armed so that its first tick comes 30 seconds
                // from now.
                m_HeartTimer.Change(30000, 30000);
            }
            else
            {
                m_HeartTimer = new Timer(HeartBeatProc, 0, 30000, 30 * 1000);
            }
        }

        private void CallStatusUpdate(SocketStatusEnum status, object data, object obj)
        {
            // Invokes subscribers synchronously on the calling thread, often a socket or timer
            // thread; nothing happens without subscribers.
            if (StatusUpdateHandler != null)
            {
                StatusUpdateHandler(status, data);
            }
        }

        private void OnErrorNotify(ref FenlaTra.Tcp.TcpHeader tcpHeader, byte[] data)
        {
            // Server error notices are only logged; the connection and state are left unchanged.
            ErrorNotify notify = StructHelper.BytesToObject<ErrorNotify>(data);
            if (notify == null)
            {
                LoggerFactory.GetLogger().Info($"收到的错误通知对象为空，不处理.");
                return;
            }
            LoggerFactory.GetLogger().Error($"服务端下发错误通知: UserId: {notify.UserId}, Command: {notify.Command}, Code: {notify.ErrorCode}, Message: {notify.ErrorMessage}");
        }

        private void OnPopupWindowNotify(ref FenlaTra.Tcp.TcpHeader tcpHeader, byte[] data)
        {
            var notify = StructHelper.BytesToObject<PopupWindowNotify>(data);
            if (notify == null)
            {
                LoggerFactory.GetLogger().Info($"收到的弹窗对象为空，不处理.");
                return;
            }
            // The popup is wrapped in a one-item list and handed to the global message-window
            // callback with the arguments 300 and 100.
            List<PopupMessage> popupList = new List<PopupMessage>();
            PopupMessage popupMessage = new PopupMessage()
            {
                title = notify.Title,
                message = notify.Message,
                url = notify.Url
            };
            popupList.Add(popupMessage);
            if (GlobalProperty.SHOWBULLETIN != null)
            {
                GlobalProperty.SHOWMSGWIN(popupList, 300, 100);
            }
            else
            {
                LoggerFactory.GetLogger().Error($"GlobalProperty.SHOWBULLETIN 为null, message = {notify.Message}");
            }
        }

        private void FetchNotify(int messageType = 0)
        {
            // Stamped before sending, so the 180-second pull timer restarts even if the send
            // fails.
            m_LastNotifyTime = DateTime.Now;
            // Sends the locally stored stamps so the server can return what is newer. The fetching
            // flag stays 1 until a sync response or a reconnect clears it.
            List<FenlaTra.Entity.NotifyStamp> localStamps = StampManage.GetLocalStamps();
            FenlaTra.Entity.SyncRequest req = new FenlaTra.Entity.SyncRequest();
            req.UserId = UserId;
            req.LocalStamp = localStamps;
            req.SyncMessageType = messageType;
            SendData(FenlaTra.Constant.TcpConstant.SYNC_REQ_NEW, req);
            LoggerFactory.GetLogger().Info($"拉取通知 {messageType}, 时间 {DateTime.UtcNow}");
        }

        private void OnNewNotify(ref FenlaTra.Tcp.TcpHeader tcpHeader, byte[] data)
        {
            // A push notice only announces news; the content is fetched through FetchNotify and
            // arrives in OnSyncResponse.
            FenlaTra.Entity.NewNotify notify = StructHelper.BytesToObject<NewNotify>(data);
            if (notify == null)
            {
                LoggerFactory.GetLogger().Info($"收到的新通知对象为空，不处理.");
                return;
            }
            LoggerFactory.GetLogger().Info($"收到新通知 {notify.MessageType}, 时间 {notify.NotifyTime}");
            // Notices addressed to a different user id, including any that arrive before login
            // sets UserId, are dropped.
            if (notify.UserId != UserId)
            {
                LoggerFactory.GetLogger().Error($"客户端UTC时间:{DateTime.UtcNow}, 通知消息错误:{notify.UserId} != {UserId}");
                return;
            }

            if (Interlocked.CompareExchange(ref m_isFetching, 1, 0) == 0)
            {
                FetchNotify(notify.MessageType);
            }
            else
            {
                m_isContinueFetch = 1;
            }
        }

        private void OnSyncResponse(ref FenlaTra.Tcp.TcpHeader tcpHeader, byte[] data)
        {
            // Cleared first so that a follow-up pull can start from this response or from a new
            // push.
            m_isFetching = 0;
            FenlaTra.Entity.SyncResponse resp = StructHelper.BytesToObject<SyncResponse>(data);
            if (resp == null)
            {
                LoggerFactory.GetLogger().Info($"收到的SyncResponse为空，不处理.");
                return;
            }
            if (resp.BaseResp.Code != 0)
            {
                LoggerFactory.GetLogger().Error($"客户端UTC时间:{DateTime.UtcNow}, 同步消息响应:{resp.BaseResp.Code},{resp.BaseResp.Message}");
                return;
            }
            LoggerFactory.GetLogger().Info($"拉取通知响应 {resp.Notify?.MessageContent}, 时间 {DateTime.UtcNow}");
            //先设置本地时间戳
            StampManage.SetLocalStamps(resp.CurrentStamp);
            
            if (resp.Notify == null)
            {
                LoggerFactory.GetLogger().Info($"resp.Notify == NULL.");
            }
            else
            {
                NotifyRecordsManage.SaveNotifyMessage(resp.Notify);

                // ClientType 0 means the notice is for every client; otherwise the PC_TOUCH bit
                // must be set, or the notice is saved but not dispatched.
                if (resp.Notify.ClientType != 0 && (resp.Notify.ClientType & (long)PlatformEnum.PC_TOUCH) == 0)
                {
                    LoggerFactory.GetLogger().Info($"resp.Notify.ClientType & PlatformEnum.PC_TOUCH == 0.");
                }
                else if (resp.Notify.HasSubTable)
                {
                    //直接通过消息携带的通知类型判断是否先处理总表
                    if (resp.Notify.IsNotify)
                    {
                        FastDetailNotifyHandler.AddTask(resp.Notify);
                    }
                    else
                    {
                        SlowDetailNotifyHandler.AddTask(resp.Notify);
                    }
                }
                else
                {
                    var handler = NotifyHandler;
                    if (handler != null)
                    {
                        foreach (INotifyHandler h in handler.GetInvocationList())
                        {
                            // Each subscriber runs separately on the thread pool so that slow
                            // handlers do not hold up the receive loop; EndInvoke completes each
                            // call.
                            h.BeginInvoke(resp.Notify, ar =>
                            {
                                h.EndInvoke(ar);
                            }, null);
                        }
                    }
                }
            }

            //判断下一个通知类型
            if (resp.NextMessageType != -1 || Interlocked.CompareExchange(ref m_isContinueFetch, 0, 1) == 1)
            {
                m_isContinueFetch = 0;
                if (Interlocked.CompareExchange(ref m_isFetching, 1, 0) == 0)
                {
                    FetchNotify(resp.NextMessageType);
                }
            }
        }

        /// <summary>
        /// 收到手动认证回复
        /// </summary>
        /// <param name="data"></param>
        private void OnManualAuthResponse(ref FenlaTra.Tcp.TcpHeader tcpHeader, byte[] data)
        {
            // On success it stores the user id, restarts the heartbeat window and raises Auth. On
            // failure it raises AuthFailed but leaves the connection open.
            FenlaTra.Entity.ManualAuthResponse resp = StructHelper.BytesToObject<ManualAuthResponse>(data);
            if (resp == null)
            {
                LoggerFactory.GetLogger().Info($"ManualAuthResponse == NULL.");
                return;
            }
            if (resp.BaseResp.Code == 0)
            {
                UserId = resp.UserId;
                StartHeartBeat(false);
                this.CallStatusUpdate(SocketStatusEnum.Auth, null, null);
            }
            else
            {
                LoggerFactory.GetLogger().Error($"登录服务器失败, 客户端UTC时间:{DateTime.UtcNow}");
                this.CallStatusUpdate(SocketStatusEnum.AuthFailed, null, null);
            }
        }

        /// <summary>
        /// 异步接收回调函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void IO_Completed(object sender, System.Net.Sockets.SocketAsyncEventArgs e)
        {
            // These event args are used only for receives, so any other completed operation
            // throws.
            SocketAsyncOperation lastOperation = e.LastOperation;

            if (lastOperation == SocketAsyncOperation.Receive)
            {
                ProcessReceive(e);
            }
            else
            {
                throw new ArgumentException("The last operation completed on the socket was not a receive");
            }
        }

        /// <summary>
        /// 关闭一个实际连接，但是会触发连接函数重新连接
        /// </summary>
        public void CloseClientSocket(bool shutdown = false)
        {
            // Reached from receive errors, heartbeat checks and Dispose, possibly at the same
            // time. The closing flag set under the socket lock makes only the first caller tear
            // down; a later successful connect clears it.
            if (m_Socket == null)
            {
                LoggerFactory.GetLogger().Info($"关闭, m_Socket == null.");
                return;
            }

            lock (m_Socket)
            {
                if (m_isClosing == true)
                {
                    LoggerFactory.GetLogger().Info($"正在重连中，取消本次重连操作");
                    return;
                }
                else
                {
                    m_isClosing = true;
                }
            }

            LoggerFactory.GetLogger().Info($"连接断开了，准备自动重连");

            try
            {
                // Send is shut down first, then the socket is closed; shutdown errors on a broken
                // link are logged and ignored.
                m_Socket.Shutdown(SocketShutdown.Send);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().Info($"关闭异常", ex);
            }
            m_Socket.Close();
            m_Socket.Dispose();
            UserId = 0;

            if (m_HeartTimer != null)
            {
                // Pauses the heartbeat so that ticks do not act on the disposed socket;
                // StartHeartBeat re-arms it.
                m_HeartTimer.Change(Timeout.Infinite, Timeout.Infinite);
            }

            if (!shutdown)
            {
                LoggerFactory.GetLogger().Info($"关闭, 准备重连.");
                // Reconnect starts synchronously on the calling thread. The closing flag stays set
                // until the new connection succeeds, so SendData refuses in the meantime.
                if (m_bAutoReconnect && !this.BeginConnect())
                {
                    LoggerFactory.GetLogger().Info($"发起重连失败.");
                }
            }
            else
            {
                // Only a final shutdown releases the reusable receive args; a reconnect keeps
                // them.
                if (m_SocketAsyncEventArgs != null)
                {
                    m_SocketAsyncEventArgs.Dispose();
                    m_SocketAsyncEventArgs = null;
                }
                LoggerFactory.GetLogger().Info($"关闭, 退出进程.");
            }
        }


        /// <summary>
        /// 发送手动认证包
        /// </summary>
        /// <returns></returns>
        private bool SendManualAuth()
        {
            // A new random 16-byte key is made for every connection and stored before sending, so
            // that replies can be decrypted with it.
            byte[] sessionKey = new byte[16];
            using (System.Security.Cryptography.RNGCryptoServiceProvider rndkey = new System.Security.Cryptography.RNGCryptoServiceProvider())
            {
                rndkey.GetBytes(sessionKey);
            }
            m_SessionKey = sessionKey;

            ManualAuthRequest req = new ManualAuthRequest();
            req.Username = this.m_Username;
            req.Password = this.m_Password;
            req.ClientVersion = this.m_ClientVersion;
            req.Platform = this.m_Platform;
            req.LoginUtc = DateTime.UtcNow;
            req.SessionKey = sessionKey;
            req.Device = DeviceInfo.GetCurrentDevice();
            req.DeviceNumber = m_DeviceNumber;
            req.Mode = m_LoginMode;
            // The login always goes RSA-encrypted, because the server does not yet know the
            // session key.
            return SendData(FenlaTra.Constant.TcpConstant.MANUAL_AUTH_REQUEST, req, true);
        }

        /// <summary>
        /// 发送消息
        /// </summary>
        /// <param name="command"></param>
        /// <param name="data"></param>
        /// <param name="rsa"></param>
        /// <returns></returns>
        public bool SendData(FenlaTra.Constant.TcpCommand command, object data, bool rsa = false)
        {
            // Refuses while a close or reconnect is in progress, so callers receive false rather
            // than an exception.
            if (m_isClosing == true)
            {
                LoggerFactory.GetLogger().Info($"正在重连中，不允许发送消息.");
                return false;
            }
            byte[] encData = null;
            if (data != null)
            {
                // Body pipeline: JSON, UTF-8 bytes, GZip, then RSA when forced or when there is no
                // session key yet, otherwise AES with the session key. A null body sends only the
                // header.
                string str = Newtonsoft.Json.JsonConvert.SerializeObject(data);
                byte[] gzipData = EncryptUtil.GZipCompress(System.Text.Encoding.UTF8.GetBytes(str));
                if (gzipData == null)
                {
                    LoggerFactory.GetLogger().Error($"压缩数据 {str} 失败");
                    return false;
                }

                if (rsa == true || m_SessionKey == null)
                {
                    encData = EncryptUtil.RSAEncrypt(gzipData, "<RSAKeyValue><Modulus>w4bpWTnP0gHDVDjaq1cXPFsl4Ayxtl+fmvhJMqMgsSM55CKM9GHeNs80tSn9vkaIdkCI9NYxVi36O2EL7+/5N1KeYdGUkmoZFLAqfgSJLYwQM3N1H12pgQKTDYpmWmK2Su1Hz4I90bYXcc9uBawLTFN5v4lLLVwWuc87bWnp4/8=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>");
                }
                else
                {
                    encData = EncryptUtil.AesEncrypt(gzipData, m_SessionKey);
                }

                if (encData == null)
                {
                    LoggerFactory.GetLogger().Error($"加密数据 {str} 失败");
                    return false;
                }
            }
            int netSeq = 0;
            // Heartbeats use 0; other commands take the next sequence number, starting from 1
            // after each connect.
            if (command != FenlaTra.Constant.TcpConstant.HEART_BEAT)
            {
                netSeq = IncrementSequence();
            }
            byte[] sendBytes = FenlaTra.Tcp.TcpPack.PackHeader(command, netSeq, encData);

            int sent = 0;
            try
            {
                // A blocking send on the caller's thread; a partial send is treated as failure and
                // is not retried.
                sent = this.m_Socket.Send(sendBytes);
            }
            catch (System.Net.Sockets.SocketException e)
            {
                LoggerFactory.GetLogger().Error($"发送Socket消息失败.", e);
                return false;
            }
            catch (System.ObjectDisposedException e)
            {
                LoggerFactory.GetLogger().Error($"连接已断开, 发送Socket消息失败.", e);
                return false;
            }


            if (sent != sendBytes.Length)
            {
                LoggerFactory.GetLogger().Error($"发送数据 {data} 失败, {sent} != {sendBytes.Length}");
                return false;
            }

            return true;
        }

        /// <summary>
        /// 自增4字节序列号
        /// </summary>
        /// <returns></returns>
        private int IncrementSequence()
        {
            // Interlocked keeps the numbers distinct across threads; past int.MaxValue it wraps to
            // int.MinValue.
            return Interlocked.Increment(ref m_iSequence);
        }

        private void Wait(long millSeconds)
        {
            // Sleeps in 500 ms steps and checks the stop flag between them, rounding down: 1200 ms
            // waits 1000 ms, and anything under 500 ms does not wait.
            for (long i = 0; i < millSeconds / 500; i++)
            {
                if (m_Stoped) break;
                Thread.Sleep(500);
            }
        }
        public void Dispose()
        {
            // Set before closing so that waits and connect callbacks already running exit instead
            // of retrying.
            m_Stoped = true;
            // Passing true closes without reconnecting and releases the receive args.
            CloseClientSocket(true);
            if (m_HeartTimer != null)
            {
                m_HeartTimer.Dispose();
            }
            FastDetailNotifyHandler.Stop();
            SlowDetailNotifyHandler.Stop();
        }
    }


}
