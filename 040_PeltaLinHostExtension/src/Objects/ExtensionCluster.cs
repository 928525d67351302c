/*
 * Wraps the host connection client for one user and device, and dispatches the client's
 * notifications by type to the action, sync, init-scene and for-host handlers. A reverse response
 * is matched to its stored block data and relayed through HostServer to the extension device that
 * asked for it. Init-scene requests are coalesced through the InitSync flags, so at most one
 * follow-up is queued while another is outstanding. In cluster mode, a persisted sync time bounds
 * the cluster data that is requested, and it moves forward only after returned data is applied.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.HostExtension.Communication;
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.Communication.Extension;
using PeltaLin.HostExtension.Communication.Host;
using PeltaLin.HostExtension.Common;
using PeltaLin.HostExtension.DataServices;
using PeltaLin.HostExtension.Services;
using PeltaLin.Infrastructure;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace PeltaLin.HostExtension.Objects
{
    public class ExtensionCluster
    {
        /// <summary>
        /// Owner id used for the sync-setting checks, for block-data lookups and for finding this
        /// user's connected clients on HostServer.
        /// </summary>
        private int userId;
        /// <summary>
        /// Passed with every action request, so the receiver can tell which device sent it.
        /// </summary>
        public string deviceId;

        public HostClient Client { get; set; }

        /// <summary>
        /// Lower bound of the window for the next cluster init request. It is loaded from settings
        /// at construction in cluster mode, clamped in initScene, and replaced by the request time
        /// once a cluster response has been applied.
        /// </summary>
        private DateTime clusterSyncTime;

        private ConnModeTool connModeTool;

        public HostActionHandler Handler { get; set; }

        /// <summary>
        /// Shared by ActionInitRequest, ActionInitResponse and its own timer to coalesce init
        /// requests; its flags are changed only under initSync.Locker.
        /// </summary>
        private InitSync initSync = new InitSync();

        public ExtensionCluster(int userId, string account, int version, string versionName, string deviceId, string deviceName, string token, Dictionary<bool, string> rsakeyDict, List<ServerInfo> serverInfos, bool isCluster)
        {
            this.userId = userId;
            this.deviceId = deviceId;

            Client = HostClient.GetInstance();

            Client.Init(userId, account, version, versionName, 1, deviceId, deviceName, token, rsakeyDict);
            Client.AddServerList(serverInfos);
            // The lambda passes four arguments, so notifications raised by the client reach Handle
            // with reqType 0. The reverse branches (reqType 1) and the broadcast branch (reqType
            // 2) run only when other code calls Handle directly with that value.
            Client.NotifyHandler += (notifyType, code, data, callbackParam) => Handle(notifyType, code, data, callbackParam);
            Client.m_isHost = true;
            Client.m_isCluster = isCluster;
            // A new status handler is created for each cluster; it keeps no state and only writes
            // settings, logs, and triggers a re-login.
            Client.StatusUpdateHandler += new ExtensionStatusUpdateHandler().Handle;
            connModeTool = ObjectsContainer.GetObject<ConnModeTool>(false);

            // The stored sync time is read only in cluster mode; initScene ignores it unless the
            // client is in cluster mode.
            if (isCluster)
            {
                clusterSyncTime = GetClusterSyncTime();
            }
        }

        /// <summary>
        /// Returns false and changes nothing when there is no client to attach the token refresh
        /// handler to.
        /// </summary>
        public bool SetRefreshInterface(IRefreshToken RefreshTokenHandler)
        {
            if (Client != null)
            {
                Client.RefreshHandler = RefreshTokenHandler;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Fails at once with a user-facing message when the client is missing or not yet
        /// connected, so nothing is sent while a connection is pending. Otherwise the payload is
        /// logged when present, the request is sent tagged with this device id, and the client's
        /// result and message are returned unchanged.
        /// </summary>
        public bool SendActionRequest(int actionType, object actionObj, ActionRequestCallbackData callbackParam, out string msg)
        {
            if (Client == null)
            {
                msg = "连接尚未初始化！";
                return false;
            }
            else if (!Client.Connected)
            {
                msg = "尝试连接主机中，请稍后操作！";
                return false;
            }
            if (actionObj != null)
                LoggerFactory.GetLogger().Info($"操作类型{actionType}，操作内容{JsonHelper.ToJson(actionObj)},发送时间{DateTime.Now}");
            return Client.SendActionRequest(actionType, actionObj, callbackParam, deviceId, out msg);

        }

        public void Start()
        {
            Client.tryConnect();
        }

        public void Close()
        {
            Client.CloseClientSocket();
        }
        /// <summary>
        /// 获得连接状态。
        /// </summary>
        /// <returns></returns>
        public bool GetConnected()
        {
            return Client.Connected;
        }

        /// <summary>
        /// Attaches cluster data to the request only in cluster mode with online agent sync on. The
        /// lower bound is clamped to no more than two hours ago, and the upper bound is two seconds
        /// ago. Example: a stored sync time five hours old becomes now minus 2 h, so the window
        /// runs from now−2h to now−2s; a stored time ten minutes old is kept as is.
        /// </summary>
        public void initScene(InitSceneRequest req)
        {
            if (Client.m_isCluster && connModeTool.IsOpenOnlineAgentSync(userId))
            {
                var limitTime = DateTime.Now.AddHours(-2);
                if (clusterSyncTime < limitTime)
                {
                    clusterSyncTime = limitTime;
                }
                var syncTime = DateTime.Now.AddSeconds(-2);

                req.Cluster = Handler.GetClusterInitModel(userId, clusterSyncTime, syncTime);
            }
        }

        /// <summary>
        /// Routes a notification by type. Code -999 is dropped before routing, and unknown types
        /// are ignored.
        /// </summary>
        public void Handle(int notifyType, int code, object data, object callbackParam, int reqType = 0)
        {
            if (code == -999)
            {
                return;
            }

            switch (notifyType)
            {
                case 3:
                    HandleAction(notifyType, code, data, callbackParam, reqType);
                    break;
                case 2:
                    HandleSync(notifyType, code, data, callbackParam, reqType);
                    break;
                case 1://InitScene
                    HandleInitScene(notifyType, code, data, callbackParam, reqType);
                    break;
                case 6:
                    HandleForHost(notifyType, code, data, callbackParam);
                    break;
                default:
                    break;
            }
        }

        private void HandleSync(int notifyType, int code, object data, object callbackParam, int reqType)
        {
            // Only reverse sync responses (reqType 1) are handled; any other reqType leaves this
            // method doing nothing.
            var resp = data as SyncResponse;
            if (reqType == 1)
            {
                SyncReverseHandler(resp);
                return;
            }
        }

        /// <summary>
        /// 同步反授
        /// </summary>
        /// <param name="syncResp"></param>
        public void SyncReverseHandler(SyncResponse syncResp)
        {
            // Looks up the waiting request by RequestId for this user and ends it with the
            // response. It then forwards the response to the requesting extension device under the
            // original sequence number, so that device can pair it with its request. SaveResponse
            // records whether the forward succeeded. With no block data nothing is sent, and the
            // log shows false.
            bool success = false;
            var blockData = BlockDataService.Instance.GetBlockData(syncResp.RequestId, userId);
            if (blockData != null)
            {
                blockData.EndRequest(syncResp);
                var allClient = HostServer.GetInstance().FindClientByUserId(userId);
                var targetClient = allClient.FirstOrDefault(i => i.DeviceId == blockData.FromDeviceId);
                if (targetClient != null)
                {
                    success = HostServer.GetInstance().SendBaseData(targetClient, (int)RemoteCommand.SyncReverse, blockData.SrcSequence, syncResp, null, 0);
                }

                blockData.SaveResponse(success);
            }
            var hostToken = Client.GetHostToken();

            LoggerFactory.GetLogger().Info($"【主分机】UserId:{userId},Sync.请求设备:{hostToken.DeviceId},响应设备:{blockData?.FromDeviceId},响应内容:{JsonHelper.ToJson(syncResp)},发送结果:{success}");
        }

        /// <summary>
        /// 初始化
        /// </summary>
        private void HandleInitScene(int notifyType, int code, object data, object callbackParam, int reqType)
        {
            var resp = data as InitSceneResponse;
            if (reqType == 1)
            {
                InitSceneReverseHandler(resp);
                return;
            }

            // When cluster mode and agent sync are both on, the response's cluster data is applied
            // first. Only if there was none, or applying it succeeded, is the sync time advanced
            // to the request's RequestDateTime and the response handed to the client. After a
            // failed apply, the next request starts from the old time again. ActionInitResponse
            // runs in every non-reverse branch to end or continue the coalesced init cycle.
            if (Client.m_isCluster && connModeTool.IsOpenAgentSync(userId))
            {
                var clusterData = resp.Cluster;
                if (clusterData == null || DoHandleInitScene(clusterData))
                {
                    var req = callbackParam as InitSceneRequest;
                    if (req?.Cluster != null)
                    {
                        SaveClusterSyncTime(req.Cluster.RequestDateTime);
                    }
                    Client.AfterOnInitResponse(resp, resp.SceneTime);
                }

                ActionInitResponse();
            }
            else
            {
                Client.AfterOnInitResponse(resp, resp.SceneTime);
                ActionInitResponse();
            }
        }

        /// <summary>
        /// 初始化准备反授
        /// </summary>
        /// <param name="initResp"></param>
        private void InitSceneReverseHandler(InitSceneResponse initResp)
        {
            bool success = false;
            var blockData = BlockDataService.Instance.GetBlockData(initResp.RequestId, userId);
            if (blockData != null)
            {
                // Same relay as the sync reverse path, but sent with the InitReverse command.
                blockData.EndRequest(initResp);
                var allClient = HostServer.GetInstance().FindClientByUserId(userId);
                var targetClient = allClient.FirstOrDefault(i => i.DeviceId == blockData.FromDeviceId);
                if (targetClient != null)
                {
                    success = HostServer.GetInstance().SendBaseData(targetClient, (int)RemoteCommand.InitReverse, blockData.SrcSequence, initResp, null, 0);
                }

                blockData.SaveResponse(success);
            }

            var hostToken = Client.GetHostToken();

            LoggerFactory.GetLogger().Info($"【主分机】UserId:{userId},Init.请求设备:{hostToken.DeviceId},响应设备:{blockData?.FromDeviceId},响应内容:{JsonHelper.ToJson(initResp)},发送结果:{success}");
        }

        private bool DoHandleInitScene(ClusterInitModel model)
        {
            return Handler.HandleClusterInitModel(userId, model);
        }

        private void SaveClusterSyncTime(DateTime syncTime)
        {
            // Kept in memory for the next initScene call, and written as ticks through the
            // settings service, which the constructor queries again in cluster mode.
            clusterSyncTime = syncTime;

            var systemSettingClientService = new SystemSettingClientService();
            systemSettingClientService.UpdateClusterSyncTime(syncTime.Ticks);
        }

        private DateTime GetClusterSyncTime()
        {
            var systemSettingClientService = new SystemSettingClientService();
            return systemSettingClientService.GetClusterSyncTimeByInit();
        }

        private void HandleAction(int notifyType, int code, object data, object callbackParam, int reqType)
        {
            // Failed action notifications are dropped before any relaying or init request.
            if (code != (int)ErrorCode.Success)
                return;

            var resp = data as ActionResponse;
            if (reqType == 2)//接受主机广播处理
            {
                // A host broadcast is passed on as ActionNotify through HostServer to this user's
                // clients, and then an init request is made so this device refreshes as well.
                HostServer.GetInstance().SendBaseData(userId, (int)RemoteCommand.ActionNotify, 0);
                ActionInitRequest();
            }
            else if (reqType == 1)// 反授API通知
            {
                ActionReverseHandler(resp);
                ActionInitRequest();
            }
        }

        private void ActionReverseHandler(ActionResponse actionRes)
        {
            bool success = false;
            // Declared outside the block so the notify step below can pass the requester's device
            // id, or null when no requester was found.
            AsyncUserToken targetClient = null;
            var blockData = BlockDataService.Instance.GetBlockData(actionRes.RequestId, userId);
            if (blockData != null)
            {
                blockData.EndRequest(actionRes);
                var allClient = HostServer.GetInstance().FindClientByUserId(userId);
                targetClient = allClient.FirstOrDefault(i => i.DeviceId == blockData.FromDeviceId);
                if (targetClient != null)
                {
                    success = HostServer.GetInstance().SendBaseData(targetClient, (int)RemoteCommand.ActionReverse, blockData.SrcSequence, actionRes);
                }

                blockData.SaveResponse(success);
            }

            // Only a successful response that asks for it triggers an ActionNotify to this user's
            // clients, carrying the requesting device id.
            if (actionRes.NotifyClient && actionRes.Code == (int)ErrorCode.Success)
            {
                HostServer.GetInstance().SendBaseData(userId, (int)RemoteCommand.ActionNotify, 0, null, targetClient?.DeviceId);
            }


            var hostToken = Client.GetHostToken();

            LoggerFactory.GetLogger().Info($"【主分机】UserId:{userId},Action:{blockData?.SrcAction}.请求设备:{hostToken.DeviceId},响应设备:{blockData?.FromDeviceId},响应内容:{JsonHelper.ToJson(actionRes)},发送结果:{success}");
        }

        /// <summary>
        /// Flags for coalescing init requests. IsSyncing marks a request in flight, IsNeedSync
        /// marks that another must follow it, and SyncDateTime records when the current one was
        /// sent.
        /// </summary>
        private class InitSync
        {
            public readonly object Locker = new object();
            public bool IsNeedSync = false;
            public bool IsSyncing = false;
            public DateTime? SyncDateTime = null;
            /// <summary>
            /// Held in a field so the timer stays referenced for as long as this object lives.
            /// </summary>
            private Timer statusTimer;

            public InitSync()
            {
                // Every 10 seconds, starting immediately, clears both flags if a request has been
                // in flight for more than 10 seconds, so a cycle whose response never arrives
                // cannot block later requests. Example: a request sent at t survives the tick at
                // t+5s, but the tick at t+12s finds SyncDateTime older than now−10s and resets the
                // flags.
                statusTimer = new Timer(o =>
                {
                    try
                    {
                        lock (Locker)
                        {
                            if (!IsSyncing)
                            {
                                return;
                            }

                            if (SyncDateTime == null || SyncDateTime >= DateTime.Now.AddSeconds(-10))
                            {
                                return;
                            }

                            IsNeedSync = false;
                            IsSyncing = false;
                        }
                    }
                    catch (Exception e)
                    {
                        LoggerFactory.GetLogger().Error("增量同步状态器异常", e);
                    }

                }, null, 0, (int)TimeSpan.FromSeconds(10).TotalMilliseconds);
            }
        }

        private void ActionInitResponse()
        {
            lock (initSync.Locker)
            {
                // Called after each init response. With no follow-up pending, the cycle ends.
                // Otherwise the pending flag is consumed and a new request is sent after 2 s; the
                // sleep runs outside the lock, so other threads can still queue work, though it
                // blocks the calling thread.
                if (!initSync.IsNeedSync)
                {
                    initSync.IsSyncing = false;
                    return;
                }
                initSync.IsSyncing = true;
                initSync.IsNeedSync = false;
                initSync.SyncDateTime = DateTime.Now;
            }

            Thread.Sleep(2000);
            Client.SendInitRequest();
        }
        public void ActionInitRequest()
        {
            // Starts an init request unless one is in flight. While one is, the first caller sets
            // IsNeedSync and later callers return at once, so any number of triggers during a
            // cycle produce a single follow-up. Example: three action notifications arrive during
            // a sync; the first queues a follow-up, the other two are dropped, and
            // ActionInitResponse sends one new request.
            lock (initSync.Locker)
            {
                if (initSync.IsNeedSync)
                {
                    return;
                }
                if (initSync.IsSyncing)
                {
                    initSync.IsNeedSync = true;
                    return;
                }
                initSync.IsSyncing = true;
                initSync.IsNeedSync = false;
                initSync.SyncDateTime = DateTime.Now;
            }

            // Sent outside the lock; the flags are already set, so a concurrent call queues a
            // follow-up instead of sending again.
            Client.SendInitRequest();
        }

        private void HandleForHost(int notifyType, int code, object data, object callbackParam)
        {
            var begin = DateTime.Now;

            var req = data as ForHostDto;
            object response;
            // The service fills response, which is then sent back serialized to JSON.
            ForHostServices.GetInstance().Handle(Client.GetHostToken(), req, out response);

            #region 返回数据

            // mode 2 marks this as a response, and uid, notifyType and actionType are copied from
            // the request so the other side can match the reply to it.
            var res = new ForHostDto()
            {
                uid = req.uid,
                mode = 2,//响应
                notifyType = req.notifyType,
                actionType = req.actionType,
                response = JsonHelper.ToJson(response)
            };

            bool success = true;
            string msg;
            if (!Client.SendForHostRequest(res, out msg))
                success = false;

            #endregion

            var end = DateTime.Now;
            // Despite its name, this value holds milliseconds, and that is the figure the log
            // reports.
            var seconds = (int)(end - begin).TotalMilliseconds;

            LoggerFactory.GetLogger().Info($"【主分机】ForHost.请求内容:{JsonHelper.ToJson(req)},响应内容:{JsonHelper.ToJson(res)},发送结果:{success},接收时间:{begin},处理耗时:{seconds}");
        }

        private class ExtensionStatusUpdateHandler
        {
            public ExtensionStatusUpdateHandler()
            {

            }

            public void Handle(int status, object data)
            {
                // Status 10 stores HostConnectStatus as "1", statuses 15 and 60 store "0", and
                // status 30 attempts recovery from a failed login; other statuses are ignored.
                switch (status)
                {
                    case 30:
                        LoggerFactory.GetLogger().Info($"分机登陆失败");
                        // The message is taken from a LoginResponse or from a plain string; only a
                        // message containing "0x03" leads to a token refresh.
                        var msg = (data as LoginResponse)?.Message ?? (data as string);
                        if (!string.IsNullOrEmpty(msg) && msg.Contains("0x03"))
                        {
                            LoggerFactory.GetLogger().Info("开始刷新token");
                            if (RefreshAccessToken())
                            {
                                var client = Communication.Extension.HostClient.GetInstance();
                                // Re-authentication with the access token stored in settings
                                // happens only while connected; the success log is written either
                                // way.
                                if (client.Connected)
                                {
                                    LoggerFactory.GetLogger().Info("【主分机】重新登录");
                                    var systemSettingRepository = ObjectsContainer.GetObject<Domain.Repositories.ISystemSettingRepository>();
                                    var accessToken = systemSettingRepository.GetValue(SystemSettingKey.AccessToken, "");
                                    client.refreshToken(accessToken);
                                    client.SendManualAuth();
                                }
                                LoggerFactory.GetLogger().Info("刷新token成功");
                            }
                            else
                                LoggerFactory.GetLogger().Info("刷新token失败");
                        }
                        break;
                    case 10:
                        ObjectsContainer.GetObject<Domain.Repositories.ISystemSettingRepository>().Set(SystemSettingKey.HostConnectStatus, "1");
                        break;
                    case 15:
                        ObjectsContainer.GetObject<Domain.Repositories.ISystemSettingRepository>().Set(SystemSettingKey.HostConnectStatus, "0");
                        break;
                    case 60:
                        ObjectsContainer.GetObject<Domain.Repositories.ISystemSettingRepository>().Set(SystemSettingKey.HostConnectStatus, "0");
                        break;
                    default:
                        break;
                }
            }

            /// <summary>
            /// 刷新accessToken,通过保存的账户名和密码或保存的工号密码发起重新登录进行刷新
            /// </summary>
            /// <returns></returns>
            private bool RefreshAccessToken()
            {
                var ownerService = ObjectsContainer.GetObject<Domain.Services.IOwnerServices>();
                UserSignInResult result;
                var success = false;
                // With no stored account password, the cashier's job number and password are used;
                // otherwise the account name and password are used. The sign-in result is
                // discarded, and only the success flag is returned.
                if (string.IsNullOrEmpty(SecurityContext.Account.Password))
                {
                    success = ownerService.SignInWithCashier(SecurityContext.Account.Account, Cashier.Current.JobNumber, Cashier.Current.Password, out result, "pcinit");
                }
                else
                {
                    success = ownerService.SignIn(SecurityContext.Account.Account, SecurityContext.Account.Password, out result, "pcinit");
                }

                return success;
            }
        }
    }
}
