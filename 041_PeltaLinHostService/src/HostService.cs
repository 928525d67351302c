/*
 * Runs as a Windows service that hosts the local POS host server. At start it loads an RSA key
 * pair from system settings, registers offline service and print implementations, and starts the
 * socket server on the default port. If this device is configured as host, it also starts
 * background work: IP registration, UDP broadcast and listening, periodic data cleanup, and a
 * connection to an online cloud host. LocalServerLogic is the socket handler shared by the host
 * server and the ExtensionCluster client, and it can forward traffic only after InitExtension
 * hands it that client. isHostServer gates the background loops, and closeHostServer clears it
 * when another device holds the host role. RefreshToken is the callback the client uses, throttled
 * to one attempt per five minutes.
 */
using Newtonsoft.Json;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories.Implementations;
using PeltaLin.Domain.Services;
using PeltaLin.HostExtension;
using PeltaLin.HostExtension.Common;
using PeltaLin.HostExtension.Communication;
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.Communication.Extension;
using PeltaLin.HostExtension.Communication.Host;
using PeltaLin.HostExtension.DataServices;
using PeltaLin.HostExtension.Objects;
using PeltaLin.HostExtension.Services;
using PeltaLin.HostService.Services;
using PeltaLin.HostService.Services.Print;
using PeltaLin.HostService.ViewModels;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Objects;
using PosTouch;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceProcess;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using SystemSetting = PeltaLin.Domain.Objects.SystemSetting;
using SystemSettingKey = PeltaLin.Domain.Objects.SystemSettingKey;
using GetHostResponseModel = PeltaLin.Domain.Objects.GetHostResponseModel;
using ProductServices = PeltaLin.HostExtension.ProductServices;
using ExtensionRegisterResponseModel = PeltaLin.HostExtension.Communication.Host.ExtensionRegisterResponseModel;

namespace PeltaLin.HostService {
    public class HostService : ServiceBase, IRefreshToken {
        /// <summary>
        /// Socket handler that routes sync and agent traffic to the cloud host through the
        /// ExtensionCluster passed to setClient; until that happens, each method that needs the
        /// client returns early or fails.
        /// </summary>
        public class LocalServerLogic : ServerLogic {
            private ExtensionCluster client;

            /// <summary>
            /// Called from InitExtension only after client.Start(), so requests handled before then
            /// see a null client.
            /// </summary>
            public void setClient(ExtensionCluster client) {
                this.client = client;
            }

            /// <summary>
            /// Parses the stored owner's UserId, e.g. "12" gives 12. It returns 1 when there is no
            /// owner or the value is not an integer, e.g. "abc" gives 1 rather than the 0 that
            /// TryParse leaves in userId.
            /// </summary>
            public override int GetSingleUserId() {
                OwnerRepository ownerRepository = new OwnerRepository();
                Owner owner = ownerRepository.Get();
                int userId = 1;
                if (owner == null || !Int32.TryParse(owner.UserId, out userId)) {
                    return 1;
                }

                return userId;
            }

            /// <summary>
            /// Sends nothing when there is no client, when the client is not in cluster mode, when
            /// the client's own device id is in ignoreDeviceSNs, or when online agent sync is off
            /// for the token's user.
            /// </summary>
            public override void HostSyncAction(AsyncUserToken token, ActionResponse resp, int command, params string[] ignoreDeviceSNs) {
                if (client == null) {
                    return;
                }

                if (!client.Client.m_isCluster) {
                    return;
                }

                if (ignoreDeviceSNs.Contains(client.deviceId)) {
                    return;
                }

                if (!connModeTool.IsOpenOnlineAgentSync(token.UserId)) {
                    return;
                }

                // Only the notify action type of resp is carried upstream, with an empty message;
                // the rest of resp is not sent.
                ActionResponse respReverse = ActionResponse.Success(resp.NotifyClientActionType, "");


                // The command is mapped through CommandConstant.reverse and tagged with the
                // originating device id before sending; ActionInitRequest then runs on the cluster
                // client.
                client.Client.SendBaseRequest(CommandConstant.reverse(command), respReverse, null, token.DeviceId, 2, false);
                client.ActionInitRequest();
            }


            /// <summary>
            /// The device acts as agent host only when offline agent sync is open for the token's
            /// user.
            /// </summary>
            public override bool IsAgentHost(AsyncUserToken token) {
                return connModeTool.IsOpenOfflineAgentSync(token.UserId);
            }

            /// <summary>
            /// Forwards a local device's request to the cloud host. toToken is the host token from
            /// the client, or null with a code 300 failure when no client is connected. BlockData
            /// records the source command, action, sequence, uid and time. ToCommand is set to
            /// srcCommand, so the command goes upstream unchanged.
            /// </summary>
            public override T AgentHostRequest<T>(AsyncUserToken token, int srcCommand, int srcAction, int srcSequence, long uid, object data, out AsyncUserToken toToken) {
                if (client == null) {
                    toToken = null;
                    return FailResponse<T>("未连接云主机");
                }
                toToken = client.Client.GetHostToken();
                BlockData blockData = new BlockData(uid, token.UserId, token.DeviceId, toToken?.DeviceId, srcCommand, srcAction, srcSequence, data, DateTime.Now);
                blockData.ToCommand = srcCommand;
                blockData.SendData = data;
                return SendOnline<T>(blockData);
            }

            /// <summary>
            /// Relays a response upstream only in cluster mode; false tells the caller nothing was
            /// sent.
            /// </summary>
            public override bool AgentHostResponse(AsyncUserToken token, int command, int sequence, object data) {
                if (client == null) {
                    return false;
                }

                if (!client.Client.m_isCluster) {
                    return false;
                }
                client.Client.SendBaseRequest(command, data, null, null, 1, false);
                return true;
            }

            /// <summary>
            /// On a successful send it marks the block data as requested, calls BeginRequest and
            /// returns a new default T, not the remote reply. On failure it returns code 300 naming
            /// this device's key. client must be non-null; AgentHostRequest checks this, but direct
            /// callers must check it themselves.
            /// </summary>
            public T SendOnline<T>(BlockData blockData) where T : BaseResponse, new() {
                bool success = client.Client.SendBaseRequest(blockData.ToCommand, blockData.SendData, null, blockData.FromDeviceId, 1, false);
                if (success) {
                    blockData.RequestState = true;
                    blockData.BeginRequest();
                    return new T();
                }
                else {
                    return FailResponse<T>("本地主机(" + client.Client.GetDeviceKey() + ")转发失败");
                }
            }

            /// <summary>
            /// Code 300 with a message is the failure shape every forwarding path in this class
            /// returns.
            /// </summary>
            private T FailResponse<T>(string msg) where T : BaseResponse, new() {
                T resp = new T();
                resp.Code = 300;
                resp.Message = msg;
                return resp;
            }
        }

        internal const String SERVICE_NAME = "PeltaLinHostService";
        /// <summary>
        /// Read from settings in the constructor and cleared by closeHostServer; the broadcast,
        /// IP-listen and UDP-receive loops keep running only while it is true.
        /// </summary>
        bool isHostServer = false;
        private HostServices hostServices;
        private SystemSettingRepository systemSettingRepository;
        private ConnModeTool connModeTool;
        /// <summary>
        /// Last IP set seen by StartListenIP; null forces registration on the first pass.
        /// </summary>
        private IEnumerable<string> hostIps = null;
        private HostActionHandler hostHandler;
        private LocalServerLogic logic;
        /// <summary>
        /// Remaining broadcast credits: each Broadcast call decrements it, triggers add to it, and
        /// the broadcast loop sends every 10 seconds while it is positive.
        /// </summary>
        private int broadcastTimes = 0;
        /// <summary>
        /// Stays 1 until StartServer reads the owner's user id.
        /// </summary>
        private int userId = 1;
        private ExtensionCluster client;
        private UdpClient UDPrece;
        private Timer systemSleepTimer;
        private Timer connModeTimer;
        private Timer clearDataTimer;
        private string rsaPrivateKey;
        private string rsaPublicKey;
        /// <summary>
        /// Static event set in OnStop so anything waiting on it can see the service stopping.
        /// </summary>
        public static ManualResetEvent s_StopEvent = new ManualResetEvent(false);

        /// <summary>
        /// The host flag is read here, before OnStart, so StartServer can branch on it. Data
        /// reporting is initialized and a counter of 1 is reported for this service's start.
        /// </summary>
        public HostService() {
            LoggerFactory.GetLogger().Info("HostService::HostService");

            this.ServiceName = SERVICE_NAME;
            systemSettingRepository = new SystemSettingRepository();
            hostServices = new HostServices();
            isHostServer = IsHostServer();

            PeltaLin.Domain.Services.DataReportServicesFactory.DataReportService.InitService(true);
            PeltaLin.Domain.Services.DataReportServicesFactory.DataReportService.ReportCounter(Domain.Objects.DataReportKey.PosHostService, 1);
        }

        /// <summary>
        /// Order matters here. The private key must exist before HostServer.Init uses it, and logic
        /// must be the socket handler before Start accepts connections. connModeTool and userId
        /// must be resolved before the host-only loops that read them start. msg is filled only for
        /// a missing key; any other exception is logged and returns false with an empty msg.
        /// </summary>
        internal bool StartServer(out string msg) {
            LoggerFactory.GetLogger().Info("StartServer 开始启动客户端主机服务");
            msg = String.Empty;
            try {
                rsaPrivateKey = GetRSAPrivateKey();
                // A missing or empty HostRSAPrivateKey setting aborts startup, which makes OnStart
                // throw.
                if (string.IsNullOrEmpty(rsaPrivateKey)) {
                    msg = "RSAPrivateKey is null!";
                    LoggerFactory.GetLogger().Info("StartServer 异常退出：" + msg);
                    return false;
                }
                rsaPublicKey = GetRSAPublicKey();

                PosClientContext.IsChineseFood = true;
                // MapDelegateIfNotExit keeps any registration that already exists, so these
                // offline implementations apply only when nothing else is registered.
                Core.InstanceFactory.Current.MapDelegateIfNotExit<ConnModeTool>(() => new OfflineConnModeTool());
                Core.InstanceFactory.Current.MapDelegateIfNotExit<PeltaLin.HostExtension.DataServices.HangOrderService>(() => new LocalHangOrderService());
                ObjectsContainer.GetObject<PeltaLin.HostExtension.DataServices.HangOrderService>().init();
                ObjectsContainer.Map<ProductServices, OfflineProductServices>();
                Core.InstanceFactory.Current.MapDelegateIfNotExit<IProductStockOccupationService>(() => new PeltaLin.Domain.Services.Implementations.ProductStockOccupationService(), null, false);
                LoggerFactory.GetLogger().Info("StartServer HostServer实例初始化");
                HostServer.GetInstance().Init(2000, 1024, rsaPrivateKey);
                logic = new LocalServerLogic();
                HostServer.GetInstance().SetSocketHandler(logic);

                hostHandler = new HostActionHandler();
                logic.SetEventCallback(hostHandler);

                LoggerFactory.GetLogger().Info("StartServer HostServerStart");
                IPEndPoint ep = new IPEndPoint(IPAddress.Any, ServerConstant.DEFAULT_LISTEN_PORT);
                // HostServiceStatus becomes "1" only if listening started; startup continues even
                // if it did not, and OnStop resets the status to "0".
                if (HostServer.GetInstance().Start(ep)) {
                    systemSettingRepository.Set(SystemSettingKey.HostServiceStatus, "1");
                }

                LoggerFactory.GetLogger().Info("StartServer 注入打印相关实现");
                PrintReceiptService.AddInstance(PrintServiceType.Default, new OfflinePrintReceiptService());
                PrintReceiptCommonService.Init(new OfflinePrintReceiptCommonService());
                PrintReceiptService.AddInstance(PrintServiceType.Ticket, new TicketPrintService());
                PrintReceiptService.AddInstance(PrintServiceType.KitchenPrint, new KitchenTicketPrintService());
                PrintReceiptService.AddInstance(PrintServiceType.Bill, new BillTicketPrintService());
                PrintReceiptService.AddInstance(PrintServiceType.PreOrder, new PreOrderTicketPrintService());
                PrintReceiptService.AddInstance(PrintServiceType.Invoice, new InvoicePrintService());
                PrintReceiptService.AddInstance(PrintServiceType.CashierLabel, new LabelPrintService());
                PrintReceiptService.AddInstance(PrintServiceType.RefundForWebOrderTicketPrint, new RefundForWebOrderTicketPrintService());
                ForHostServices.Init(new OfflineForHostService());

                // Resolved after the mappings above so the offline default is available.
                connModeTool = ObjectsContainer.GetObject<ConnModeTool>();
                userId = logic.GetSingleUserId();

                // Host-only work: the task manager, IP registration loop, broadcast loop, UDP
                // listener and cleanup timer start first, then the client connection is started.
                if (isHostServer) {
                    TaskManager.GetInstance().Init(userId);
                    StartListenIP();
                    StartServerBroadcast();
                    ReceiveServerInfo();
                    StartClearData();
                    StartClient();
                    LoggerFactory.GetLogger().Info("StartServer isHostServer End");
                }

                // Runs on every device, host or not.
                InitSystemSleep();
                LoggerFactory.GetLogger().Info("启动客户端主机服务完成");
                return true;
            }
            catch (Exception ex) {
                LoggerFactory.GetLogger().Error("can not start to server!", ex);
                return false;
            }
        }

        /// <summary>
        /// Returns if the timer already exists, so repeated StartClient runs never stack timers;
        /// closeHostServer disposes and nulls it so it can be recreated. It polls every 10 seconds
        /// after a 10-second delay. It acts only when the mode string changes, and then only starts
        /// a client if none exists and online connection is open.
        /// </summary>
        private void InitConnModeTimer() {
            if (connModeTimer != null) {
                return;
            }
            // oldMode lives in the closure and is updated on each change, so a switch from mode A
            // to B is handled once and later B-to-B ticks do nothing.
            string oldMode = connModeTool.GetHostConnMode(userId);
            connModeTimer = new Timer((o) => {
                string mode = connModeTool.GetHostConnMode(userId);
                if (oldMode == mode) {
                    return;
                }
                oldMode = mode;
                if (client == null) {
                    if (connModeTool.IsOpenOnlineConn(userId)) {
                        StartClient();
                    }
                }
            }, null, 10 * 1000, 10 * 1000);
        }

        private void InitSystemSleep() {
            // Fires immediately and then every 30 seconds; a failure to disable hibernation is
            // only logged and retried on the next tick.
            systemSleepTimer = new Timer((o) => {
                if (!NativeMethods.DisableAutoHibernate()) {
                    LoggerFactory.GetLogger().ErrorAsync("禁用电源管理睡眠功能失败.");
                }
            }, null, 0, 30 * 1000);
        }

        /// <summary>
        /// Runs on a task so OnStart is not blocked by GetHostFromApi's long retries.
        /// HostLocalStatus is reset to "0" first, and later failures overwrite it with "0:" plus a
        /// reason.
        /// </summary>
        private void StartClient() {
            Task.Factory.StartNew(() => {
                try {
                    systemSettingRepository.Set(SystemSettingKey.HostLocalStatus, "0");

                    GetHostResponseModels hostList = GetHostFromApi();
                    if (hostList == null || hostList.hosts.Count <= 0) {
                        LoggerFactory.GetLogger().Error("已超过规定时间，不再读取云主机配置");
                        return;
                    }

                    // The first offline entry is taken as the local host. If it is missing or has
                    // another device id, this device gives up the host role.
                    var localHost = hostList.hosts.FirstOrDefault(i => !i.isOnline);
                    if (!checkHost(localHost)) {
                        closeHostServer();
                        return;
                    }

                    // The mode timer starts only once this device is confirmed as host, so a later
                    // mode change can start the client if no online host was found now.
                    InitConnModeTimer();

                    var onlineHost = hostList.hosts.FirstOrDefault(i => i.isOnline);
                    if (onlineHost == null) {
                        LoggerFactory.GetLogger().Info("无可用云主机：" + JsonHelper.ToJson(hostList));
                        systemSettingRepository.Set(SystemSettingKey.HostLocalStatus, "0:无可用云主机");
                        return;
                    }

                    LoggerFactory.GetLogger().Info("开始连接云主机：" + JsonHelper.ToJson(onlineHost));
                    // Cluster mode is on when the API returned more than one host entry.
                    InitExtension(onlineHost, hostList.hosts.Count > 1);

                }
                catch (Exception ex) {
                    LoggerFactory.GetLogger().Error("连接云主机异常", ex);
                }
            });
        }

        /// <summary>
        /// Makes up to 41 attempts. After failed attempt n it sleeps 5n seconds, so 5, 10, 15 and
        /// so on, adding up to 4305 seconds if all 41 fail, and then it returns null. If GetHost2
        /// reports failure but still fills hostList, it sleeps once and then uses that list.
        /// </summary>
        private PeltaLin.Domain.Objects.GetHostResponseModels GetHostFromApi() {
            GetHostResponseModels hostList = null;
            string msg = null;
            for (int times = 1; times <= 41; times++) {
                if (!hostServices.GetHost2(out hostList, out msg) || hostList == null) {
                    Thread.Sleep(1000 * 5 * times);
                }
                if (hostList == null) {
                    LoggerFactory.GetLogger().Error( (times * 50) + "秒内依旧无法读取主机配置："+ msg);
                    systemSettingRepository.Set(SystemSettingKey.HostLocalStatus, "0:无法读取云主机配置:"+msg);
                    continue;
                }
                break;
            }
            return hostList;
        }

        /// <summary>
        /// Builds a host list from a single GetHost call. An online host is followed by its
        /// localHost, if present. An offline host is followed by the first online cluster entry,
        /// which gives the offline/online pair StartClient looks for.
        /// </summary>
        private bool GetHost(out GetHostResponseModels hostList, out string msg) {
            if (hostServices.GetHost(out GetHostResponseModel host, out msg)) {
                hostList = new GetHostResponseModels();
                hostList.hosts.Add(host);
                if (host.isOnline) {
                    if (host.localHost != null) {
                        hostList.hosts.Add(host.localHost);
                    }
                }
                else {
                    foreach (var cluster in host.clusters) {
                        if (cluster.isOnline) {
                            hostList.hosts.Add(cluster);
                            break;
                        }
                    }
                }
                return true;
            }
            else {
                hostList = null;
                return false;
            }
        }

        /// <summary>
        /// The token comes from the cached setting value first, then a direct settings lookup, then
        /// a refresh through the store API. If all of these fail, tokenTemp stays null or empty and
        /// the client is still built with it.
        /// </summary>
        private void InitExtension(GetHostResponseModel onlineHost, bool isCluster) {
            OwnerRepository ownerRepository = new OwnerRepository();
            Owner owner = ownerRepository.Get(false);
            var tempToken = systemSettingRepository.Get(SystemSettingKey.AccessToken);
            string tokenTemp = null;
            if (tempToken == null || tempToken.Value == null || tempToken.Value.Length == 0) {
                LoggerFactory.GetLogger().Error("【主机】获取缓存TOKEN失败.尝试通过数据库查询获取.");
                tokenTemp = systemSettingRepository.GetValue(SystemSettingKey.AccessToken);
            } else {
                tokenTemp = tempToken.Value;
            }

            if (tokenTemp == null || tokenTemp.Length == 0) {
                var api = ObjectsContainer.GetObject<IStoreApiServices>();
                string accessToken = null;
                // The refresh is attempted with the empty or null old token and the current
                // security context account.
                if (api.RefreshAccessToken(SecurityContext.Account.Account, tokenTemp, out accessToken)) {
                    tokenTemp = accessToken;
                    LoggerFactory.GetLogger().Error("【主机】获取本地存储TOKEN失败." + "已主动刷新TOKEN.");
                } else {
                    LoggerFactory.GetLogger().Error("【主机】获取本地存储TOKEN失败."+ "且无法主动刷新TOKEN！");
                }
            }

            // One ServerInfo per IP of the online host, each with the same device id, port and
            // online flag, so the client has every address to try.
            List<ServerInfo> serverInfos = new List<ServerInfo>();
            foreach (string ip in onlineHost.GetHostIpList()) {
                ServerInfo serverInfo = new ServerInfo {
                    DeviceId = onlineHost.hostDeviceId,
                    Address = ip,
                    Port = onlineHost.hostPort,
                    IsOnline = onlineHost.isOnline,
                };
                serverInfos.Add(serverInfo);
            }

            // Holds a single entry keyed by the host's online flag, mapping it to that host's key
            // data.
            Dictionary<bool, string> keydatas = new Dictionary<bool, string>();
            keydatas[onlineHost.isOnline] = onlineHost.keydata;

            LoggerFactory.GetLogger().Info("当前主机version: " + PosClientContext.ApplicationFullVersion +
                                        ", DeviceId: " + PosClientContext.DeviceId);
            // The client is stored in the field before Start, and its handler, socket handler and
            // token-refresh callback are set before Start, so its first events already use them.
            client = new ExtensionCluster(userId, owner.Account, PosClientContext.ApplicationIntVersion, PosClientContext.ApplicationFullVersion, PosClientContext.DeviceId, PosClientContext.DeviceName, tokenTemp, keydatas, serverInfos, isCluster);
            client.Handler = hostHandler;
            client.Client.SocketHandler = logic;
            client.SetRefreshInterface(this);
            client.Start();

            logic.setClient(client);
            LoggerFactory.GetLogger().Info("云主机连接成功");
        }

        /// <summary>
        /// The flag is "0" only when a localHost exists and its device id differs from this device;
        /// a null localHost gives "1". The flag is persisted and the matching bool returned.
        /// </summary>
        private bool UpdateIsHostServer(GetHostResponseModel hostData) {
            var flag = hostData.localHost != null && hostData.localHost.hostDeviceId != PosClientContext.DeviceId ? "0" : "1";
            systemSettingRepository.Set(SystemSettingKey.IsHostServer, flag, "是否主机");
            return "1".Equals(flag);
        }

        private void StartClearData() {
            // First run 3 minutes after start, then every 6 hours. Host records are purged once
            // older than 7 days, and dirty pending orders once older than 2 days. A failure is
            // logged and retried on the next tick.
            clearDataTimer = new Timer((o) => {
                try {
                    DateTime now = DateTime.Now;
                    DateTime delDate = now.AddDays(-7);

                    TableStatusService tableService = new TableStatusService();
                    PendingOrderService pendingService = new PendingOrderService();
                    SelfServiceOrderHistoryService selfService = new SelfServiceOrderHistoryService();
                    LorroDorConfigService lorroDorService = new LorroDorConfigService();
                    ServiceBellService bellService = new ServiceBellService();
                    OrderThirdCouponInfoService thirdCouponService = new OrderThirdCouponInfoService();
                    PendingOrderCouponCostService orderCouponService = new PendingOrderCouponCostService();
                    HostSettingService hostSettingService = new HostSettingService();
                    TableStatusLockService tableLockService = new TableStatusLockService();

                    // One host connection is shared by all deletions in this block and disposed at
                    // its end.
                    using (var conn = tableService.CreateHostConn()) {
                        tableService.DeleteByDel(conn, delDate);

                        pendingService.DeleteDirtyData(conn, now.AddDays(-2));
                        pendingService.DeletePendingOrderByDel(conn, delDate);

                        pendingService.DeletePendingOrderRefundItemsBySyncDateTime(conn, delDate);

                        selfService.DeleteServiceOrderHistoryByDays(conn, delDate);

                        lorroDorService.DeleteByDel(conn, delDate);
                        bellService.DeleteByDel(conn, delDate);
                        thirdCouponService.DeleteByDel(conn, delDate);
                        orderCouponService.DeleteByDel(conn, delDate);
                        hostSettingService.DelFullSync(conn, delDate);
                        tableLockService.DeleteByDel(conn, delDate);

                        BlockDataService.Instance.Del(conn, delDate);
                    }

                    KdsLogRepository kdsLog = new KdsLogRepository();
                    // KDS logs and print history are trimmed by their repositories, each given -15
                    // as the age argument.
                    kdsLog.DeleteHistoryLog(-15);

                    PrintHistoryRepository printHistoryRepos = new PrintHistoryRepository();
                    printHistoryRepos.DeletePrintHistroy(-15);
                }
                catch (Exception ex) {
                    LoggerFactory.GetLogger().Error("删除无用数据失败", ex);
                }
            }, null, 180 * 1000, 6 * 3600 * 1000);
        }

        /// <summary>
        /// Listens on a long-running task for host broadcasts on the server UDP port. The loop ends
        /// when the socket is disposed, when isHostServer is false, or after three consecutive
        /// handling errors; a good datagram resets the counter to 3. Because Receive blocks, a
        /// cleared isHostServer is only noticed after the next datagram or when OnStop closes the
        /// socket.
        /// </summary>
        private void ReceiveServerInfo() {
            Task.Factory.StartNew(() => {
                try {
                    UDPrece = new UdpClient(new IPEndPoint(IPAddress.Any, ServerConstant.UDP_BROADCAST_PORT_SERVER));
                    UDPrece.Client.SendTimeout = 5000;
                    IPEndPoint remote = new IPEndPoint(IPAddress.Any, 0);
                    Byte[] receiveBytes = null;
                    int countError = 3;

                    while (isHostServer && countError > 0) {
                        try {
                            receiveBytes = UDPrece.Receive(ref remote);
                            handleReceiveInfo(receiveBytes);
                            countError = 3;
                        }
                        catch (System.ObjectDisposedException) {
                            break;
                        }
                        catch (Exception ex) {
                            LoggerFactory.GetLogger().Error("接收并处理主机广播数据失败", ex);
                            countError--;
                        }
                    }
                }
                catch (Exception ex) {
                    LoggerFactory.GetLogger().Error("接收主机广播数据失败", ex);
                }
                finally {
                    if (UDPrece != null)
                        UDPrece.Close();
                }
            }, TaskCreationOptions.LongRunning);
        }

        /// <summary>
        /// Acts only on a non-empty JSON broadcast from another device that claims the host role
        /// for user 1 or this device's user. It then asks the API who the host is. If the API does
        /// not name this device, this device gives up the role. Either way it broadcasts at once,
        /// with whatever isHostServer now holds, and adds 30 credits.
        /// </summary>
        private void handleReceiveInfo(byte[] buffer) {
            if (buffer == null || buffer.Length == 0) {
                return;
            }
            string revMsg = Encoding.UTF8.GetString(buffer);
            ExtensionRegisterResponseModel hostData = JsonHelper.ToObject<ExtensionRegisterResponseModel>(revMsg);
            if (hostData == null) {
                return;
            }
            if (!hostData.IsHostServer) {
                return;
            }
            if (string.IsNullOrEmpty(hostData.HostDeviceId) || hostData.HostDeviceId == PosClientContext.DeviceId) {
                return;
            }

            if (hostData.HostUserId != 1 && hostData.HostUserId != userId) {
                return;
            }

            if (hostServices.GetHost(out GetHostResponseModel host, out _)) {
                if (host != null) {
                    if (!checkHost(host)) {
                        closeHostServer(); 
                    }
                    updateBroadcastTimesAndTrigger(30);
                }
            }
        }

        /// <summary>
        /// True only for a non-null entry whose device id is this device's id.
        /// </summary>
        private bool checkHost(GetHostResponseModel localHost) {
            if (localHost == null) {
                return false;
            }
            if (localHost.hostDeviceId != PosClientContext.DeviceId) {
                return false;
            }
            return true;
        }


        /// <summary>
        /// Starts with 3 credits. While credits are positive it broadcasts, if offline connection
        /// is open, and then waits 10 seconds; otherwise it polls every second. Credits drop only
        /// when Broadcast actually runs, so they are kept while offline connection is closed.
        /// </summary>
        private void StartServerBroadcast() {
            broadcastTimes = 3;
            Task.Factory.StartNew(() => {
                while (isHostServer) {
                    if (broadcastTimes > 0) {
                        if (connModeTool.IsOpenOfflineConn(userId)) {
                            Broadcast();
                        }
                        Thread.Sleep(10 * 1000);
                    } else {
                        Thread.Sleep(1000);
                    }
                }
            }, TaskCreationOptions.LongRunning);
        }

        private void Broadcast() {
            // The lock on hostServices keeps broadcasts from the listener, broadcast loop and IP
            // loop from interleaving. The payload carries this device's IPs joined by commas, the
            // listen port, the host flag and the public key.
            lock (hostServices) {
                IEnumerable<string> ips = hostServices.GetDeviceIPString();
                ServerBroadcast.SendServerInfo(new ExtensionRegisterResponseModel {
                    HostUserId = userId,
                    HostDeviceId = PosClientContext.DeviceId,
                    HostIpList = string.Join(",", ips),
                    HostPort = ServerConstant.DEFAULT_LISTEN_PORT,
                    IsHostServer = isHostServer,
                    Keydata = rsaPublicKey,
                });
            }
            Interlocked.Decrement(ref broadcastTimes);
        }

        /// <summary>
        /// Sends immediately, then adds credits. For example, with 0 credits, trigger(30) makes
        /// Broadcast drop the count to -1 and the add bring it to 29, so about 29 more sends follow
        /// at 10-second intervals.
        /// </summary>
        private void updateBroadcastTimesAndTrigger(int times) {
            Broadcast();
            Interlocked.Add(ref broadcastTimes, times);
        }

        /// <summary>
        /// Every 10 seconds while host, and only when offline connection is open, compares the
        /// current IPs with the last set. A change re-registers and triggers 30 broadcasts, while a
        /// failed registration triggers 1. hostIps is updated only after a successful registration,
        /// so a failed one is retried on the next pass.
        /// </summary>
        private void StartListenIP() {
            Task.Factory.StartNew(() => {
                bool hasNetwork = true;
                while (isHostServer) {
                    if (connModeTool.IsOpenOfflineConn(userId)) {
                        bool isUpdateIps = false;
                        try {
                            IEnumerable<string> ips = hostServices.GetAllIPString();
                            isUpdateIps = needUpdateIps(ips);

                            if (isUpdateIps) {
                                ReplaceHostIP(ips);
                                LoggerFactory.GetLogger().Info(string.Format("主机IP更新至API完成.ips:[{0}]", JsonHelper.ToJson(ips)));
                                updateBroadcastTimesAndTrigger(30);
                            }

                            hostIps = ips;
                        }
                        catch (Exception ex) {
                            LoggerFactory.GetLogger().Error("更新主机IP失败", ex);
                            if (isUpdateIps) {
                                updateBroadcastTimesAndTrigger(1);
                            }
                        }

                        // Runs only when the IP set is unchanged. It checks connectivity against
                        // the cloud host address, which is null when not connected. No network
                        // adds one broadcast on every pass, and coming back online adds 6.
                        if (!isUpdateIps) {
                            string msg = string.Empty;
                            bool newHasNetwork = NetHelper.CheckConnectNetwork(out msg, getServerIp()) == 1;
                            if (!newHasNetwork) {
                                updateBroadcastTimesAndTrigger(1);
                            } else if (!hasNetwork) {
                                updateBroadcastTimesAndTrigger(6);
                            }

                            hasNetwork = newHasNetwork;
                        }
                    }
                    Thread.Sleep(10 * 1000);
                }
            }, TaskCreationOptions.LongRunning);
        }

        /// <summary>
        /// Null when there is no client or it has no online server.
        /// </summary>
        private string getServerIp() {
            if (client == null || client.Client == null) {
                return null;
            }
            ServerInfo si = client.Client.GetOnlineServer();
            if (si == null) {
                return null;
            }
            return si.Address;
        }

        /// <summary>
        /// Compares by count and membership, ignoring order. For example, [a,b] against a stored
        /// [b,a] gives false, and [a,b] against a stored [a,a] gives true because b is missing.
        /// </summary>
        private bool needUpdateIps(IEnumerable<string> ips) {
            if (hostIps == null) {
                return true;
            }
            if (hostIps.Count() != ips.Count()) {
                return true;
            }
            foreach (var ip in ips) {
                if (!hostIps.Contains(ip)) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Registers the IPs with the listen port, device id and version. An ex of 10001 makes this
        /// device give up the host role before the result is checked, and a failed registration
        /// throws to StartListenIP's catch.
        /// </summary>
        private void ReplaceHostIP(IEnumerable<string> ips) {
            bool registered = hostServices.RegisterHost(ips, ServerConstant.DEFAULT_LISTEN_PORT, PosClientContext.DeviceId, PosClientContext.ApplicationFullVersion, out _, out int ex);
            if (ex == 10001) {
                closeHostServer();
            }
            if (!registered) {
                throw new Exception("主机IP注册失败");
            }
        }

        /// <summary>
        /// A missing setting reads as an empty string; StartServer rejects an empty private key but
        /// does not check the public key.
        /// </summary>
        private string GetRSAPrivateKey() {
            return systemSettingRepository.GetValue("HostRSAPrivateKey", "");
        }

        private string GetRSAPublicKey() {
            return systemSettingRepository.GetValue("HostRSAPublicKey", "");
        }

        /// <summary>
        /// Persists IsHostServer "0" so the next start also runs as non-host, and clears the
        /// in-memory flag so the host loops stop. The mode timer is disposed and nulled so it can
        /// be recreated. The client is closed but the field keeps its reference, and the task
        /// manager stops updating.
        /// </summary>
        private void closeHostServer() {
            LoggerFactory.GetLogger().Info("【主分机】当前设备非主机，已被其他设备注册为主机");
            systemSettingRepository.Set(SystemSettingKey.IsHostServer, "0", "是否主机");
            isHostServer = false;
            connModeTimer?.Dispose();
            connModeTimer = null;
            client?.Close();
            TaskManager.GetInstance().IsStopUpdate = true;
        }

        private bool IsHostServer() {
            // A missing setting defaults to "1", so a device counts as host until told otherwise.
            string openHostDevice = systemSettingRepository.GetValue(SystemSettingKey.IsHostServer, "1");
            return "1" == openHostDevice;
        }

        protected override void Dispose(bool disposing) {
        }

        /// <summary>
        /// Closing the UDP socket ends the receive loop through ObjectDisposedException. The status
        /// is reset to "0" so settings no longer show the service running, and any error during
        /// shutdown is only logged.
        /// </summary>
        protected override void OnStop() {
            try {
                s_StopEvent.Set();
                HostServer.GetInstance().Dispose();
                if (UDPrece != null)
                    UDPrece.Close();
                AppPrinter.ExitThread();
                systemSettingRepository.Set(SystemSettingKey.HostServiceStatus, "0");
            }
            catch (Exception ex) {
                LoggerFactory.GetLogger().Error("【主分机】HostService.OnStop Error", ex);
            }
        }

        protected override void OnShutdown() {
        }

        protected override void OnStart(string[] args) {
            // Throwing from OnStart makes the service fail to start instead of running
            // half-initialized.
            if (!StartServer(out string msg)) {
                LoggerFactory.GetLogger().Error("【主分机】HostService.OnStart Error，具体信息：" + (string.IsNullOrEmpty(msg) ? "未知原因" : msg));
                throw new Exception("【主分机】HostServer.OnStart Error" + msg);
            }
        }

        /// <summary>
        /// Time of the last refresh attempt, read and written only under objLockRefreshToken.
        /// </summary>
        private DateTime? m_LastRefreshTime = null;
        private Object objLockRefreshToken = new object();

        /// <summary>
        /// A call within 5 minutes of the last attempt returns false with a null token; for
        /// example, an attempt at minute 0, a call at minute 3 is refused, and one at minute 5
        /// proceeds. The timestamp is set under the lock before the API call, so concurrent callers
        /// are refused while a refresh is in flight. A failed refresh clears it so the next call
        /// may retry at once.
        /// </summary>
        public bool RefreshToken(string account, string oldToken, ref string newToken) {
            lock (objLockRefreshToken) {

                if (m_LastRefreshTime != null) {
                    if ((DateTime.Now - m_LastRefreshTime.Value).TotalMinutes < 5) {
                        newToken = null;
                        return false;
                    }
                }

                m_LastRefreshTime = DateTime.Now;
            }

            var api = ObjectsContainer.GetObject<IStoreApiServices>();
            string token = null;
            if (api.RefreshAccessToken(account, oldToken, out token)) {
                newToken = token;
                return true;
            } else {
                lock (objLockRefreshToken) {
                    m_LastRefreshTime = null;
                }

                newToken = null;
                return false;
            }
        }
    }
}
