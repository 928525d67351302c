/*
 * Keeps one TCP link to one of a list of host servers, logs in over it and passes host data to its
 * two events. BeginConnect and AsyncConnectCallback walk the server list, waiting longer each
 * round; a successful connect starts the receive loop and sends the login. ProcessReceive splits
 * the stream into packets, decrypts them and dispatches by command: a good login starts the
 * heartbeat timer and requests the initial scene, then notifications drive SYNC fetches that
 * advance a timestamp and id cursor. Sent requests wait by sequence until their reply or a
 * timeout; CloseClientSocket drops the link and reconnects unless shut down.
 */
using Newtonsoft.Json;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.Communication.Common;
using FenlaTra.Tcp;
using FenlaTra.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace PeltaLin.HostExtension.Communication.Extension
{
    public partial class HostClient: IDisposable
    {
        /// <summary>
        /// Shared instance with auto-reconnect on; GetInstance returns it, though the public
        /// constructor allows more instances.
        /// </summary>
        private static HostClient s_HostClient = new HostClient(true);

        public static HostClient GetInstance()
        {
            return s_HostClient;
        }

        private List<ServerInfo> m_ServerList;
        private int m_iServerIndex;
        /// <summary>
        /// Index of the last server that connected, -1 for none; it is tried first on the next
        /// connect.
        /// </summary>
        private int m_iRightIndex;
        private Socket m_Socket;
        private int m_iSequence;
        /// <summary>
        /// Set to 1 while a connect attempt is in flight and taken with Interlocked, so only one
        /// attempt runs at a time.
        /// </summary>
        private int m_iConnecting = 0;

        private ByteBuffer m_ReceiveBuffer;
        private byte[] m_AsyncBuffer;
        /// <summary>
        /// Per-login AES key from SendManualAuth; it decrypts every reply and encrypts requests
        /// sent after the login.
        /// </summary>
        private byte[] m_SessionKey;
        private bool m_bAutoReconnect = false;

        private Timer m_HeartTimer;
        private int m_iRound = 0;
        private int m_ReconnectWait;  //重试连接等待时间            
        private int m_HeartBeatCount; //心跳计数
        private DateTime m_LastNotifyTime; //上一次向服务器拉取数据的时间
        private DateTime m_LastHeartBeatTime; //上一次收到心跳的时间
        private bool m_isClosing;
        private volatile bool m_Stoped;
        /// <summary>
        /// Together these two flags let only one SYNC or INIT_SCENE fetch run at a time and
        /// remember that another fetch is wanted.
        /// </summary>
        private int m_isFetching; //是否正在拉取, 1为是,0为否
        private int m_isContinueFetch; //是否需要继续拉取

        /// <summary>
        /// Outstanding requests by sequence; every access locks the dictionary because the receive,
        /// timer and sending threads all use it.
        /// </summary>
        private Dictionary<int, RequestRecord> m_RequestRecords = new Dictionary<int, RequestRecord>();
        /// <summary>
        /// Sync cursor from the server; MinValue means no initial scene has arrived yet, which
        /// holds back notification-driven fetches.
        /// </summary>
        private DateTime m_SyncTimeStamp = DateTime.MinValue;
        private long m_SyncId = 0;
        private long m_ServerBoot = 0;

        /// <summary>
        /// 主机公钥
        /// </summary>
        private string m_RsaPublicKey;
        private string m_Username;
        private string m_Token;
        private int m_ClientVersion;
        private byte m_Platform;
        private string m_DeviceId;

        public event StatusUpdateHandler StatusUpdateHandler;
        public event NotifyHandler NotifyHandler;

        public HostClient(bool autoReconnect = true)
        {
            m_iRightIndex = -1; //当前连通的服务器的index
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
            m_Stoped = false;
            m_isFetching = 0;
            m_isContinueFetch = 0;
            m_iConnecting = 0;
            m_SyncTimeStamp = DateTime.MinValue;
        }

        /// <summary>
        /// 新增一个服务器地址到server列表，须在BeginConnect之前
        /// </summary>
        /// <param name="address">服务器Ip地址</param>
        /// <param name="port">端口</param>
        /// <returns></returns>
        public bool AddServer(string address, int port)
        {
            // Rejects ports outside 0 to 65535 and empty addresses without changing the list.
            if (port < 0 || port > 65535)
            {
                return false;
            }

            if (string.IsNullOrEmpty(address))
            {
                return false;
            }

            m_ServerList.Add(new ServerInfo()
            {
                Address = address,
                Port = port
            });

            return true;
        }

        /// <summary>
        /// 增加ServerList, 不建议使用，建议不添加任何服务器，提供给mock使用
        /// </summary>
        /// <param name="serverList"></param>
        /// <returns></returns>
        public bool AddServerList(List<ServerInfo> serverList)
        {
            // Concat builds a new list, so the caller's list object is not kept; a null argument
            // throws.
            m_ServerList = m_ServerList.Concat(serverList).ToList();
            return true;
        }

        /// <summary>
        /// 桌台初始化
        /// </summary>
        public void Init(string user, int version, byte platform,
            string deviceId, string token, string rsakey)
        {
            // Must run before BeginConnect: the user name gates connecting, and the key and
            // identity values go into the login request.
            m_Username = user;
            m_ClientVersion = version;
            m_Platform = platform;
            m_DeviceId = deviceId;
            m_Token = token;
            m_RsaPublicKey = rsakey;
        }

        /// <summary>
        /// Returns true once an attempt is started, not once connected; returns false with no
        /// servers, an already connected socket, no user name, a connect already in progress, or
        /// after Dispose.
        /// </summary>
        public bool BeginConnect()
        {
            
            if (m_ServerList.Count == 0)
            {
                return false;
            }

            if (m_Socket != null)
            {
                if (m_Socket.Connected)
                {
                    return false;
                }
            }

            if (string.IsNullOrEmpty(m_Username))
            {
                return false;
            }

            // Only one caller gets past this exchange; AsyncConnectCallback clears the flag when
            // the attempt completes.
            if(Interlocked.CompareExchange(ref m_iConnecting, 1, 0) != 0)
            {
                return false;
            }

            m_Socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

            // Starts with the server that last connected and clears that memory, so a failure
            // falls through to round-robin; otherwise starts at the head of the list.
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

            while (true)
            {
                try
                {
                    // The index travels as the async state so the callback knows which server
                    // answered; if BeginConnect throws at once, the next server is tried after
                    // about one second.
                    IAsyncResult result = m_Socket.BeginConnect(
                        m_ServerList[m_iServerIndex].Address,
                        m_ServerList[m_iServerIndex].Port, 
                        asyncResult => { AsyncConnectCallback(asyncResult); }, m_iServerIndex);
                    return true;
                }
                catch
                {
                    Wait(1000);

                    if (m_Stoped)
                    {
                        return false;
                    }

                    m_iServerIndex = (m_iServerIndex + 1) % m_ServerList.Count;
                }
            }
        }

        /// <summary>
        /// 异步连接回调
        /// </summary>
        /// <param name="ar"></param>
        private void AsyncConnectCallback(IAsyncResult ar)
        {
            int index = (int)ar.AsyncState;
            if (!ar.IsCompleted)
            {
                LogHelper.LogInfo("ar.IsCompleted == false");
                return;
            }

            // Cleared before anything else so the retry below and later BeginConnect calls can
            // take the guard again.
            Interlocked.CompareExchange(ref m_iConnecting, 0, 1);
            try
            {
                // A refused or failed connect shows up here as an exception; which path follows
                // depends only on m_Socket.Connected.
                m_Socket.EndConnect(ar);
            }
            catch(Exception ex)
            {
            }

            LogHelper.LogInfo(string.Format("连接回调完成,index = {0}, connect = {1}, 客户端时间:{2}", index,
                m_Socket.Connected, DateTime.Now));

            if (!m_Socket.Connected)
            {
                int iNextNum = -1;
                // A server that connected before is retried first, and only once, since its index
                // is cleared here.
                if (m_iRightIndex != -1)
                {
                    iNextNum = m_iRightIndex;
                    m_iRightIndex = -1;
                }
                else
                {
                    // Advances round-robin; wrapping back to index 0 means every server failed
                    // once in this round.
                    m_iServerIndex = (m_iServerIndex + 1) % m_ServerList.Count;

                    //当轮询一圈无果之后 重试
                    //if there is no right server after whole list retry
                    if (m_iServerIndex == 0)
                    {
                        m_iRound ++;
                        // After 200 full rounds it logs and gives up without scheduling another
                        // attempt.
                        if (m_iRound == 200)
                        {
                            LogHelper.LogError(string.Format("重试了 {0} 次列表，仍然连接不上服务器", m_iRound));
                            return;
                        }

                        // The pause grows by two seconds per round: in round 3 it waits 6 s here,
                        // then 4 s more below as m_ReconnectWait, before trying index 0 again.
                        Wait(m_iRound * 1000 * 2);
                        if (m_Stoped)
                        {
                            return;
                        }
                    }

                    iNextNum = m_iServerIndex;
                }

                // Between servers within a round the wait is (round + 1) seconds, e.g. 4 s during
                // round 3.
                m_ReconnectWait = (m_iRound + 1) * 1000; //重连等待时间增长

                Wait(m_ReconnectWait);

                // Re-takes the guard; if another BeginConnect already holds it, this retry chain
                // ends and that attempt takes over.
                if (Interlocked.CompareExchange(ref m_iConnecting, 1, 0) != 0)
                {
                    return;
                }

                while (true)
                {
                    try
                    {
                        // The modulo keeps iNextNum in range after the catch below increments it
                        // past the last server.
                        iNextNum = iNextNum % m_ServerList.Count;
                        m_iServerIndex = iNextNum;
                        // Reuses m_Socket for the next attempt and chains back into this callback
                        // with the new index.
                        m_Socket.BeginConnect(
                            m_ServerList[iNextNum].Address,
                            m_ServerList[iNextNum].Port,
                            new AsyncCallback(AsyncConnectCallback), iNextNum);
                        break;
                    }
                    catch
                    {
                        iNextNum++;

                        Wait(m_ReconnectWait);

                        if (m_Stoped)
                        {
                            return;
                        }
                    }
                }
            }
            else
            {
                IPEndPoint ep = null;
                try
                {
                    // The endpoint only informs the CONNECTED status; if reading it throws, null
                    // is reported instead.
                    ep = m_Socket.RemoteEndPoint as IPEndPoint;
                }
                catch (Exception ex)
                {
                    LogHelper.LogInfo("获取远程地址异常" + ex.ToString());
                }

                CallStatusUpdate(StatusConstant.CONNECTED, ep, null);

                // Remembers this server so the next reconnect tries it first.
                m_iRightIndex = index;
                m_ReconnectWait = 0;
                // Sequence numbers restart at 1 on each link, and the fresh buffer drops any
                // partial packet left from the old link.
                m_iSequence = 0;
                m_ReceiveBuffer = new ByteBuffer();

                // Clearing m_isClosing re-enables SendData and lets a later CloseClientSocket tear
                // this link down.
                m_isClosing = false;
                // m_isFetching starts at 1 so notifications before the initial scene reply only
                // set m_isContinueFetch; OnInitResponse then fetches or releases the slot.
                m_isFetching = 1;
                m_isContinueFetch = 0;

                SocketAsyncEventArgs readEv = new SocketAsyncEventArgs();
                // One SocketAsyncEventArgs over the shared 4096-byte buffer is reused for every
                // receive on this link.
                readEv.SetBuffer(m_AsyncBuffer, 0, m_AsyncBuffer.Length);
                readEv.Completed += IO_Completed;
                
                // ReceiveAsync returns false when it finished synchronously and will not raise
                // Completed, so the data is processed inline.
                if (!m_Socket.ReceiveAsync(readEv))
                {
                    ProcessReceive(readEv);
                }

                // The login is sent after the receive is armed, so its reply cannot arrive unread.
                SendManualAuth();
            }
        }

        /// <summary>
        /// Handles one completed receive: appends the bytes, takes out every complete packet,
        /// dispatches it, then arms the next receive with the same args.
        /// </summary>
        private void ProcessReceive(SocketAsyncEventArgs e)
        {
            // Zero bytes means the peer closed the link; that or a socket error ends the link
            // through CloseClientSocket, which may reconnect.
            if (e.BytesTransferred <= 0 || (int)e.SocketError != 0)
            {
                CloseClientSocket();
            }
            else
            {
                ByteBuffer buffer = m_ReceiveBuffer;

                buffer.AddBytes(e.Buffer, e.Offset, e.BytesTransferred);

                // Each packet starts with a fixed TcpHeader whose first four bytes hold the total
                // packet length, header included, in network byte order.
                int headerlen = System.Runtime.InteropServices.Marshal.SizeOf(typeof(TcpHeader));

                while (buffer.Length >= headerlen)
                {
                    // The length is read at offset 0 on every pass, which relies on ReadBytes
                    // removing the packet it returns.
                    int headerIntegrity = BitConverter.ToInt32(buffer.Buffer, 0);
                    int checkLength = IPAddress.NetworkToHostOrder(headerIntegrity);

                    // A length shorter than the header cannot frame a packet and the stream cannot
                    // be realigned, so the link is dropped.
                    if (checkLength < headerlen)
                    {
                        LogHelper.LogError(string.Format("数据包长度无效, length = {0}", checkLength));
                        CloseClientSocket();
                        return;
                    }

                    // Example: a 120-byte packet with only 80 bytes buffered stops the loop; the
                    // rest arrives with a later receive.
                    if (checkLength > buffer.Length)
                    {
                        break;
                    }

                    byte[] packlen = buffer.ReadBytes(checkLength);

                    TcpHeader outHeader;

                    // UnpackHeader splits the packet into the header fields and the encrypted
                    // body, which may be null.
                    byte[] body = TcpPack.UnpackHeader(packlen, out outHeader);

                    if(m_SessionKey == null)
                    {
                        throw new SystemException("预料之外的解密错误，没有KEY");
                    }

                    //解密解压
                    byte[] dec = null;
                    byte[] gzipRet = null;
                    
                    if(body != null)
                    {
                        // Bodies are AES-encrypted with this link's session key over gzip data;
                        // the result is a BaseRequest envelope whose Data is gzipped again.
                        dec = EncryptUtil.AesDecrypt(body, m_SessionKey);
                        gzipRet = EncryptUtil.GZipUncompress(dec);

                        body = gzipRet;

                        if(body!=null)
                        {
                            body = GetBaseData(body);
                        }
                    }

                    RequestRecord record = null;
                    // Heartbeats and sequence-0 packets are unsolicited; every other reply must
                    // match a stored request, which is removed so it cannot also time out.
                    if (outHeader.Command != CommandConstant.HEART_BEAT && outHeader.Sequence != 0)
                    {
                        lock (m_RequestRecords)
                        {  
                            if (m_RequestRecords.TryGetValue(outHeader.Sequence, out record))
                            {
                                m_RequestRecords.Remove(outHeader.Sequence);
                            }
                            else
                            {
                                LogHelper.LogInfo(string.Format("回包在本地请求集合中找不到，可能已超时，丢弃. seq = {0}, command = {1}", outHeader.Sequence, outHeader.Command));
                                // This break leaves the while loop, so later packets already in
                                // the buffer stay there until the next receive is processed.
                                break;
                            }
                        }
                    }

                    // callbackParam hands the caller's object from the send back to the handler,
                    // such as the ActionRequestCallbackData given to SendActionRequest.
                    object callbackParam = null;
                    if(record != null)
                    {
                        callbackParam = record.CallbackData;
                    }

                    // Commands not listed here are read and discarded.
                    switch (outHeader.Command)
                    {
                        case CommandConstant.HEART_BEAT:
                            OnHeartBeatResponse(outHeader.Sequence);
                            break;
                        case CommandConstant.LOGIN:
                            OnManualAuthResponse(ref outHeader, body, callbackParam);
                            break;
                        case CommandConstant.INIT_SCENE:
                           OnInitResponse(ref outHeader, body, callbackParam);
                            break;
                        case CommandConstant.SYNC:
                            OnSyncResponse(ref outHeader, body, callbackParam);
                            break;
                        case CommandConstant.NEW_NOTIFY:
                            OnNewNotify(ref outHeader, body);//收到新通知，就去拉取
                            break;
                        case CommandConstant.ACTION:
                            OnActionResponse(ref outHeader, body, callbackParam);
                            break;
                    }
                }

                try
                {
                    // Re-arms the receive with the same args; a synchronous completion recurses
                    // into this method.
                    if (!m_Socket.ReceiveAsync(e))
                    {
                        ProcessReceive(e);
                    }
                }
                catch (SocketException ex)
                {
                    CloseClientSocket();
                    LogHelper.LogError("接收数据异常" , ex);
                }
            }
        }

        /// <summary>
        /// 收到服务器心跳回包
        /// </summary>
        /// <param name="timeStamp"></param>
        private void OnHeartBeatResponse(int timeStamp)
        {
            // On heartbeat replies the header's Sequence field carries the server timestamp;
            // refreshing m_LastHeartBeatTime keeps HeartBeatProc from closing the link.
            m_LastHeartBeatTime = DateTime.Now;
            DateTime dt = DateTimeUtil.TimeStampToDateTime(timeStamp);

            LogHelper.LogInfo(string.Format(
                "收到心跳回包, 服务器UTC时间:{0},客户端UTC时间:{1}", dt, DateTime.UtcNow));
        }

        /// <summary>
        /// Runs every 30 s on a timer thread: checks link liveness, forces a fetch after 3 minutes
        /// without one, sends a heartbeat and expires stale requests.
        /// </summary>
        private void HeartBeatProc(object state)
        {
            m_HeartBeatCount++;

            if (!m_Socket.Connected)
            {
                return;
            }
            
            // More than 120 s without a heartbeat reply, about four missed 30-second ticks, drops
            // the link, which may then reconnect.
            if((DateTime.Now - m_LastHeartBeatTime).TotalSeconds > 120)
            {
                CloseClientSocket();
                return;
            }

            //如果超过一定时间还未向服务器拉取数据
            TimeSpan notifySpan = DateTime.Now - m_LastNotifyTime;
            // A fetch is forced after 180 s without one; if a fetch is already running, the flag
            // makes its reply fetch again.
            if (notifySpan.TotalSeconds >= 180)
            {
                LogHelper.LogInfo(string.Format("超时主动拉取{1}, 客户端时间:{0}", DateTime.Now, notifySpan.TotalSeconds));
                if(Interlocked.CompareExchange(ref m_isFetching, 1, 0) == 0)
                {
                    FetchNotify();
                }
                else
                {
                    m_isContinueFetch = 1;
                }
            }

            //心跳
            bool isSend = SendData(CommandConstant.HEART_BEAT, 0, null, null);
            // A failed heartbeat send stops the timer; StartHeartBeat re-arms it after the next
            // login.
            if (!isSend)
            {
                m_HeartTimer.Change(Timeout.Infinite, Timeout.Infinite);
            }
            LogHelper.LogInfo(string.Format("发送心跳, 客户端Utc时间:{0}, suc = {1}", DateTime.UtcNow, isSend));

            // Expired records are collected under the lock but handled outside it; each removal
            // below takes the lock again.
            List<RequestRecord> timeoutList = new List<RequestRecord>();
            lock (m_RequestRecords)
            {
                Dictionary<int, RequestRecord>.Enumerator it = m_RequestRecords.GetEnumerator();

                // Enumeration stops at the first record sent within the last 180 s, so records
                // after it in enumeration order wait for a later tick.
                while (it.MoveNext())
                {
                    TimeSpan span = DateTime.Now - it.Current.Value.SendTime;
                    if (span.TotalSeconds > 180)
                    {    
                        timeoutList.Add(it.Current.Value);
                    }
                    else
                    {
                        break;
                    }
                }
            }

            for (int i = 0; i < timeoutList.Count; i++)
            {
                //构建回调
                int iCallBackType = 0;
                // Maps the command to the NotifyHandler type used by the reply handlers: 1 initial
                // scene, 2 sync, 3 action; LOGIN gets no timeout callback.
                switch (timeoutList[i].Command)
                {
                    case CommandConstant.ACTION:
                        iCallBackType = 3;
                        break;
                    case CommandConstant.INIT_SCENE:
                        iCallBackType = 1;
                        break;
                    case CommandConstant.SYNC:
                        iCallBackType = 2;
                        // Without this a lost SYNC reply would leave m_isFetching at 1 and block
                        // every later fetch.
                        m_isFetching = 0;
                        break;
                }

                if(iCallBackType != 0)
                {
                    // A code of -999 marks the timeout, and the original request object is passed
                    // in place of response data.
                    NotifyHandler.BeginInvoke(iCallBackType, -999, timeoutList[i].Request, 
                        timeoutList[i].CallbackData, (ar)=>
                        {
                            NotifyHandler.EndInvoke(ar);
                        }, null);
                }

                lock (m_RequestRecords)
                {
                    m_RequestRecords.Remove(timeoutList[i].Sequence);
                }
            }
        }

        /// <summary>
        /// 开始发送心跳
        /// </summary>
        private void StartHeartBeat()
        {
            // Resets the liveness clock so the 120 s check counts from this login; an existing
            // timer is re-armed rather than replaced.
            m_HeartBeatCount = 0;
            m_LastHeartBeatTime = DateTime.Now;
            LogHelper.LogInfo(string.Format("启动心跳定时器, 客户端时间:{0}", DateTime.Now));

            if (m_HeartTimer != null)
            {
                m_HeartTimer.Change(30000, 30000);
            }
            else
            {
                m_HeartTimer = new Timer(new TimerCallback(HeartBeatProc), 0, 30000, 30000);
            }
        }

        /// <summary>
        /// 调用状态更新接口
        /// </summary>
        /// <param name="status"></param>
        /// <param name="data"></param>
        private void CallStatusUpdate(int status, object data, object obj)
        {            
            // Raises StatusUpdateHandler only when something has subscribed; the third argument is
            // not passed on.
            if (StatusUpdateHandler != null)
            {
                StatusUpdateHandler(status, data);
            }
        }

        private void FetchNotify()
        {
            // Stamped first so HeartBeatProc's 180 s check counts from this request; the SYNC
            // carries the stored timestamp and SyncId cursor.
            m_LastNotifyTime = DateTime.Now;

            SyncRequest data = new SyncRequest()
            {
                TimeStamp = m_SyncTimeStamp,
                SyncId = m_SyncId
            };

            SendBaseRequest(CommandConstant.SYNC, data, null);

            LogHelper.LogInfo(string.Format("拉取通知 , 时间 {0}",
                DateTime.Now));
        }

        /// <summary>
        /// 收到通知
        /// </summary>
        private void OnNewNotify(ref TcpHeader tcpHeader, byte[] data)
        {
            LogHelper.LogInfo(string.Format("收到新通知 , 时间 {0}",
                    DateTime.Now));

            // Fetches only once the initial scene has set the cursor and no fetch is running;
            // otherwise m_isContinueFetch makes the pending reply fetch again.
            if (!m_SyncTimeStamp.Equals(DateTime.MinValue)
                && Interlocked.CompareExchange(ref m_isFetching, 1, 0) == 0)
            {
                FetchNotify();
                return;
            }
            else
            {
                m_isContinueFetch = 1;
                return;
            }
        }

        /// <summary>
        ///  初始化的返回
        /// </summary>
        /// <param name="tcpHeader"></param>
        /// <param name="data"></param>
        private void OnInitResponse(ref TcpHeader tcpHeader, byte[] data, object callbackParam)
        {
            //获取场景数据
            InitSceneResponse resp= StructHelper.BytesToObject<InitSceneResponse>(data);
            
            if (resp == null)
            {
                LogHelper.LogError("解析InitScene数据失败");
                return;
            }

            // Scene data reaches NotifyHandler as type 1 even when Code is nonzero.
            if (resp.SceneData != null)
            {
                NotifyHandler.BeginInvoke(1,
                    resp.Code, resp.SceneData, callbackParam, 
                    (ar)=>
                    {
                        NotifyHandler.EndInvoke(ar);
                    }, null);
            }

            if (resp.Code != 0)
            {
                LogHelper.LogError(string.Format("请求场景数据失败! {0} TODO 处理", resp.Message));
            }
            else
            {
                // A good reply sets the cursor that later SYNC and INIT_SCENE requests send back.
                m_SyncTimeStamp = resp.SceneTime;
                m_SyncId = resp.SyncId;
                m_ServerBoot = resp.ServerBoot;

                // Either starts the fetch requested while the scene loaded, keeping m_isFetching
                // at 1, or releases the fetch slot.
                if(Interlocked.CompareExchange(ref m_isContinueFetch, 0, 1) == 1)
                {
                    FetchNotify();
                }
                else
                {
                    m_isFetching = 0;
                }
                
                CallStatusUpdate(StatusConstant.DATA_INIT, resp, null);
            }
        }

        private void OnActionResponse(ref TcpHeader tcpHeader, byte[] data, object callbackParam)
        {
            // Action replies go to NotifyHandler as type 3 with the whole response; the receiver
            // interprets Code.
            ActionResponse resp = StructHelper.BytesToObject<ActionResponse>(data);

            if (resp == null)
            {
                LogHelper.LogError("解析ActionResponse数据失败");
                return;
            }

            NotifyHandler.BeginInvoke(3, resp.Code, resp, callbackParam, (ar)=>
            {
                NotifyHandler.EndInvoke(ar);
            }, null);
        }

        private void OnSyncResponse(ref TcpHeader tcpHeader, byte[] data, object callbackParam)
        {
            // Cleared first so an unparsable or failed reply still frees the fetch slot.
            m_isFetching = 0;

            SyncResponse resp = StructHelper.BytesToObject<SyncResponse>(data);

            if (resp == null)
            {
                return;
            }

            if (resp.Code != 0)
            {
                LogHelper.LogError(string.Format("客户端时间:{0}, 同步消息响应:{1},{2}", 
                    DateTime.Now, resp.Code, resp.Message));
                return;
            }

            LogHelper.LogInfo(string.Format("拉取通知响应 {0}, 时间 {1}", resp.ActionItems?.Count, DateTime.Now));

            // The cursor advances before the items are handed on, so the next fetch starts after
            // this batch.
            m_SyncTimeStamp = resp.TimeStamp;
            m_SyncId = resp.LastSyncId;

            if (resp.ActionItems != null && resp.ActionItems.Count > 0)
            {
                NotifyHandler.BeginInvoke(2, 
                    resp.Code, resp.ActionItems, callbackParam, (ar) => {
                    NotifyHandler.EndInvoke(ar);
                }, null);
            }

            // Fetches again when the server reports more or a notification arrived meanwhile; the
            // inner exchange keeps this from racing a timer-driven fetch.
            if (resp.HasMore || Interlocked.CompareExchange(ref m_isContinueFetch, 0, 1) == 1)
            {
                if (Interlocked.CompareExchange(ref m_isFetching, 1, 0) == 0)
                {
                    m_isContinueFetch = 0;
                    FetchNotify();
                }
            }
        }

        /// <summary>
        /// 手动密钥交换返回
        /// </summary>
        private void OnManualAuthResponse(ref TcpHeader tcpHeader, byte[] data, object callbackParam)
        {
            LoginResponse resp = StructHelper.BytesToObject<LoginResponse>(data);

            if (resp == null)
            {
                LogHelper.LogError("解析登录结果失败");
                return;
            }

            if (resp.Code == 0)
            {
                // A good login starts heartbeats and asks for the initial scene; its reply arrives
                // in OnInitResponse.
                StartHeartBeat();
                
                InitSceneRequest req = new InitSceneRequest();

                // The kept cursor lets the server know the last position after a reconnect; on the
                // first login these are MinValue and 0.
                req.BaseTimeStamp = m_SyncTimeStamp;
                req.ServerBoot = m_ServerBoot;
                req.BaseSyncId = m_SyncId;

                SendBaseRequest(CommandConstant.INIT_SCENE, req, null);
                CallStatusUpdate(StatusConstant.LOGIN_SUC, resp.UserId, null);
                return;
            }
            else
            {
                LogHelper.LogError(string.Format("连接主机失败, 客户端时间:{0}", DateTime.Now));
                CallStatusUpdate(StatusConstant.LOGIN_FAIL, resp.Message, null);
            }
        }
        
        //解析数据头
        private byte[] GetBaseData(byte[] body)
        {
            // Unwraps the server's envelope: returns its Data gunzipped, or null when the body is
            // null or cannot be parsed.
            if (body == null)
            {
                return null;
            }

            BaseRequest req = StructHelper.BytesToObject<BaseRequest>(body);
            
            if(req == null)
            {
                LogHelper.LogError("解析数据对象头失败.");
                return null;
            }

            if(req.Data!=null)
            {
                req.Data = EncryptUtil.GZipUncompress(req.Data);
            }

            return req.Data;
        }
        
        private void IO_Completed(object sender, SocketAsyncEventArgs e)
        {
            // Only receives are started with these args, so any other operation throws.
            SocketAsyncOperation lastOp = e.LastOperation;
            if (lastOp == SocketAsyncOperation.Receive)
            {
                ProcessReceive(e);
                return;
            }

            throw new ArgumentException("The last operation completed on the socket was not a receive");
        }

        /// <summary>
        /// Closes the link and, unless shutdown is true or auto-reconnect is off, starts
        /// reconnecting. m_isClosing stays set until the next connect succeeds, so repeated calls
        /// and sends do nothing, except that a shutdown still closes the socket of the pending
        /// reconnect.
        /// </summary>
        public void CloseClientSocket(bool shutdown = false)
        {
            // With no socket there is nothing to close and no reconnect starts.
            if (m_Socket == null)
            {
                return;
            }
            // Locking the socket makes the check and set of m_isClosing atomic across the receive,
            // timer and caller threads.
            lock (m_Socket)
            {
                if (m_isClosing)
                {
                    if (shutdown)
                    {
                        m_Socket.Close();
                    }
                    LogHelper.LogInfo("正在重连中，取消本次重连操作");
                    return;
                }
                else
                {
                    m_isClosing = true;
                }
            }
            
            LogHelper.LogInfo("连接断开了，准备自动重连");

            try
            {
                // Shutdown can throw on a socket that never connected or is already down; that is
                // ignored so Close still runs.
                m_Socket.Shutdown(SocketShutdown.Send);
            }
            catch (Exception ex)
            {

            }
            m_Socket.Close();

            if(m_HeartTimer!=null)
            {
                // Stops heartbeats so the timer does not act on the closed socket; StartHeartBeat
                // re-arms it after the next login.
                m_HeartTimer.Change(Timeout.Infinite, Timeout.Infinite);
            }
            
            if (!shutdown && m_bAutoReconnect)
            {
                // Reconnect runs on the calling thread; BeginConnect creates a new socket, and
                // AsyncConnectCallback clears m_isClosing once it connects.
                BeginConnect();
            }
        }

        public bool SendManualAuth()
        {   
            // A fresh random 16-byte, 128-bit AES key for each login, stored before sending so the
            // login reply can be decrypted.
            byte[] bytes = new byte[16];
            using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
            {
                rng.GetBytes(bytes);
            }
            m_SessionKey = bytes;

            LoginRequest loginReq = new LoginRequest()
            {
                SessionKey = bytes,
                ClientVersion = m_ClientVersion,
                DeviceId = m_DeviceId,
                Platform = m_Platform,
                LoginUtc = DateTime.Now,
                UserName = m_Username,
                Token = m_Token
            };
            
            // rsa is forced because m_SessionKey is already set and SendData would otherwise
            // choose AES, which the server cannot read before it has the key.
            return SendBaseRequest(CommandConstant.LOGIN, loginReq, null, true);
        }

        /// <summary>
        /// Wraps actionObj in an ActionItem stamped with local time and sends it as ACTION; returns
        /// false with a message when unconnected or sending fails. A null callbackParam throws at
        /// the assignment below and is reported as a send failure.
        /// </summary>
        public bool SendActionRequest(int actionType, object actionObj, ActionRequestCallbackData callbackParam, out string msg)
        {
            try
            {
                if (m_Socket == null)
                {
                    msg = "连接尚未初始化！";
                    return false;
                }

                if (!m_Socket.Connected)
                {
                    msg = "未能连接到主机！";
                    return false;
                }

                ActionRequest ar = new ActionRequest();
                ar.Action = new Common.ActionItem();
                ar.Action.ActionType = actionType;
                ar.Action.TimeStamp = DateTime.Now;

                ar.Action.SetActionData(actionObj);

                // Storing the request in the callback data lets the reply or timeout callback see
                // what was sent.
                callbackParam.ActionRequest = ar;

                msg = string.Empty;
                bool isSucc = SendBaseRequest(CommandConstant.ACTION, ar, callbackParam);
                if(!isSucc)
                {
                    msg = "数据发送失败，请检测网络！";
                }

                return isSucc;
            }
            catch(Exception ex)
            {
                LogHelper.LogError(string.Format("操作失败，出现异常."), ex);
                msg = "数据发送失败，请检测网络！";
            }
            return false;
        }
        
        /// <summary>
        /// Builds the inner layer: data to JSON, UTF-8, then gzip, or the raw bytes if gzip fails,
        /// wrapped in a BaseRequest that SendData compresses and encrypts again.
        /// </summary>
        private bool SendBaseRequest(int command, object data, object callbackData, bool rsa = false)
        {   
            byte[] bytes = null;

            if (data != null)
            {
                string jsonData = JsonHelper.ToJson(data);

                byte[] gzipBytes = EncryptUtil.GZipCompress(Encoding.UTF8.GetBytes(jsonData));
                if(gzipBytes != null)
                {
                    bytes = gzipBytes;
                }
                else
                {
                    bytes = Encoding.UTF8.GetBytes(jsonData);
                }
            }

            BaseRequest request = new BaseRequest()
            {
                DeviceId = m_DeviceId,
                IsEnc = false,
                Data = bytes,
                TimestampUtc = DateTime.Now
            };

            return SendData(command, 0, request, callbackData, rsa);
        }

        private bool SendData(int command, int seq, object data, object callbackData, bool rsa = false)
        {
            // While closing or reconnecting nothing is sent and no request record is stored.
            if(m_isClosing)
            {
                return false;
            }

            byte[] bytes = null;

            if (data != null)
            {
                string jsonData = JsonHelper.ToJson(data);
                // The BaseRequest becomes JSON and is gzipped, then encrypted; a failure at either
                // step aborts the send before any record is stored.
                byte[] gzipBytes = EncryptUtil.GZipCompress(Encoding.UTF8.GetBytes(jsonData));

                if (gzipBytes == null)
                {
                    LogHelper.LogError(string.Format("压缩数据 {0} 失败", jsonData));
                    return false;
                }

                //forLogin,没有KEY或者显式指定用RSA
                if (rsa || m_SessionKey == null)
                {
                    // The host public key is used for the login or whenever no session key exists
                    // yet; the session key is used otherwise.
                    bytes = EncryptUtil.RSAEncrypt(gzipBytes, m_RsaPublicKey);
                }
                else
                {
                    bytes = EncryptUtil.AesEncrypt(gzipBytes, m_SessionKey);
                }

                if (bytes == null)
                {
                    LogHelper.LogError(string.Format("加密数据 {0} 失败", jsonData));
                    return false;
                }
            }
            
            //heartbeat no seq
            if (command != 6)
            {
                // Heartbeats, command 6, carry sequence 0 and are never recorded; other requests
                // get the next sequence, starting at 1 on each link.
                if (seq == 0)
                {
                    seq = IncrementSequence();
                }

                RequestRecord record = new RequestRecord()
                {
                    Sequence = seq,
                    Command = command,
                    RetryCount = 0,
                    SendTime = DateTime.Now,
                    CallbackData = callbackData,
                    Request = data
                };

                lock (m_RequestRecords)
                {
                    RequestRecord rd = null;
                    // Only a caller passing an existing sequence reuses its slot; the retry count
                    // then grows by one.
                    if(m_RequestRecords.TryGetValue(seq, out rd))
                    {
                        record.RetryCount = rd.RetryCount + 1;
                    }
                    m_RequestRecords[seq] = record;
                }
            }

            // The header gets the command, the sequence and the encrypted body; a heartbeat has a
            // null body.
            byte[] msg = TcpPack.PackHeader(command, seq, bytes);

            int offset = 0;
            try
            {
                // The record is already stored, so after a failed send it expires through
                // HeartBeatProc after 180 s.
                offset = m_Socket.Send(msg);
            }
            catch (SocketException ex)
            {
                LogHelper.LogError(string.Format("发送Socket消息失败."), ex);
                return false;
            }
            catch (ObjectDisposedException ex)
            {
                LogHelper.LogError(string.Format("连接已断开, 发送Socket消息失败."), ex);
                return false;
            }
            catch (Exception ex)
            {
                LogHelper.LogError(string.Format("连接异常，可能还未连接成功，发送Socket消息失败."), ex);
                return false;
            }

            // A short send counts as a failure; the partly written frame is not resent.
            if (offset != msg.Length)
            {
                LogHelper.LogError(string.Format("发送数据 {0} 失败, {1} != {2}", data, offset, msg.Length));
                return false;
            }

            return true;
        }

        private int IncrementSequence()
        {
            // Interlocked keeps numbers unique when sends come from several threads.
            return Interlocked.Increment(ref m_iSequence);
        }

        private void Wait(long millSeconds)
        {
            // Sleeps in 500 ms steps so Dispose can cut it short; the count rounds down, so
            // Wait(1000) sleeps twice and Wait(400) not at all.
            for (long i = 0; i < millSeconds / 500; i++)
            {
                if (m_Stoped)
                {
                    return;
                }

                System.Threading.Thread.Sleep(500);
            }
        }

        public void Dispose()
        {
            // Set first so retry and wait loops exit, then the socket closes with shutdown set so
            // no reconnect starts.
            m_Stoped = true;
            CloseClientSocket(true);
        }
    }

    /// <summary>
    /// One sent request awaiting its reply, keyed by Sequence; SendTime drives the 180 s timeout
    /// and CallbackData goes back to the handler.
    /// </summary>
    public class RequestRecord
    {
        public int Sequence;
        public int Command;
        public DateTime SendTime;
        public int RetryCount;
        public object Request;
        public object CallbackData;
    }

}
