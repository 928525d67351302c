/*
 * Serves login, action, scene-initialization and sync requests from extension clients, and keeps a
 * per-user queue of recent actions so that a user's devices can catch up with one another. Each
 * handler decodes the outer BaseRequest, which is gzip-expanded when possible, and then the inner
 * request. It replies through the HostServer singleton, echoing the incoming command and sequence.
 * LoginHandler creates a user's SyncCacheList, ActionHandler appends to it once the host callback
 * succeeds, SyncHandler pages through it 20 items at a time, and a 30-minute timer trims old
 * entries. SetEventCallback must be called before actions or scene requests can succeed, and
 * SetIsOnline chooses between checked logins and single-user logins.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Host;
using PeltaLin.HostExtension.Communication.Entity;
using FenlaTra.Tcp;
using FenlaTra.Util;
using PeltaLin.HostExtension.Objects;


namespace PeltaLin.HostExtension.Communication
{
    public partial class ServerLogic : ISocketHandler
    {
        /// <summary>
        /// Maps a user id to that user's action queue. The dictionary is guarded by m_UserSyncLock
        /// and each list by its own LockSlim. Entries are added only in LoginHandler and are never
        /// removed in this class.
        /// </summary>
        private Dictionary<int, SyncCacheList> m_MultiSyncData = new Dictionary<int, SyncCacheList>();
        private IHostEventCallback m_IHostEventCallback;
        /// <summary>
        /// Stays false until SetIsOnline changes it; while false, every login succeeds without a
        /// credential check.
        /// </summary>
        private bool m_isOnline = false;
        
        private Timer tmClearCacheList;
        /// <summary>
        /// 30 * 60 * 1000 = 1,800,000 ms, used both as the first due time and as the period of the
        /// cleanup timer.
        /// </summary>
        private int nTimeClear = 30*60*1000;

        /// <summary>
        /// WorkCallback holds this lock while it takes each list's LockSlim, so the lock order is
        /// always this lock first and then a list lock.
        /// </summary>
        private ReaderWriterLockSlim m_UserSyncLock = new ReaderWriterLockSlim();

        public ServerLogic()
        {
            // The timer starts counting at construction and runs WorkCallback on a thread-pool
            // thread; the state argument is not read.
            tmClearCacheList = new Timer(WorkCallback, this, nTimeClear, nTimeClear);

            LogHelper.LogInfo("start serverlogic.", null);
        }

        /// <summary>
        /// Relies on items being appended in time order. It scans each list from the front until it
        /// meets the first item that is 30 minutes old or less, then removes that prefix. For
        /// example, with ages 40, 35, 10 and 50 minutes, remove_num ends at 1 and the first two
        /// items go; the 50-minute item survives because the scan stopped at index 2.
        /// </summary>
        private void WorkCallback(object state)
        {
            m_UserSyncLock.EnterReadLock();
            try
            {
                foreach (SyncCacheList cl in m_MultiSyncData.Values)
                {
                    // The upgradeable read lock lets readers such as SyncHandler keep reading
                    // during the scan while excluding writers. The lock is upgraded to a write
                    // lock only when something must be removed.
                    cl.LockSlim.EnterUpgradeableReadLock();
                    try
                    {
                        int remove_num = -1;

                        for (int i = 0; i < cl.ActionItemList.Count; i++)
                        {
                            if ((DateTime.Now - cl.ActionItemList[i].TimeStamp).TotalSeconds > 30 * 60)
                            {
                                remove_num = i;
                            }
                            else
                            {
                                break;
                            }
                        }

                        if (remove_num != -1)
                        {
                            cl.LockSlim.EnterWriteLock();
                            try
                            {
                                // remove_num is the last expired index, so the count is remove_num
                                // + 1 (index 1 removes two items).
                                cl.ActionItemList.RemoveRange(0, remove_num + 1);
                            }
                            finally
                            {
                                cl.LockSlim.ExitWriteLock();
                            }
                        }
                    }
                    finally
                    {
                        cl.LockSlim.ExitUpgradeableReadLock();
                    }
                }
            }
            finally
            {
                m_UserSyncLock.ExitReadLock();
            }
        }
        /// <summary>
        /// Gives the user id assigned to every client in offline mode; it is virtual, so a subclass
        /// can supply another id.
        /// </summary>
        public virtual int GetSingleUserId()
        {
            return 1; 
        }

        public void SetEventCallback(IHostEventCallback callback)
        {
            m_IHostEventCallback = callback;
        }

        public void SetIsOnline(bool isOnline)
        {
            m_isOnline = isOnline; 
        }

        /// <summary>
        /// Returns null when either argument is null, when the token is not an AsyncUserToken, or
        /// when deserialization fails. If GZipUncompress returns null, Data keeps its original
        /// bytes, so uncompressed payloads still pass through.
        /// </summary>
        private BaseRequest GetBaseRequest(byte[] cbBody, SocketAsyncEventArgs e)
        {
            if (e == null || cbBody == null)
            {
                LogHelper.LogError("e == null || cbBody == null", null);
                return null;
            }

            BaseRequest req = null;

            AsyncUserToken token = e.UserToken as AsyncUserToken;
            if (token == null)
            {
                LogHelper.LogError("token == null", null);
                return null;
            }

            req = StructHelper.BytesToObject<BaseRequest>(cbBody);
            if (req == null)
            {
                LogHelper.LogError("req == null", null);
                return null;
            }

            if (req.Data != null)
            {
                // decompress first.
                byte[] unzip = EncryptUtil.GZipUncompress(req.Data);
                if (unzip != null)
                {
                    req.Data = unzip;
                }
            }
            
            return req;
        }

        /// <summary>
        /// Online, the user is looked up by name and the request token must equal one of the tokens
        /// stored for that user id and device; any failure sets Code 101 with a message. Offline,
        /// login always succeeds with GetSingleUserId. A response is sent in both cases, and the
        /// method returns whether login succeeded.
        /// </summary>
        public bool LoginHandler(ref TcpHeader tcpHeader, byte[] body, SocketAsyncEventArgs e)
        {
            BaseRequest baseReq = GetBaseRequest(body, e);
            if (baseReq == null || baseReq.Data == null)
            {
                //error
                LogHelper.LogInfo("分机登录失败.", null);
                return false;
            }

            LoginRequest req = StructHelper.BytesToObject<LoginRequest>(baseReq.Data);
            if (req == null)
            {
                LogHelper.LogInfo("分机登录解析失败.", null);
                return false;
            }

            if (e == null)
            {
                LogHelper.LogInfo("参数校验失败.", null);
                return false;
            }

            AsyncUserToken token = e.UserToken as AsyncUserToken;
            if (token == null)
            {
                LogHelper.LogError("无法找到UserToken.", null);
                return false;
            }

            LoginResponse rsp = new LoginResponse();
            bool bSuccess = true;
            if (m_isOnline)
            {
                bSuccess = false;
                UserService userServ = new UserService();                
                PeltaLin.HostExtension.Objects.User user = userServ.GetUser(req.UserName);
                // A user id of 0 is treated the same as an unknown user.
                if (user == null || user.id == 0)
                {
                    rsp.Code = 101;
                    rsp.Message = "账号或密码不正确0x01.";
                }
                else
                {
                    List<PeltaLin.HostExtension.Objects.AccessToken> atList = userServ.GetUserToken(user.id, req.DeviceId);
                    bool bTokenFind = false;
                    foreach (PeltaLin.HostExtension.Objects.AccessToken at in atList)
                    {
                        if (at.accessToken1.Equals(req.Token))
                        {
                            bTokenFind = true;
                            break;
                        }
                    }

                    if (!bTokenFind)
                    {
                        rsp.Message = "账号或密码不正确0x03.";
                        rsp.Code = 101;
                    }
                    else
                    {
                        rsp.UserId = user.id;
                        token.UserId = user.id;
                        bSuccess = true;
                    }
                }
            }
            else
            {
                token.UserId = GetSingleUserId(); // 如果为false代表离线模式...
                rsp.UserId = token.UserId;
                bSuccess = true;
            }

            // SessionKey is written even when login fails, whereas device, version, platform and
            // login time are recorded only on success.
            token.SessionKey = req.SessionKey;
            if (bSuccess)
            {
                token.DeviceId = req.DeviceId;
                token.ClientVersion = req.ClientVersion;
                token.Platform = req.Platform;
                token.LoginTime = DateTime.UtcNow;

                // Check-then-create under an upgradeable lock: only one thread can hold it at a
                // time, so two simultaneous logins for the same user cannot both create a list and
                // replace one that already holds items.
                m_UserSyncLock.EnterUpgradeableReadLock();
                try
                {
                    if (!m_MultiSyncData.ContainsKey(token.UserId))
                    {
                        m_UserSyncLock.EnterWriteLock();
                        try
                        {
                            m_MultiSyncData[token.UserId] = new SyncCacheList();
                        }
                        finally
                        {
                            m_UserSyncLock.ExitWriteLock();
                        }
                    }
                }
                finally
                {
                    m_UserSyncLock.ExitUpgradeableReadLock();
                }
            }           

            // The reply reuses the request's command and sequence so the client can match it to
            // its request.
            HostServer.GetInstance().SendBaseData(e.UserToken as AsyncUserToken, tcpHeader.Command,
                        tcpHeader.Sequence, rsp);          
            return bSuccess;
        }

        /// <summary>
        /// Hands the action to the host callback, where a response Code of 0 means success. On
        /// success, the action is stored with a new sync id and the sender's device id so that the
        /// user's other devices can fetch it through SyncHandler. If the user has no queue, the
        /// method returns false and sends no reply. Otherwise it returns whether the reply was
        /// sent.
        /// </summary>
        public bool ActionHandler(ref TcpHeader tcpHeader, byte[] body, SocketAsyncEventArgs e)
        {
            BaseRequest baseReq = GetBaseRequest(body, e);
            if (baseReq == null || baseReq.Data == null)
            {
                //error
                LogHelper.LogInfo("分机Action包头解析失败.", null);
                return false;
            }

            ActionRequest actionReq = StructHelper.BytesToObject<ActionRequest>(baseReq.Data);
            if (actionReq == null)
            {
                LogHelper.LogInfo("分机action解析失败.", null);
                return false;
            }

            if (e == null)
            {
                LogHelper.LogInfo("参数校验失败.", null);
                return false;
            }

            if (m_IHostEventCallback == null)
            {
                LogHelper.LogError("没有设置事件回调接口，操作失败!", null);
                return false;
            }

            AsyncUserToken token = e.UserToken as AsyncUserToken;
            var response = m_IHostEventCallback.OnExtensionAction(actionReq.Action, e);            
            // 操作成功，添加ACTION到缓存队列.
            if (response.Code == 0)
            {
                SyncCacheList cacheList = GetUserSyncCache(token.UserId);

                if (cacheList == null)
                {
                    // 找不到用户的SYNC队列
                    return false;
                }

                ActionItem actionItem = new ActionItem
                {
                    ActionType = actionReq.Action.ActionType,
                    ActionData = actionReq.Action.ActionData,
                    TimeStamp = DateTime.Now,
                    SyncId = HostServer.GetInstance().NextSyncId(),
                    FromDeviceId = token.DeviceId
                };

                // The write lock makes the append wait for WorkCallback, SyncHandler and
                // InitSceneHandler to release their locks on this list.
                cacheList.LockSlim.EnterWriteLock();
                try
                {
                    cacheList.ActionItemList.Add(actionItem);
                }
                finally
                {
                    cacheList.LockSlim.ExitWriteLock();
                }
            }

            response.CompleteTime = DateTime.Now;
            bool bret = HostServer.GetInstance().SendBaseData(token, tcpHeader.Command,
                                tcpHeader.Sequence, response);
            // When the host asks for it, an empty packet with command 200 and sequence 0 is sent,
            // addressed by user id rather than by this connection's token.
            if (response.NotifyClient) // 需要发送通知
            {
                HostServer.GetInstance().SendBaseData(token.UserId, 200, 0, null);
            }

            return bret;
        }

        /// <summary>
        /// Returns null and logs an error when the user never logged in. The dictionary lock is
        /// released before the caller uses the list, and the list stays reachable because entries
        /// are never removed from m_MultiSyncData here.
        /// </summary>
        private SyncCacheList GetUserSyncCache(int userId)
        {
            // 用UserID查询.
            SyncCacheList cacheList = null;
            m_UserSyncLock.EnterReadLock();
            try
            {
                if (!m_MultiSyncData.TryGetValue(userId, out cacheList))
                {
                    LogHelper.LogError("查找不到用户的SYNC队列，操作失败!", null);
                    return null;
                }
            }
            finally
            {
                m_UserSyncLock.ExitReadLock();
            }
            
            return cacheList;
        }

        /// <summary>
        /// A client needs a full snapshot when the server boot value differs from the one it knows,
        /// when it has no base timestamp, or when its base is at least 30 minutes old, the same age
        /// after which WorkCallback may already have dropped the actions it missed. For example,
        /// with the same boot, a base from 29 minutes ago gets back its own SyncId and time with
        /// null scene data and continues through SyncHandler, whereas 31 minutes gets a new
        /// snapshot.
        /// </summary>
        public bool InitSceneHandler(ref TcpHeader tcpHeader, byte[] body, SocketAsyncEventArgs e)
        {
            BaseRequest baseReq = GetBaseRequest(body, e);
            if (baseReq == null)
            {
                //error
                LogHelper.LogInfo("分机InitScene包头解析失败.", null);
                return false;
            }

            InitSceneRequest req = StructHelper.BytesToObject<InitSceneRequest>(baseReq.Data);
            if (req == null)
            {
                LogHelper.LogInfo("分机InitScene解析失败.", null);
                return false;
            }

            if (e == null)
            {
                LogHelper.LogInfo("参数校验失败.", null);
                return false;
            }

            AsyncUserToken token = e.UserToken as AsyncUserToken;
            if (token == null)
            {
                LogHelper.LogInfo("无效的UserToken.", null);
                return false;
            }

            if (m_IHostEventCallback == null)
            {
                LogHelper.LogError("没有设置事件接口，无法初始化", null);
                return false;
            }

            InitSceneResponse rsp = new InitSceneResponse();
            rsp.ServerBoot = HostServer.GetInstance().GetServerBoot();

            TimeSpan ts = DateTime.Now - req.BaseTimeStamp;

            if (req.ServerBoot != HostServer.GetInstance().GetServerBoot() || req.BaseTimeStamp == DateTime.MinValue
                || ts.TotalSeconds >= 30 * 60 ) // 需要制作快照.
            {
                SyncCacheList cache = GetUserSyncCache(token.UserId);
                if (cache == null)
                {
                    LogHelper.LogError("InitSceneHandler invalid cacheList.", null);
                    return false;
                }
                
                // Holding this user's read lock while the scene is built and the current sync id
                // is read stops ActionHandler from appending to the queue in between.
                cache.LockSlim.EnterReadLock();
                try
                {
                    rsp.SceneData = m_IHostEventCallback.OnExtensionInitScene(token.Platform, token.ClientVersion, token.DeviceId, e);
                    rsp.SyncId = HostServer.GetInstance().GetCurSyncId();
                    rsp.SceneTime = DateTime.Now;
                }
                finally
                {
                    cache.LockSlim.ExitReadLock();
                }
            }
            else
            {
                rsp.SceneData = null;
                rsp.SyncId = req.BaseSyncId;
                rsp.SceneTime = req.BaseTimeStamp;
            }

            return HostServer.GetInstance().SendBaseData(e.UserToken as AsyncUserToken, tcpHeader.Command,
                        tcpHeader.Sequence, rsp);
        }

        /// <summary>
        /// Returns, in list order, up to 20 queued actions whose SyncId is greater than the
        /// client's. HasMore is set when the 20th match is found before the last list index.
        /// LastSyncId is the id of the last returned item, or the request's own id when nothing is
        /// newer. For example, a client at SyncId 5 with queued ids 3 to 40 receives ids 6 to 25,
        /// with HasMore true and LastSyncId 25.
        /// </summary>
        public bool SyncHandler(ref TcpHeader tcpHeader, byte[] body, SocketAsyncEventArgs e)
        {
            BaseRequest baseReq = GetBaseRequest(body, e);
            if (baseReq == null || baseReq.Data == null)
            {
                //error
                LogHelper.LogInfo("分机Sync包头解析失败.", null);
                return false;
            }

            SyncRequest req = StructHelper.BytesToObject<SyncRequest>(baseReq.Data);
            if (req == null)
            {
                LogHelper.LogInfo("分机Sync解析失败.", null);
                return false;
            }

            if (e == null)
            {
                LogHelper.LogInfo("参数校验失败.", null);
                return false;
            }

            SyncResponse response = new SyncResponse();
            List<ActionItem> itemList = new List<ActionItem>();
            bool bHasMore = false;
            long lastSyncId = req.SyncId;
            AsyncUserToken token = e.UserToken as AsyncUserToken;
            if (token == null)
            {
                LogHelper.LogError("token校验失败.", null);
                return false;
            }

            SyncCacheList cacheList = GetUserSyncCache(token.UserId);

            if (cacheList == null)
            {
                LogHelper.LogError("SyncHandler invalid cache list.", null);
                return false;
            }
            
            cacheList.LockSlim.EnterReadLock();
            try
            {
                int idx = 0;
                for (int i = 0; i < cacheList.ActionItemList.Count; i++)
                {
                    if (cacheList.ActionItemList[i].SyncId <= req.SyncId)
                    {
                        continue;
                    }

                    lastSyncId = cacheList.ActionItemList[i].SyncId;
                    itemList.Add(cacheList.ActionItemList[i]);

                    idx++;
                    // 20 is the page size; a client whose reply has HasMore set can request again
                    // from LastSyncId.
                    if (idx >= 20)
                    {
                        if (i < cacheList.ActionItemList.Count - 1)
                        {
                            bHasMore = true;
                        }
                        break;
                    }
                }
            }
            finally
            {
                cacheList.LockSlim.ExitReadLock();
            }

            response.ActionItems = itemList;
            response.HasMore = bHasMore;
            response.TimeStamp = DateTime.Now;
            response.LastSyncId = lastSyncId;
            return HostServer.GetInstance().SendBaseData(e.UserToken as AsyncUserToken, tcpHeader.Command,
                        tcpHeader.Sequence, response);          
        }

        public void UserLeaveHandler(int userId, bool bLastLink)
        {
            
            
        }
    }
}
