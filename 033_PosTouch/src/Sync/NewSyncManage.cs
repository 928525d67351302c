/*
 * Keeps one shared socket client connected to a notification server and reacts to its status
 * changes. StartSync builds the server list from dispatch domains, a fixed fallback and the last
 * server that connected, picks token or password login from stored settings, subscribes
 * OnSocketStatusUpdate and begins connecting. On connect the handler sends an init-sync request
 * built from local stamps; on an auth failure it waits, retries with a refreshed token or the
 * account password and backs off; on a last-success status it records the remote endpoint. Dispose
 * sets the stop flag that the waiting loops check.
 */
using System;
using System.Collections.Generic;

using FenlaTra.Constant;
using FenlaTra.Entity;
using FenlaTra.Tcp;


namespace PosTouch.Sync
{
    using PeltaLin.Domain;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Repositories;
    using PeltaLin.Domain.Services;
    using PeltaLin.Infrastructure;
    using PeltaLin.Infrastructure.Data.Log;
    using PeltaLin.Infrastructure.Helpers;
    using FenlaTra.Util;
    using System.Threading;
    using Application = System.Windows.Forms.Application;

    public class NewSyncManage : IDisposable
    {

        /// <summary>
        /// Volatile because the polling loops in Wait and the auth-failure handler read it while
        /// Dispose sets it, possibly from another thread.
        /// </summary>
        private volatile bool m_Stoped = false;
        private const int SLEEP_SPEC = 500;
        private const int ERROR_WAIT_TIME = 10000;
        private const int MAX_ERROR_WAIT_TIME = 600000;

        /// <summary>
        /// Number of auth failures that prompt the user to re-enter the password before the handler
        /// switches to a growing wait instead.
        /// </summary>
        private const int MAX_INPUT_PWD = 3;
        private int m_ErrorInputCount = 0;
        /// <summary>
        /// Current delay before an auth retry. It starts at ERROR_WAIT_TIME, grows by
        /// ERROR_WAIT_TIME per failure past the prompt limit, is capped at MAX_ERROR_WAIT_TIME and
        /// resets on a successful connect.
        /// </summary>
        private int m_ErrorWaitTime = 10000;

        private SocketClient m_Client;

        /// <summary>
        /// Created when the type is initialised; the constructor is private, so GetInstance is the
        /// only way to obtain it.
        /// </summary>
        private static NewSyncManage s_NewSyncManage = new NewSyncManage();
        public static NewSyncManage GetInstance()
        {
            return s_NewSyncManage;
        }

        private NewSyncManage()
        {
            m_Client = new SocketClient(true);
        }

        /// <summary>
        /// Returns null when no IP is stored and test mode is off, so the caller leaves it out of
        /// the list. A missing port defaults to 9606; a stored port that isn't numeric makes
        /// int.Parse throw.
        /// </summary>
        private ServerInfo GetLastGoodServer()
        {
            ISystemSettingRepository systemSettingRepo = ObjectsContainer.GetObject<ISystemSettingRepository>();
            string ip = systemSettingRepo.GetValue(SystemSettingKey.LastGoodServerIP, "");
            string port = systemSettingRepo.GetValue(SystemSettingKey.LastGoodServerPort, "");
            if (string.IsNullOrEmpty(ip))
            {
                if (PosClientContext.UseTestMode)
                {
                    ip = "192.168.1.120";
                }
                else
                {
                    return null;
                }
            }
            if (string.IsNullOrEmpty(port))
            {
                port = 9606.ToString();
            }
            return new ServerInfo() { Address = ip, Port = int.Parse(port) };
        }

        private void SetLastGoodServer(string ip, int port)
        {
            ISystemSettingRepository systemSettingRepo = ObjectsContainer.GetObject<ISystemSettingRepository>();
            systemSettingRepo.Set(SystemSettingKey.LastGoodServerIP, ip);
            systemSettingRepo.Set(SystemSettingKey.LastGoodServerPort, port.ToString());
        }

        private string GetToken()
        {
            ISystemSettingRepository systemSettingRepo = ObjectsContainer.GetObject<ISystemSettingRepository>();
            return systemSettingRepo.GetValue(SystemSettingKey.AccessToken, "");
        }

        private string GetRefreshToken()
        {
            ISystemSettingRepository systemSettingRepo = ObjectsContainer.GetObject<ISystemSettingRepository>();
            return systemSettingRepo.GetValue(SystemSettingKey.RefreshToken, "");
        }

        private bool IsTokenMode()
        {
            ISystemSettingRepository systemSettingRepo = ObjectsContainer.GetObject<ISystemSettingRepository>();
            // A missing setting defaults to "1", so token mode is assumed unless another value was
            // stored.
            string isMode = systemSettingRepo.GetValue(SystemSettingKey.ApiMode, "1");
            return "1".Equals(isMode);
        }

        /// <summary>
        /// Each dispatch URI contributes its host and port; the fixed socket URL is always appended
        /// last, so the list is never empty even when no dispatch domains are returned.
        /// </summary>
        private List<ServerInfo> GetDispatchServers()
        {
            List<ServerInfo> servers = new List<ServerInfo>();
            IAreaDomainServices areaDomainService = ObjectsContainer.GetObject<IAreaDomainServices>();
            List<Uri> areaDomains = areaDomainService.DispatchAreaDomains("/notifyBase/");
            if (areaDomains != null && areaDomains.Count > 0)
            {
                foreach (Uri uri in areaDomains)
                {
                    servers.Add(new ServerInfo() { Address = uri.Host, Port = uri.Port });
                }
            }
            servers.Add(new ServerInfo() { Address = APIHelper.STOCKET_URL, Port = 9606 });
            return servers;
        }

        /// <summary>
        /// Unlike ResetServerConnect, which uses only the dispatch servers, this also appends the
        /// last server that connected, when one is stored.
        /// </summary>
        private List<ServerInfo> GetServerList()
        {
            List<ServerInfo> ipList = GetDispatchServers();
            ServerInfo lastGoodIp = GetLastGoodServer();
            if (lastGoodIp != null)
            {
                ipList.Add(lastGoodIp);
            }
            return ipList;
        }

        private bool SendInitSync()
        {
            List<NotifyStamp> notifyStampList = StampManage.GetLocalStamps();
            InitSyncRequest request = new InitSyncRequest();
            request.UserId = this.m_Client.UserId;
            request.LocalStamp = notifyStampList;
            string lastNotifyTime = ObjectsContainer.GetObject<ISystemSettingRepository>().GetValue(SystemSettingKey.LastNotifyTimestamp, "");
            // Starts as a new install and is cleared only if the stored timestamp parses. An empty
            // or malformed value makes DateTime.Parse throw FormatException, which is logged, so
            // NewInstall stays true.
            request.NewInstall = true;
            if (lastNotifyTime != null)
            {
                try
                {
                    request.OldTimeStamp = DateTime.Parse(lastNotifyTime);
                    request.NewInstall = false;
                }
                catch (FormatException)
                {
                    LogHelper.LogError(string.Format("格式化本地时间format错误 {0}", lastNotifyTime), null);
                }
            }
            return this.m_Client.SendData(TcpCommand.INIT_SYNC, request, false);
        }

        /// <summary>
        /// Sleeps in 500 ms steps so a stop is noticed within one step; 10000 ms gives 20 steps.
        /// Returns false when stopped, telling the caller to abandon its work.
        /// </summary>
        private bool Wait(int nTime)
        {
            for (int i = 0; i < nTime / SLEEP_SPEC; i++)
            {
                if (m_Stoped)
                {
                    break;
                }
                Thread.Sleep(SLEEP_SPEC);
            }
            if (m_Stoped)
            {
                return false;
            }
            return true;
        }

        private void OnSocketStatusUpdate(SocketStatusEnum status, object data)
        {
            LogHelper.OutputConsole<NewSyncManage>("Socket Status Update:" + status);
            if (status == SocketStatusEnum.ConnectSucess)
            {
                // A successful connect clears the failure count and the backoff so the next auth
                // failure starts fresh.
                m_ErrorInputCount = 0;
                m_ErrorWaitTime = ERROR_WAIT_TIME;
                this.SendInitSync();
            }
            else if (status == SocketStatusEnum.AuthFail)
            {
                LogHelper.LogError("Socket登录鉴权失败.", null);
                // The failed connection is held off for the current backoff before any retry; a
                // stop during the wait ends handling.
                if (!this.Wait(m_ErrorWaitTime))
                {
                    return;
                }
                LoginMode m = LoginMode.TokenMode;
                string accessToken = GetToken();
                bool needRefresh = false;
                // With a stored token: in token mode it is refreshed, and a refused refresh nulls
                // it to force a password login; in password mode the stored token is simply
                // retried. Without a token, needRefresh stays false and the password path is
                // taken.
                if (!string.IsNullOrEmpty(accessToken))
                {
                    if (m_Client.CurrentMode == LoginMode.TokenMode)
                    {
                        IStoreApiServices sercice = ObjectsContainer.GetObject<IStoreApiServices>();
                        string newToken = null;
                        if (sercice.RefreshAccessToken(SecurityContext.Account.Account, accessToken, ref newToken))
                        {
                            accessToken = newToken;
                            needRefresh = true;
                        }
                        else
                        {
                            accessToken = null;
                        }
                    }
                    else
                    {
                        needRefresh = true;
                    }
                }
                if (accessToken == null || !needRefresh)
                {
                    // The first three failures invoke the password prompt; the fourth onward
                    // lengthen the backoff, e.g. 10000 becomes 20000, up to 600000 after repeated
                    // failures.
                    if (Interlocked.Increment(ref m_ErrorInputCount) <= MAX_INPUT_PWD)
                    {
                        Global.VerifyAccountPassword?.Invoke();
                        // EventWait
                        if (Global.VerifyAccountEvent != null)
                        {
                            // Waits for the prompt's event in 500 ms slices so Dispose can still
                            // stop this loop; the event having no timeout of its own would
                            // otherwise block indefinitely.
                            while (!m_Stoped)
                            {
                                if (Global.VerifyAccountEvent.Wait(SLEEP_SPEC))
                                {
                                    break;
                                }
                            }
                            if (m_Stoped)
                            {
                                return;
                            }
                        }
                    }
                    else
                    {
                        m_ErrorWaitTime += ERROR_WAIT_TIME;
                        if (m_ErrorWaitTime > MAX_ERROR_WAIT_TIME)
                        {
                            m_ErrorWaitTime = MAX_ERROR_WAIT_TIME;
                        }
                    }
                    LoggerFactory.GetLogger().Error("无法获取访问token! 使用密码登录.");
                    accessToken = SecurityContext.Account.Password;
                    m = LoginMode.PassWordMode;
                }
                // The new credentials and mode are stored on the client before the current socket
                // is closed.
                this.m_Client.UpdatePassword(SecurityContext.Account.Account, accessToken, m);
                this.m_Client.CloseClientSocket(false);
            }

            else if (status == SocketStatusEnum.ConnectLastSucess)
            {
                // The status data is cast to IPEndPoint; the endpoint is saved so
                // GetLastGoodServer can add it to the list on a later StartSync.
                System.Net.IPEndPoint remoteIp = (System.Net.IPEndPoint)data;
                if (remoteIp != null)
                {
                    SetLastGoodServer(remoteIp.Address.ToString(), remoteIp.Port);
                }
                else
                {
                    LoggerFactory.GetLogger().Error("获取远程地址为空.");
                }
            }
        }

        /// <summary>
        /// Locks the client like StartSync, replaces its server list with the dispatch servers only
        /// and closes the current socket.
        /// </summary>
        public void ResetServerConnect()
        {
            lock (m_Client)
            {
                List<ServerInfo> serverList = GetDispatchServers();
                m_Client.ClearServerList();
                m_Client.AddServerList(serverList);
                m_Client.CloseClientSocket(false);
            }
        }

        public bool StartSync(INotifyHandler notifyHandler)
        {

            List<ServerInfo> serverList = GetServerList();
            // Addresses that don't parse as IP literals are treated as host names and registered
            // with DnsHelper for resolution.
            foreach (ServerInfo info in serverList)
            {
                System.Net.IPAddress addr = null;
                if (!System.Net.IPAddress.TryParse(info.Address, out addr))
                {
                    DnsHelper.Instance().AddHostResolve(info.Address);
                }
            }
            lock (m_Client)
            {
                LoggerFactory.GetLogger().Info("启动新通知Socket连接.");
                m_Client.AddServerList(serverList);
                LoginMode loginMode = LoginMode.TokenMode;
                string accessToken = GetToken();
                bool tokenMode = IsTokenMode();
                // Falls back to the account password when token mode is off or no access token is
                // stored; the log masks the token as "***".
                if (!tokenMode || string.IsNullOrEmpty(accessToken))
                {
                    LoggerFactory.GetLogger().Error(string.Format("mode = {0},token = {1}, 使用密码登录.", tokenMode, string.IsNullOrEmpty(accessToken) ? "" : "***"));
                    accessToken = SecurityContext.Account.Password;
                    loginMode = LoginMode.PassWordMode;
                }
                ulong version = EncryptUtil.ConvertVersion(Application.ProductVersion);
                byte pos = 1;
                String deviceId = PosClientContext.DeviceId;
                m_Client.Init(SecurityContext.Account.Account, accessToken, version, pos, deviceId, loginMode);
                m_Client.StatusUpdateHandler += new StatusUpdateHandler(OnSocketStatusUpdate);
                m_Client.SetNotifyCallback(notifyHandler);
                // The returned value is whatever BeginConnect reports; status changes then arrive
                // through OnSocketStatusUpdate.
                return m_Client.BeginConnect();
            }
        }

        public void Dispose()
        {
            m_Client.Dispose();
            m_Client = null;
            // Setting the stop flag lets any Wait or verify-event loop still running in the status
            // handler exit.
            m_Stoped = true;
        }
    }
}
