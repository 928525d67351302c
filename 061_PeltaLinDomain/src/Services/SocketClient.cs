/*
 * Keeps one TCP connection to a list of servers and runs a login session over it. BeginConnect
 * picks a server and starts an asynchronous connect. AsyncConnectCallback then either moves on
 * through the list with growing back-off or, on success, starts the receive loop, the 30-second
 * heartbeat timer and the login request. SendManualAuth creates a random 16-byte session key and
 * sends it RSA-encrypted; every later frame is AES-encrypted with that key, and ProcessReceive
 * decrypts, gunzips and dispatches incoming frames by command. New-notify frames and the
 * heartbeat's 180-second check trigger paged sync requests, gated by m_isFetching and
 * m_isContinueFetch. CloseClientSocket tears the socket down and reconnects unless shutting down,
 * and Dispose sets m_Stoped so the wait loops give up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using PeltaLin.Core;
using System.Threading;
using FenlaTra.Constant;
using FenlaTra.Entity;
using FenlaTra.Tcp;
using FenlaTra.Util;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// Connect callbacks, receive completions and the heartbeat timer run on pool threads and share
    /// these fields; only the server list and the close check are taken under locks.
    /// </summary>
    public class SocketClient : IDisposable
    {
        /// <summary>
        /// Set to 0 on every BeginConnect and close, and to the server-assigned id after a
        /// successful login; FetchNotify sends it and OnNewNotify drops notifications for any other
        /// id.
        /// </summary>
        public int UserId { get; set; }
        public LoginMode CurrentMode { get { return m_LoginMode; } }
        #region
        private static readonly ILogger logger = InstanceFactory.GetObject<ILogger>();
        #endregion

        public event StatusUpdateHandler StatusUpdateHandler;
        public event INotifyHandler NotifyHandler;

        /// <summary>
        /// Read only in CloseClientSocket; the failure path of AsyncConnectCallback keeps retrying
        /// whatever this holds.
        /// </summary>
        private bool m_bAutoReconnect = false; // 是否开启自动重连
        /// <summary>
        /// Servers are tried in list order, wrapping modulo the count; reads and writes happen
        /// under lock(m_ServerList).
        /// </summary>
        private List<ServerInfo> m_ServerList;
        /// <summary>
        /// May run past the end of the list and is reduced modulo the count before use, e.g. 3 with
        /// three servers becomes 0.
        /// </summary>
        private int m_iServerIndex;
        private Socket m_Socket;
        /// <summary>
        /// Index of the server whose connect last succeeded, or -1; the next BeginConnect or failed
        /// connect starts from it once and resets it to -1.
        /// </summary>
        private int m_iRightIndex;
        /// <summary>
        /// Reset to 0 on each successful connect and incremented atomically per non-heartbeat
        /// frame, so the first frame sent (the login) carries 1.
        /// </summary>
        private int m_iSequence;
        /// <summary>
        /// Counts full passes through the list without a successful connect; each pass adds a wait
        /// of round × 2 seconds, capped at 200 rounds (400 s).
        /// </summary>
        private int m_iRound = 0;

        /// <summary>
        /// Holds received bytes until a whole frame is present; replaced on each successful connect
        /// so a partial frame from the old connection is never parsed.
        /// </summary>
        ByteBuffer m_ReceiveBuffer;
        /// <summary>
        /// Each receive lands in this 4096-byte array and is copied into m_ReceiveBuffer, so a
        /// larger frame is assembled over several receives.
        /// </summary>
        private byte[] m_AsyncBuffer;
        /// <summary>
        /// Null until the first SendManualAuth; while null, SendData falls back to RSA and
        /// ProcessReceive throws on any frame.
        /// </summary>
        private byte[] m_SessionKey;
        /// <summary>
        /// Created once in StartHeartBeat, re-armed there on each connect and login, and paused
        /// with Change(Infinite) on close or a failed heartbeat send.
        /// </summary>
        private System.Threading.Timer m_HeartTimer;

        /// <summary>
        /// Extra delay between failed connects, in ms: 0 after a success, 1000 after the first
        /// failure, then doubled after each wait up to 30000 (1000, 2000, 4000, 8000, 16000,
        /// 30000).
        /// </summary>
        private int m_ReconnectWait = 0;
        private int m_HeartBeatCount = 0;

        //心跳时间
        private DateTime m_LastNotifyTime = DateTime.Now;
        /// <summary>
        /// Time of the last heartbeat reply; HeartBeatProc closes the connection when it is more
        /// than 120 s old.
        /// </summary>
        private DateTime m_LastHeartBeatTime = DateTime.Now;

        // 正在重连中
        private bool m_isClosing = false;

        /// <summary>
        /// Set only by Dispose; volatile so sleeping connect loops and Wait see it without a lock.
        /// </summary>
        private volatile bool m_Stoped;
        /// <summary>
        /// 1 while a sync request is outstanding; changed from 0 to 1 by CompareExchange before
        /// FetchNotify, and cleared when a sync response arrives or a connect succeeds.
        /// </summary>
        private int m_isFetching;
        /// <summary>
        /// Set to 1 when a fetch was triggered while another was outstanding; OnSyncResponse
        /// consumes it and fetches again.
        /// </summary>
        private int m_isContinueFetch;
        /// <summary>
        /// Created on the first successful connect and reused across reconnects; disposed only by a
        /// shutdown close.
        /// </summary>
        private SocketAsyncEventArgs m_SocketAsyncEventArgs;

        /// <summary>
        /// Notifications with sub-tables go to the Fast handler when IsNotify is set and to the
        /// Slow one otherwise; both are started in Init and stopped in Dispose.
        /// </summary>
        public DetailNotifyDataHandler FastDetailNotifyHandler;
        public DetailNotifyDataHandler SlowDetailNotifyHandler;

        private string m_Username;
        private string m_Password;
        private ulong m_ClientVersion;
        private byte m_Platform;
        private LoginMode m_LoginMode;
        private string m_DeviceNumber;

        /// <summary>
        /// Starts with no servers and no credentials, so Init and AddServer (or AddServerList) must
        /// run before BeginConnect can succeed.
        /// </summary>
        public SocketClient(bool autoReconnect = true)
        {
            m_iRightIndex = -1;
            m_iServerIndex = -1;
            m_ServerList = new List<ServerInfo>();
            m_bAutoReconnect = autoReconnect;
            m_iSequence = 0;
            m_AsyncBuffer = new byte[4096];
            m_ReceiveBuffer = new ByteBuffer();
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
        /// Returns the password from Init or UpdatePassword unchanged.
        /// </summary>
        public string GetCurrentToken()
        {
            return m_Password;
        }

        /// <summary>
        /// Returns false for a port outside 0..65535 or an empty address; duplicates are accepted
        /// and the address is not resolved here.
        /// </summary>
        public bool AddServer(string address, int port)
        {
            if (port < 0 || port > 65535)
            {
                return false;
            }
            if (String.IsNullOrEmpty(address))
            {
                return false;
            }

            lock (m_ServerList)
            {
                m_ServerList.Add(new ServerInfo { Address = address, Port = port });
            }

            return true;
        }

        public bool AddServerList(List<ServerInfo> serverList)
        {
            lock (m_ServerList)
            {
                // Builds a new list holding the old entries followed by the new ones, so indexes
                // already in use still point at the same servers.
                m_ServerList = m_ServerList.Concat(serverList).ToList();
            }
            return true;
        }

        /// <summary>
        /// Clearing while a connect retry loop runs makes that loop stop with its empty-list
        /// message.
        /// </summary>
        public void ClearServerList()
        {
            lock (m_ServerList)
            {
                m_ServerList.Clear();
            }
        }

        /// <summary>
        /// Stores the login data used by SendManualAuth and starts the Fast handler with true and
        /// the Slow handler with false.
        /// </summary>
        public void Init(string user, string password, ulong version, byte platform, string deviceNumber, LoginMode mode = LoginMode.POS_MODE)
        {
            m_Username = user;
            m_Password = password;
            m_ClientVersion = version;
            m_Platform = platform;
            m_LoginMode = mode;
            m_DeviceNumber = deviceNumber;
            FastDetailNotifyHandler.Start(true);
            SlowDetailNotifyHandler.Start(false);
        }

        /// <summary>
        /// Only SendManualAuth reads these fields, so the change takes effect at the next login and
        /// does not reconnect.
        /// </summary>
        public void UpdatePassword(string user, string password, LoginMode mode)
        {
            m_Username = user;
            m_Password = password;
            m_LoginMode = mode;
        }

        /// <summary>
        /// Each call adds the handler to all three delegates, so registering the same handler twice
        /// makes it run twice per notification.
        /// </summary>
        public void SetNotifyCallback(INotifyHandler handler)
        {
            NotifyHandler += handler;
            FastDetailNotifyHandler.NotifyHandler += handler;
            SlowDetailNotifyHandler.NotifyHandler += handler;
        }

        /// <summary>
        /// Returns true once a BeginConnect call has started without throwing; whether the connect
        /// worked is decided in AsyncConnectCallback. Returns false for an empty list, a socket
        /// that is still connected, an empty username, or Dispose during the retry loop.
        /// </summary>
        public bool BeginConnect()
        {
            lock (m_ServerList)
            {
                if (m_ServerList.Count == 0)
                {
                    logger.Info("服务器列表为空，无法连接.");
                    return false;
                }
            }

            // A socket left behind by a close or a failed connect is disposed, and a new one is
            // created below.
            if (m_Socket != null)
            {
                if (m_Socket.Connected)
                {
                    logger.Info("连接状态为TRUE，无法重复连接.");
                    return false;
                }
                m_Socket.Dispose();
                m_Socket = null;
            }

            // 检查用户合法性
            if (String.IsNullOrEmpty(m_Username))
            {
                logger.Info("用户名为空，无法连接.");
                return false;
            }

            m_Socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

            // Starts from the server that last worked: with three servers where index 2 connected
            // before, the reconnect tries 2 first.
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
            UserId = 0;

            bool bBeginSucceed = false;
            ServerInfo server = null;
            // When BeginConnect throws synchronously, waits 1 s and moves to the next index; the
            // loop only ends when a connect starts, the list empties or Dispose sets m_Stoped.
            while (true)
            {
                lock (m_ServerList)
                {
                    if (m_ServerList.Count == 0)
                    {
                        logger.Info("服务器列表为空，无法连接.");
                        return false;
                    }
                    // The modulo also covers a list that shrank since the index was set.
                    m_iServerIndex %= m_ServerList.Count;
                    server = m_ServerList[m_iServerIndex];
                }

                try
                {
                    // The index travels as the async state; the callback stores it in
                    // m_iRightIndex if the connect succeeds.
                    IAsyncResult result = m_Socket.BeginConnect(server.Address, server.Port, AsyncConnectCallback, m_iServerIndex);
                    bBeginSucceed = true;
                }
                catch
                {
                    this.Wait(1000);
                    if (m_Stoped)
                    {
                        logger.Info("停止了，退出发起连接例程.");
                        return false;
                    }
                    ++m_iServerIndex;
                    continue;
                }

                break;
            }

            return bBeginSucceed;
        }

        /// <summary>
        /// Runs on a thread-pool thread. On failure it chooses the next server, backs off and
        /// starts another connect that calls back here (after Dispose it stops); on success it resets
        /// per-connection state, starts receiving and sends the login.
        /// </summary>
        private void AsyncConnectCallback(IAsyncResult ar)
        {
            // Index of the server this connect was started for.
            int nIdx = (int)ar.AsyncState;
            if (!ar.IsCompleted)
            {
                logger.Info("ar.IsCompleted == false");
            }
            else
            {
                try
                {
                    // Exceptions are only logged; success or failure is read afterwards from
                    // m_Socket.Connected.
                    m_Socket.EndConnect(ar);
                }
                catch (System.Net.Sockets.SocketException e)
                {
                    logger.Error("EndConnect SocketException", e);
                }
                catch (Exception e)
                {
                    logger.Error("EndConnect SocketException", e);
                }

                logger.Info(string.Format("连接回调完成,index = {0}, connect = {1}, 客户端UTC时间:{2}", nIdx, m_Socket.Connected, DateTime.UtcNow));
                // A connect that completes after Dispose is closed here instead of logging in.
                if (m_Stoped)
                {
                    logger.Info("停止，关闭连接并退出.");
                    m_Socket.Close();
                    return;
                }
                // The failure path picks the next server, waits, and starts a new connect that
                // calls back into this method, so retries continue as a chain of callbacks rather
                // than a loop.
                if (!m_Socket.Connected)
                {
                    // 在连接上的其他server kick，避免后续重连时重新用第压根就没连上的Server列表第一位重新连接
                    int iLoopIndex = -1;
                    // If an earlier connection had succeeded, its server is retried first, without
                    // advancing the index or adding the round wait.
                    if (m_iRightIndex != -1)
                    {
                        iLoopIndex = m_iRightIndex;
                        m_iRightIndex = -1;
                    }
                    else
                    {
                        // Wrapping back to 0 means a whole pass failed.
                        lock (m_ServerList)
                            if (m_ServerList.Count > 0)
                                m_iServerIndex = (m_iServerIndex + 1) % m_ServerList.Count;
                        // Example: on round 1 the wait is 2000 ms (four 500 ms slices in Wait), on
                        // round 5 it is 10 s, and from round 200 on it is 400 s.
                        if (m_iServerIndex == 0)
                        {
                            ++m_iRound;
                            // The error is logged once, exactly when round 200 is reached.
                            if (m_iRound == 200)
                            {
                                logger.Error(String.Format("重试了 {0} 次列表，仍然连接不上服务器", m_iRound));
                            }
                            Wait(Math.Min(m_iRound, 200) * 1000 * 2);
                            if (m_Stoped)
                            {
                                logger.Info("停止，退出连接.");
                                return;
                            }
                        }
                        iLoopIndex = m_iServerIndex;
                    }

                    // 连接某台到最后都没连上，导致continue后会比较密集的重连
                    if (m_ReconnectWait > 0)
                    {
                        Wait(m_ReconnectWait);
                        if (m_Stoped)
                        {
                            logger.Info("停止，退出连接2.");
                            return;
                        }
                        m_ReconnectWait <<= 1;
                        if (m_ReconnectWait > 30000)
                            m_ReconnectWait = 30000;
                    }
                    else
                        m_ReconnectWait = 1000; // init

                    while (true)
                    {
                        ServerInfo server = null;
                        lock (m_ServerList)
                        {
                            if (m_ServerList.Count == 0)
                            {
                                logger.Info("列表为空，退出连接3.");
                                return;
                            }
                            iLoopIndex %= m_ServerList.Count;
                            m_iServerIndex = iLoopIndex;
                            server = m_ServerList[iLoopIndex];
                        }

                        try
                        {
                            // The socket whose connect failed is disposed, and a fresh one is used
                            // for the next attempt.
                            m_Socket.Dispose();
                            m_Socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                            m_Socket.BeginConnect(server.Address, server.Port, AsyncConnectCallback, iLoopIndex);
                        }
                        catch
                        {
                            // A synchronous throw moves to the next index and waits the current
                            // back-off before trying it.
                            ++iLoopIndex;
                            Wait(m_ReconnectWait);
                            if (m_Stoped)
                            {
                                logger.Info("停止，退出连接4.");
                                return;
                            }
                            continue;
                        }

                        break;
                    }
                }
                else
                {
                    // Success path. RemoteEndPoint is read defensively, so the status handler may
                    // receive a null endpoint.
                    IPEndPoint ep = null;
                    try
                    {
                        ep = m_Socket.RemoteEndPoint as IPEndPoint;
                    }
                    catch(Exception ex)
                    {
                        logger.Info("获取远程地址异常" + ex.ToString());
                    }
                    // AccessSuccess is raised before receiving starts and before the login is
                    // sent.
                    CallStatusUpdate(SocketStatusEnum.AccessSuccess, ep, null);
                    // Remembered so the next BeginConnect or failed connect starts from this
                    // server.
                    m_iRightIndex = nIdx;
                    m_ReconnectWait = 0;
                    m_iSequence = 0;
                    m_ReceiveBuffer = new ByteBuffer();
                    // Clearing m_isClosing lets SendData and CloseClientSocket work again on the
                    // new socket.
                    m_isClosing = false;
                    m_isFetching = 0;
                    m_isContinueFetch = 0;
                    // The event args are reused across connects, so Completed is hooked only when
                    // they are first created and IO_Completed runs once per completion.
                    if (m_SocketAsyncEventArgs == null)
                    {
                        SocketAsyncEventArgs socketAsyncEventArgs = new SocketAsyncEventArgs();
                        socketAsyncEventArgs.SetBuffer(m_AsyncBuffer, 0, m_AsyncBuffer.Length);
                        socketAsyncEventArgs.Completed += IO_Completed;
                        m_SocketAsyncEventArgs = socketAsyncEventArgs;
                    }

                    bool async = true;
                    try
                    {
                        // When the receive completes synchronously, ProcessReceive runs here; if
                        // it returns false, the connection has been closed and the login below is
                        // skipped.
                        if (!m_Socket.ReceiveAsync(m_SocketAsyncEventArgs))
                        {
                            async = ProcessReceive(m_SocketAsyncEventArgs);
                        }
                    }
                    catch (Exception ex)
                    {
                        logger.Info("AsyncConnectCallback 发起接收数据未知异常", ex);
                        CloseClientSocket();
                        return;
                    }

                    // The first tick comes after 30 s, and the reply timeout counts from now.
                    StartHeartBeat(true);

                    // The login goes out only after a receive has been posted, so the reply finds
                    // a pending receive.
                    if (async)
                    {
                        SendManualAuth();
                    }
                }
            }
        }


        /// <summary>
        /// Each frame starts with a 4-byte big-endian total length that includes the header, whose
        /// size comes from Marshal.SizeOf(TcpHeader). Returns true when the next receive was posted
        /// asynchronously and false when the connection was closed. A synchronous completion
        /// recurses into this method.
        /// </summary>
        bool ProcessReceive(SocketAsyncEventArgs e)
        {
            // Zero bytes means the peer closed the connection.
            if (e.BytesTransferred <= 0 || e.SocketError != SocketError.Success)
            {
                // 可能是非正常关闭
                logger.Info("错误的SOCKET接收状态，关闭连接");
                CloseClientSocket();
                return false;
            }

            ByteBuffer recvBuffer = m_ReceiveBuffer;
            recvBuffer.AddBytes(e.Buffer, e.Offset, e.BytesTransferred);
            int nHeaderSize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(TcpHeader));
            while (recvBuffer.Length >= nHeaderSize)
            {
                // The length is stored in network order: the bytes 00 00 00 40 give 64, and the
                // frame is handled only once 64 bytes are buffered.
                int nLeftOrder = BitConverter.ToInt32(recvBuffer.Buffer, 0);
                int nTotalLen = IPAddress.NetworkToHostOrder(nLeftOrder);
                // A length smaller than the header cannot be a valid frame, so the connection is
                // closed.
                if (nTotalLen < nHeaderSize)
                {
                    logger.Info(string.Format("接收包长度错误: {0}，关闭连接", nTotalLen));
                    CloseClientSocket();
                    return false;
                }
                // A partial frame stays in the buffer until later receives complete it.
                if (nTotalLen > recvBuffer.Length)
                {
                    break; // to keep receiving
                }
                byte[] bytes = recvBuffer.ReadBytes(nTotalLen);
                TcpHeader tcpHeader;
                byte[] body = TcpPack.UnpackHeader(bytes, out tcpHeader);

                //后续包需要解密
                if (m_SessionKey == null)
                {
                    throw new Exception("预料之外的解密错误，没有KEY");
                }

                byte[] deCryptBtyes = null;
                byte[] uncBytes = null;
                // Frames without a payload, such as heartbeat replies, are dispatched without
                // decryption.
                if (body != null)
                {
                    try
                    {
                        // Decrypting and then uncompressing reverses SendData's
                        // compress-then-encrypt order.
                        deCryptBtyes = EncryptUtil.AesDecrypt(body, m_SessionKey);
                        uncBytes = EncryptUtil.GZipUncompress(deCryptBtyes);
                    }
                    catch (Exception ex)
                    {
                        logger.Info("解密接收数据未知异常", ex);
                        CloseClientSocket();
                        return false;
                    }

                    body = uncBytes;
                }

                // Commands not listed here are dropped silently, and both sync response kinds
                // share one handler.
                switch (tcpHeader.Command)
                {
                    case (int)TcpCommand.HEARTBEAT_RESPONSE:
                        // The header's sequence field carries the server's timestamp here.
                        OnHeartBeatResponse(tcpHeader.Sequence);
                        break;

                    case (int)TcpCommand.MANUAL_AUTH_RESPONSE:
                        OnManualAuthResponse(ref tcpHeader, body);
                        break;

                    case (int)TcpCommand.SYNC_RESPONSE:
                        OnSyncResponse(ref tcpHeader, body);
                        break;
                    case (int)TcpCommand.PAGE_SYNC_RESPONSE:
                        OnSyncResponse(ref tcpHeader, body);
                        break;

                    case (int)TcpCommand.NEW_NOTIFY:
                        OnNewNotify(ref tcpHeader, body);
                        break;

                    case (int)TcpCommand.ERROR_NOTIFY:
                        OnErrorNotify(ref tcpHeader, body);
                        break;

                    case (int)TcpCommand.POPUP_WINDOW_NOTIFY:
                        OnPopupWindowNotify(ref tcpHeader, body);
                        break;
                }
            }

            // After all complete frames are handled, the next receive is posted; an
            // ObjectDisposedException from a socket closed elsewhere is only logged and yields
            // true.
            try
            {
                if (!m_Socket.ReceiveAsync(e))
                {
                    return ProcessReceive(e);
                }
            }
            catch (SocketException ex)
            {
                logger.Info("发起接收数据异常", ex);
                CloseClientSocket();
                return false;
            }
            catch (ObjectDisposedException ex)
            {
                logger.Info("接收数据异常", ex);
            }
            catch (Exception ex)
            {
                logger.Info("发起接收数据未知异常", ex);
                CloseClientSocket();
                return false;
            }

            return true;
        }

        void OnHeartBeatResponse(int timeStamp)
        {
            // Refreshes the value HeartBeatProc compares against its 120-second limit.
            m_LastHeartBeatTime = DateTime.Now;
            DateTime remoteTime = DateTimeUtil.TimeStampToDateTime(timeStamp);
            logger.Info(string.Format("收到心跳回包, 服务器UTC时间:{0},客户端UTC时间:{1}", remoteTime, DateTime.UtcNow));
        }

        //独享式定时器，忽略当前发送和接受操作
        private void HeartBeatProc(object state)
        {
            ++m_HeartBeatCount;
            if (!m_Socket.Connected)
            {
                logger.Info("无连接，不发送心跳, 关闭准备重连");
                CloseClientSocket();
                return;
            }

            if ((DateTime.Now - m_LastHeartBeatTime).TotalSeconds > 120)
            {
                logger.Info("心跳包长时间没有回复, 关闭准备重连.");
                CloseClientSocket();
                return;
            }

            var gap = DateTime.Now - m_LastNotifyTime;
            if (gap.TotalSeconds >= 180)
            {
                logger.Info(String.Format("超时主动拉取{1}, 客户端UTC时间:{0}", DateTime.UtcNow, gap.TotalSeconds));
                // Same gate as OnNewNotify: a fetch starts only when none is outstanding,
                // otherwise a follow-up is flagged.
                if (System.Threading.Interlocked.CompareExchange(ref m_isFetching, 1, 0) == 0)
                {
                    FetchNotify();
                }
                else
                {
                    m_isContinueFetch = 1;
                }
            }

            // Heartbeats carry no body and use sequence 0.
            bool ret = SendData(TcpCommand.HEARTBEAT_REQUEST, null);
            if (!ret)
            {
                m_HeartTimer.Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
            }
            logger.Info(String.Format("发送心跳, 客户端UTC时间:{0}, suc = {1}", DateTime.UtcNow, ret));
        }

        void StartHeartBeat(bool preStart)
        {
            // Called with true on connect and with false after login; both calls reset the reply
            // time, and preStart is only logged.
            m_HeartBeatCount = 0;
            m_LastHeartBeatTime = DateTime.Now;
            logger.Info(String.Format("启动心跳定时器, 客户端UTC时间:{0}, preStart: {1}", DateTime.UtcNow, preStart));

            if (m_HeartTimer != null)
            {
                m_HeartTimer.Change(30000, 30000);
            }
            else
            {
                m_HeartTimer = new System.Threading.Timer(new System.Threading.TimerCallback(HeartBeatProc), 0, 30000, 30000);
            }
        }

        private void CallStatusUpdate(SocketStatusEnum status, object data, object obj)
        {
            // The third argument is ignored, and the handler runs on the calling thread (receive,
            // connect or timer).
            StatusUpdateHandler?.Invoke(status, data);
        }

        private void OnErrorNotify(ref TcpHeader tcpHeader, byte[] data)
        {
            // Error notifications are only logged; they change no connection or login state.
            FenlaTra.Entity.ErrorNotify error = StructHelper.BytesToObject<FenlaTra.Entity.ErrorNotify>(data);
            if (error == null)
            {
                logger.Info("收到的错误通知对象为空，不处理.");
                return;
            }

            logger.Error(string.Format("服务端下发错误通知: UserId: {0}, Command: {1}, Code: {2}, Message: {3}",
                error.UserId,
                error.Command,
                error.ErrorCode,
                error.ErrorMessage));
        }

        private void OnPopupWindowNotify(ref TcpHeader tcpHeader, byte[] data)
        {
            FenlaTra.Entity.PopupWindowNotify notifyPop = StructHelper.BytesToObject<FenlaTra.Entity.PopupWindowNotify>(data);
            if (notifyPop == null)
            {
                logger.Info("收到的弹窗对象为空，不处理.");
                return;
            }

            // The dialog handler is resolved again for every popup, so a registration made later
            // is picked up.
            var syncDialogHandler = InstanceFactory.Current.GetInstance<PeltaLin.Domain.Services.ISyncDialogHander>();
            if (syncDialogHandler != null)
            {
                syncDialogHandler.Popup(notifyPop);
            }
            else
            {
                logger.Error(String.Format("GlobalProperty.SHOWBULLETIN 为null, message = {0}", notifyPop.Message));
            }
        }

        /// <summary>
        /// Sends the cached local stamps with the current UserId as a paged sync request. It sets
        /// m_LastNotifyTime when the request is sent, so the heartbeat's 180-second limit counts
        /// from the last fetch, not from the last notification.
        /// </summary>
        private void FetchNotify(int messageType = 0)
        {
            m_LastNotifyTime = DateTime.Now;
            List<FenlaTra.Entity.NotifyStamp> stamps = StampManage.GetLocalStamps();
            FenlaTra.Entity.SyncRequest req = new SyncRequest();
            req.UserId = UserId;
            req.LocalStamp = stamps;
            req.SyncMessageType = messageType;
            SendData(TcpCommand.PAGE_SYNC_REQUEST, req);
            logger.Info(string.Format("拉取通知 {0}, 时间 {1}", messageType, DateTime.UtcNow));
        }

        private void OnNewNotify(ref TcpHeader tcpHeader, byte[] data)
        {
            FenlaTra.Entity.NewNotify newNotify = StructHelper.BytesToObject<FenlaTra.Entity.NewNotify>(data);
            if (newNotify == null)
            {
                logger.Info("收到的新通知对象为空，不处理.");
                return;
            }

            logger.Info(string.Format("收到新通知 {0}, 时间 {1}", newNotify.MessageType, newNotify.NotifyTime));

            // not this user
            if (newNotify.UserId != UserId)
            {
                logger.Error(String.Format("客户端UTC时间:{0}, 通知消息错误:{1} != {2}", DateTime.UtcNow, newNotify.UserId, UserId));
                return;
            }

            if (System.Threading.Interlocked.CompareExchange(ref m_isFetching, 1, 0) == 0)
            {
                FetchNotify(newNotify.MessageType);
            }
            else
            {
                m_isContinueFetch = 1;
            }
        }

        private void OnSyncResponse(ref TcpHeader tcpHeader, byte[] data)
        {
            // Cleared first, so the early returns below still allow the next fetch.
            m_isFetching = 0;

            FenlaTra.Entity.SyncResponse resp = StructHelper.BytesToObject<FenlaTra.Entity.SyncResponse>(data);
            if (resp == null)
            {
                logger.Info("收到的SyncResponse为空，不处理.");
                return;
            }

            if (resp.BaseResp.Code != 0)
            {
                logger.Error(String.Format("客户端UTC时间:{0}, 同步消息响应:{1},{2}", DateTime.UtcNow, resp.BaseResp.Code, resp.BaseResp.Message));
                return;
            }

            string notifyContent = resp.Notify?.MessageContent;
            logger.Info(string.Format("拉取通知响应 {0}, 时间 {1}", notifyContent, DateTime.UtcNow));
            // Stamps are saved before the notification is dispatched, even when it is filtered out
            // below.
            StampManage.SetLocalStamps(resp.CurrentStamp);
            if (resp.Notify == null)
            {
                logger.Info("resp.Notify == NULL.");
            }
            else
            {
                NotifyRecordsManage.SaveNotifyMessage(resp.Notify);
                // ClientType 0 is dispatched; a nonzero value is dispatched only if it includes
                // the PC_TOUCH bit, e.g. a value with only other bits is saved but not shown.
                if (resp.Notify.ClientType != 0 && (resp.Notify.ClientType & (long)PlatformEnum.PC_TOUCH) == 0)
                {
                    logger.Info("resp.Notify.ClientType & PlatformEnum.PC_TOUCH == 0.");
                }
                else if (resp.Notify.HasSubTable)
                {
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
                            // Each subscriber is invoked separately and asynchronously, so a slow
                            // handler does not hold up the receive thread or the other handlers.
                            h.BeginInvoke(resp.Notify, ar =>
                            {
                                h.EndInvoke(ar);
                            }, null);
                        }
                    }
                }
            }

            // Another fetch follows if the server reports more pages (NextMessageType not -1) or a
            // trigger arrived meanwhile. When NextMessageType is not -1, the CompareExchange is
            // skipped, so the flag is cleared on the next line. In the second case the request
            // carries -1 as its message type.
            if (resp.NextMessageType != -1 || System.Threading.Interlocked.CompareExchange(ref m_isContinueFetch, 0, 1) == 1)
            {
                m_isContinueFetch = 0;
                if (System.Threading.Interlocked.CompareExchange(ref m_isFetching, 1, 0) == 0)
                {
                    FetchNotify(resp.NextMessageType);
                }
            }
        }


        /// <summary>
        /// On success it stores the server's UserId and restarts the heartbeat timing; on failure
        /// it only raises ManualAuthFailed and leaves the connection open. The token is masked in
        /// the log.
        /// </summary>
        private void OnManualAuthResponse(ref TcpHeader tcpHeader, byte[] data)
        {
            FenlaTra.Entity.ManualAuthResponse resp = StructHelper.BytesToObject<FenlaTra.Entity.ManualAuthResponse>(data);
            if (resp == null)
            {
                logger.Info("ManualAuthResponse == NULL.");
                return;
            }

            if (resp.BaseResp.Code == 0)
            {
                UserId = resp.UserId;
                StartHeartBeat(false);
                CallStatusUpdate(SocketStatusEnum.ManualAuthSucceed, null, null);
            }
            else
            {
                logger.Error(String.Format("登录服务器失败, 客户端UTC时间:{0}, 错误原因: {1}, {2}, Account: {3}, Token: {4}, Device: {5}, GlobalDevice: {6}", DateTime.UtcNow, resp.BaseResp.Code, resp.BaseResp.Message, m_Username, "******", m_DeviceNumber, PeltaLin.Domain.Objects.PosClientContext.DeviceId));
                CallStatusUpdate(SocketStatusEnum.ManualAuthFailed, null, null);
            }

        }
        #region 接收相关


        /// <summary>
        /// Runs on a pool thread; ProcessReceive has already posted the next receive, so its result
        /// is not needed here.
        /// </summary>
        private void IO_Completed(object sender, SocketAsyncEventArgs e)
        {
            // determine which type of operation just completed and call the associated handler
            switch (e.LastOperation)
            {
                case SocketAsyncOperation.Receive:
                    ProcessReceive(e);
                    break;

                default:
                    throw new ArgumentException("The last operation completed on the socket was not a receive");
            }
        }

        /// <summary>
        /// Closes the socket once: only the first caller passes the m_isClosing guard, though a later
        /// shutdown still closes the socket of the pending reconnect. Without shutdown it reconnects
        /// at once on the calling thread; with shutdown it also releases the receive event args.
        /// </summary>
        public void CloseClientSocket(bool shutdown = false)
        {
            if (m_Socket == null)
            {
                logger.Info("关闭, m_Socket == null.");
                return;
            }

            // Only the first caller on a socket passes this check; m_isClosing stays true until a
            // connect succeeds.
            lock (m_Socket)
            {
                if (m_isClosing)
                {
                    // On shutdown the socket of the pending reconnect is closed too.
                    if (shutdown)
                    {
                        m_Socket.Close();
                    }
                    logger.Info("正在重连中，取消本次重连操作");
                    return;
                }
                m_isClosing = true;
            }

            logger.Info("连接断开了，准备自动重连");
            try
            {
                // The send side is shut down before Close, and a failure here (e.g. already
                // disconnected) does not stop the close.
                m_Socket.Shutdown(SocketShutdown.Send);
            }
            catch (Exception ex)
            {
                logger.Info("关闭异常", ex);
            }

            m_Socket.Close();
            m_Socket.Dispose();
            // Cleared so notifications for the old login are dropped until the next login sets it.
            UserId = 0;
            if (m_HeartTimer != null)
            {
                m_HeartTimer.Change(Timeout.Infinite, Timeout.Infinite);
            }

            if (!shutdown)
            {
                logger.Info("关闭, 准备重连.");
                // BeginConnect can sleep 1 s per synchronous failure in its loop, holding the
                // calling receive or timer thread until a connect starts.
                if (m_bAutoReconnect && !BeginConnect())
                {
                    logger.Info("发起重连失败.");
                }
            }
            else
            {
                if (m_SocketAsyncEventArgs != null)
                {
                    m_SocketAsyncEventArgs.Dispose();
                    m_SocketAsyncEventArgs = null;
                }
                logger.Info("关闭, 退出进程.");
            }
        }

        #endregion

        #region 发送相关

        private bool SendManualAuth()
        {
            // A new key is created for each login and replaces the old one; replies from then on
            // decrypt with it.
            byte[] sessionKey = new byte[16];
            using (RNGCryptoServiceProvider rnd = new RNGCryptoServiceProvider())
            {
                rnd.GetBytes(sessionKey);
            }
            m_SessionKey = sessionKey;

            FenlaTra.Entity.ManualAuthRequest manualAuth = new FenlaTra.Entity.ManualAuthRequest()
            {
                Username = m_Username,
                Password = m_Password,
                ClientVersion = m_ClientVersion,
                Platform = m_Platform,
                LoginUtc = DateTime.UtcNow,
                SessionKey = sessionKey,
                Device = DeviceInfo.GetCurrentDevice(),
                DeviceNumber = m_DeviceNumber,
                Mode = m_LoginMode
            };

            // RSA is forced so the session key itself travels under the public key.
            return this.SendData(TcpCommand.MANUAL_AUTH_REQUEST, manualAuth, true);
        }

        /// <summary>
        /// Serialises data to JSON, encodes it as UTF-8, gzips it, encrypts it with RSA or AES,
        /// prefixes the header with a sequence number and sends it synchronously. Returns false
        /// while closing, on a compression or encryption failure, on a send exception, or on a
        /// short send.
        /// </summary>
        public bool SendData(TcpCommand command, object data, bool rsa = false)
        {
            if (m_isClosing)
            {
                logger.Info("正在重连中，不允许发送消息.");
                return false;
            }

            // 序列化和压缩
            byte[] body = null;
            if (data != null)
            {
                string json = JsonConvert.SerializeObject(data);
                byte[] zipBytes = EncryptUtil.GZipCompress(Encoding.UTF8.GetBytes(json));
                if (zipBytes == null)
                {
                    logger.Error(String.Format("压缩数据 {0} 失败", command));
                    return false;
                }

                //使用RSA加密
                if (rsa || m_SessionKey == null)
                {
                    body = EncryptUtil.RSAEncrypt(zipBytes, "<RSAKeyValue><Modulus>w4bpWTnP0gHDVDjaq1cXPFsl4Ayxtl+fmvhJMqMgsSM55CKM9GHeNs80tSn9vkaIdkCI9NYxVi36O2EL7+/5N1KeYdGUkmoZFLAqfgSJLYwQM3N1H12pgQKTDYpmWmK2Su1Hz4I90bYXcc9uBawLTFN5v4lLLVwWuc87bWnp4/8=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>");
                }
                else
                {
                    body = EncryptUtil.AesEncrypt(zipBytes, m_SessionKey);
                }

                if (body == null)
                {
                    logger.Error(String.Format("加密数据 {0} 失败", command));
                    return false;
                }
            }

            // 生成包头并发送
            var sequence = 0;
            //记录心跳不记录内部Sequence
            if (command != TcpCommand.HEARTBEAT_REQUEST)
            {
                sequence = IncrementSequence();
            }
            byte[] pack = TcpPack.PackHeader(command, sequence, body);
            var len = 0;
            try
            {
                len = m_Socket.Send(pack);
            }
            catch (System.ObjectDisposedException e)
            {
                logger.Error(String.Format("连接已断开, 发送Socket消息失败."), e);
                return false;
            }
            catch (System.Net.Sockets.SocketException e)
            {
                logger.Error(String.Format("发送Socket消息失败."), e);
                return false;
            }

            // A partial send counts as failure, and the rest of the packet is not retried.
            if (len != pack.Length)
            {
                logger.Error(String.Format("发送数据 {0} 失败, {1} != {2}", data, len, pack.Length));
                return false;
            }
            return true;
        }
        #endregion

        private int IncrementSequence()
        {
            // Atomic, so the timer and receive threads never get the same number.
            return System.Threading.Interlocked.Increment(ref m_iSequence);
        }

        /// <summary>
        /// Sleeps in 500 ms slices and checks m_Stoped before each one, so Dispose interrupts
        /// within about 500 ms. Remainders are dropped: Wait(1200) sleeps 1000 ms and Wait(400)
        /// returns at once.
        /// </summary>
        private void Wait(long millSeconds)
        {
            for (long i = 0; i < millSeconds / 500; ++i)
            {
                if (m_Stoped)
                    return;
                System.Threading.Thread.Sleep(500);
            }
        }

        public void Dispose()
        {
            // Set first so connect callbacks and waits exit instead of reconnecting, then the
            // socket is closed with shutdown so no new connect starts.
            m_Stoped = true;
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
