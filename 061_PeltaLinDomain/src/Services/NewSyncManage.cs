/*
 * Keeps a single notification socket client per process, chooses its servers and credentials, and
 * recovers from failed logins. StartSync builds the server list from dispatched domains, a
 * fallback host and the last endpoint saved in settings. It then picks token or password login and
 * starts the connection. Status callbacks reset the backoff on connect, retry login with a
 * refreshed token or the password after an increasing wait, and record the endpoint being
 * connected to. StartSync and ResetServerConnect lock on m_Client, and Dispose sets m_Stoped so
 * that a pending Wait ends early.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Helpers;
using FenlaTra;
using FenlaTra.Constant;
using FenlaTra.Entity;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;

namespace PeltaLin.Domain.Services
{
    // 新通知Socket服务端收到的消息处理.
    //一个程序只应该有一个实例

    public class NewSyncManage : IDisposable
    {

        /// <summary>
        /// Returns the one shared instance, created by the static field initializer before first
        /// use.
        /// </summary>
        public static NewSyncManage GetInstance()
        {
            return s_NewSyncManage;
        }

        /// <summary>
        /// Declared volatile because Dispose sets it while Wait polls it inside a status callback.
        /// </summary>
        private volatile bool m_Stoped = false;

        // Socket客户端
        private SocketClient m_Client;

        // 每500ms检查
        private const int SLEEP_SPEC = 500;

        // 密码错误后的等待时间
        private const int ERROR_WAIT_TIME = 10000;

        // 最大等待时间
        private const int MAX_ERROR_WAIT_TIME = 10 * 60000; 

        // 最大输入密码失败的次数.
        private const int MAX_INPUT_PWD = 3;

        // 输入密码失败的计数.
        private int m_ErrorInputCount = 0;

        /// <summary>
        /// The current delay before a login retry. It grows by ERROR_WAIT_TIME after the retry
        /// limit is passed, up to MAX_ERROR_WAIT_TIME, and a successful connection resets it.
        /// </summary>
        private int m_ErrorWaitTime = ERROR_WAIT_TIME;

        // 只生成一个实例.
        private static NewSyncManage s_NewSyncManage = new NewSyncManage();

        // 初始化类
        private NewSyncManage()
        {
            m_Client = new SocketClient(true);
        }

        //取新服务器地址
        private ServerInfo GetLastGoodServer()
        {
            ISystemSettingRepository setting = ObjectsContainer.GetObject<ISystemSettingRepository>();

            String ipGet = setting.GetValue(SystemSettingKey.NOTIFY_SERVER_IP, "");
            String portGet = setting.GetValue(SystemSettingKey.NOTIFY_SERVER_PORT, "");

            // With no stored IP there is no last server, unless test mode supplies a fixed
            // address.
            if (String.IsNullOrEmpty(ipGet))
            {
                if (PosClientContext.UseTestMode) {
                    ipGet = "192.168.1.120";
                } else {
                    return null;
                }
            }

            if (String.IsNullOrEmpty(portGet))
            {
                portGet = 9606.ToString();
            }

            ServerInfo si = new ServerInfo();
            si.Address = ipGet;
            // A stored port that is not an integer makes int.Parse throw, and the exception leaves
            // GetServerList and StartSync.
            si.Port = int.Parse(portGet);

            return si;
        }

        //保存新服务器地址
        private void SetLastGoodServer(String ip, int port)
        {
            ISystemSettingRepository setting = ObjectsContainer.GetObject<ISystemSettingRepository>();

            setting.Set(SystemSettingKey.NOTIFY_SERVER_IP, ip, String.Empty);
            setting.Set(SystemSettingKey.NOTIFY_SERVER_PORT, port.ToString(), String.Empty);
        }

        /// <summary>
        /// 取当前的访问TOKEN
        /// </summary>
        /// <returns></returns>
        private String GetToken(String oldToken = null)
        {
            // Wrapper that drops the success flag, so a failed refresh shows up only as a null
            // return.
            String token;
            GetToken(oldToken, out token);
            return token;
        }

        /// <summary>
        /// Tries the cached setting, then the stored value, and asks the API for a new token only
        /// when both are empty or the token equals oldToken. The return value is false only when
        /// that refresh fails, and token is then null.
        /// </summary>
        private Boolean GetToken(String oldToken,  out String token)
        {
            ISystemSettingRepository setting = ObjectsContainer.GetObject<ISystemSettingRepository>();
            SystemSetting accessTokenSytem = setting.Get(SystemSettingKey.AccessToken);

            token = null;
            if ((accessTokenSytem == null) || (accessTokenSytem.Value == null) || accessTokenSytem.Value.Length == 0)
            {
                LoggerFactory.GetLogger().Error("【新通知】获取缓存TOKEN失败.尝试通过数据库查询获取.");
                token = setting.GetValue(SystemSettingKey.AccessToken, "");
            }
            else
            {
                token = accessTokenSytem.Value;
            }

            // Passing the client's current token as oldToken forces a refresh after the server
            // rejected it, rather than sending the same token again.
            if ((token == null) || (token.Length == 0) || token.Equals(oldToken))
            {
                IStoreApiServices api = ObjectsContainer.GetObject<IStoreApiServices>();

                String newToken = null;
                // The refresh uses the current account name and the stale or empty token.
                Boolean ret = api.RefreshAccessToken(SecurityContext.Account.Account, token, out newToken);

                if (ret)
                {
                    token = newToken;
                    LoggerFactory.GetLogger().Error("【新通知】获取本地存储TOKEN失败.主动刷新TOKEN.");
                    return true;
                }
                else
                {
                    token = null;
                    LoggerFactory.GetLogger().Error("【新通知】获取本地存储TOKEN失败.且无法主动刷新TOKEN.");
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 取当前的刷新TOKEN
        /// </summary>
        /// <returns></returns>
        private String GetRefreshToken()
        {
            ISystemSettingRepository setting = ObjectsContainer.GetObject<ISystemSettingRepository>();
            String token = setting.GetValue(SystemSettingKey.RefreshToken, "");
            return token;
        }


        /// <summary>
        /// 取支持的模式.
        /// </summary>
        /// <returns></returns>
        private bool IsTokenMode()
        {
            ISystemSettingRepository setting = ObjectsContainer.GetObject<ISystemSettingRepository>();
            String mode = setting.GetValue(SystemSettingKey.ENABLE_CLIENT_SYNC, "");
            // Only the exact string "1" turns on token mode; the empty default means password
            // login.
            return "1".Equals(mode);
        }

        // 派发服务器地址
        private List<ServerInfo> GetDispatchServers()
        {
            List<ServerInfo> newServers = new List<ServerInfo>();

            IAreaDomainServices areaSe = ObjectsContainer.GetObject<IAreaDomainServices>();

            // Addresses come back as URIs, and only host and port are kept.
            List<Uri> servers = areaSe.DispatchAreaDomains("/notifyBase/");
            if ((servers!=null)&&(servers.Count > 0))
            {
                foreach (Uri s in servers)
                {
                    newServers.Add(new ServerInfo{ Address = s.Host, Port = s.Port});
                }
            }

            // 备用官方地址.
            newServers.Add(new ServerInfo {Address = RemoteServicePaths.ActivedWSHost, Port = 9606 });

            // The fallback host always comes last in the dispatched part, so the list is never
            // empty.
            return newServers;

        }

        // 取服务器列表
        private List<ServerInfo> GetServerList()
        {
            List<ServerInfo> newServers = GetDispatchServers();

            // 添加上次成功的
            ServerInfo lastSuccessServer = GetLastGoodServer();
            // The saved endpoint from the last CONNECTING status is placed after the dispatched
            // and fallback servers.
            if (lastSuccessServer != null)
            {
                newServers.Add(lastSuccessServer);
            }

            return newServers;

        }

        // 发送时间起点和本地存储的Stamps
        private bool SendInitSync()
        {
           // The local stamps and the saved next-sync time tell the server where this client's
           // sync should resume.
           List<NotifyStamp> localStamp = StampManage.GetLocalStamps();

           InitSyncRequest cmd = new InitSyncRequest();
           cmd.UserId = m_Client.UserId;
           cmd.LocalStamp = localStamp;


           ISystemSettingRepository setting = ObjectsContainer.GetObject<ISystemSettingRepository>();
           String sysTimeStamp = setting.GetValue(SystemSettingKey.TIMESTAMP_NextSynTime, "");

           cmd.NewInstall = true;
           // The setting defaults to "", which is not null, so an empty value reaches
           // DateTime.Parse, throws FormatException, is logged, and NewInstall stays true.
           if (sysTimeStamp != null)
           {
               try
               {
                   DateTime d = DateTime.Parse(sysTimeStamp);
                   cmd.OldTimeStamp = d;
                   cmd.NewInstall = false;
               }
               catch (FormatException)
               {
                   LogHelper.LogError(string.Format("格式化本地时间format错误 {0}", sysTimeStamp), null);
               }
           }


            return m_Client.SendData(TcpCommand.CMD_SYNC_MSG_STAMP_REQUEST, cmd, false);
        }

        // 等待改变0.5秒sleep以便能响应退出信号.
        private bool Wait(int nTime)
        {
            // Sleeps in 500 ms steps so a stop is noticed quickly; 10000 ms gives 20 steps, and
            // the remainder of a time that is not a multiple of 500 is dropped.
            for (int i = 0; i < (nTime / SLEEP_SPEC); i++ )
            {
                if (m_Stoped)
                {
                    break;
                }
                Thread.Sleep(SLEEP_SPEC);
            }
            

            // Returns false when stopped, so the caller gives up instead of logging in again on a
            // disposed client.
            if (m_Stoped)
            {
                return false;
            }

            return true;
        }


        // Socket状态的回调逻辑
        private void OnSocketStatusUpdate(SocketStatusEnum status, Object data)
        {
            if (status == SocketStatusEnum.CLIENT_STATUS_CONNECTED)
            {
                // A successful connection clears both the failure count and the backoff, then
                // sends the initial sync request.
                m_ErrorInputCount = 0;  //成功重置为0
                m_ErrorWaitTime = ERROR_WAIT_TIME;
                SendInitSync();
            }
            else if (status == SocketStatusEnum.CLIENT_STATUS_REQUIRE_LOGIN)
            {
                LoggerFactory.GetLogger().Error("【新通知】鉴权登录失败.  " + m_ErrorWaitTime.ToString() + "毫秒后重新尝试");

                // Waits before retrying the login, and returns without retrying if the manager was
                // disposed meanwhile.
                if (!Wait(m_ErrorWaitTime))
                {
                    return;
                }

                

                LoginMode mode = LoginMode.TokenLogin;
                string tokenGet;

                // The rejected token is passed on so GetToken refreshes instead of returning it
                // again.
                String oldToken = m_Client.GetCurrentToken();
                Boolean ret = GetToken(oldToken, out tokenGet);

                if (!ret)
                {
                    // Failures 1 to 3 ask the account service to check the account, then try to
                    // get a token again. The 4th failure and later ones switch to password login
                    // and lengthen the wait: 20000, 30000, and so on up to 600000 ms.
                    if (Interlocked.Increment(ref m_ErrorInputCount) <= MAX_INPUT_PWD)
                    {
                        // 重新登录.
                        ISyncUserService service = InstanceFactory.Current.GetInstance<ISyncUserService>();
                        service.RequestCheckAccount(); // 这一步不能抛出异常.

                        // This call can still return null if the refresh fails again, and the null
                        // is then sent as the token.
                        tokenGet = GetToken(oldToken);

                        mode = LoginMode.TokenLogin;
                    }
                    else
                    {
                        tokenGet = SecurityContext.Account.Password;
                        mode = LoginMode.PwdLogin;
                        m_ErrorWaitTime += ERROR_WAIT_TIME;
                        if (m_ErrorWaitTime > MAX_ERROR_WAIT_TIME)
                        {
                            m_ErrorWaitTime = MAX_ERROR_WAIT_TIME;
                        }
                    }

                    LoggerFactory.GetLogger().Error("【新通知】无法获取访问token! 使用密码登录.");
                   
                }

                //设置账号和密码
                m_Client.UpdatePassword(SecurityContext.Account.Account, tokenGet, mode);

                // 先退出之前的Socket.
                m_Client.CloseClientSocket(false);              
            }
            else if (status == SocketStatusEnum.CLIENT_STATUS_CONNECTING)
            {
                // For this status the data is the endpoint being connected to. A null endpoint is
                // only logged, and any other type would make the cast throw.
                IPEndPoint ep = (IPEndPoint) data;
                if (ep != null)
                {
                    // Saved so that GetServerList includes this endpoint on the next start.
                    SetLastGoodServer(ep.Address.ToString(), ep.Port);
                }
                else
                {
                    LoggerFactory.GetLogger().Info("获取远程地址为空.");
                }
            }
        }


        // 当有需要同步的地址变为可用时调用. 这时尝试重新选择.
        public void ResetServerConnect()
        {

            // Takes the same lock as StartSync, so replacing the list and closing the socket
            // cannot interleave with initialisation.
            lock (m_Client)
            {
                List<ServerInfo> newServers = GetDispatchServers();
                m_Client.ClearServerList();
                m_Client.AddServerList(newServers);
                // The list keeps only dispatched servers and the fallback; the saved last server
                // is not added back here.
                m_Client.CloseClientSocket(false);
            }

        }


        // 启动新通知的同步功能.
        public bool StartSync(INotifyHandler notifyHandler)
        {
            List<ServerInfo> servers = GetServerList();

            foreach (var serv in servers)
            {
                IPAddress ip;
                // Literal IP addresses need no resolving, so only host names are registered with
                // the DNS helper.
                if (!IPAddress.TryParse(serv.Address, out ip))
                {
                    // 添加解析的主机
                   DnsHelper.Instance().AddHostResolve(serv.Address);
                }
            }

            lock (m_Client)
            {
                LoggerFactory.GetLogger().Info("启动新通知Socket连接.");

                // 初始化Socket.
                m_Client.AddServerList(servers);
                LoginMode mode = LoginMode.TokenLogin;
                String token = GetToken();

                // 判断选择token模式还是密码模式
                Boolean isToken = IsTokenMode();
                // Falls back to the account password when token mode is off or no token could be
                // obtained; the log masks any token as "***".
                if (!isToken || string.IsNullOrEmpty(token))
                {
                    LoggerFactory.GetLogger().Error(String.Format("mode = {0},token = {1}, 使用密码登录.", isToken, string.IsNullOrEmpty(token) ? "" : "***"));
                    token = SecurityContext.Account.Password;
                    mode = LoginMode.PwdLogin;
                }

                // The version string is converted to a number for the login handshake.
                ulong appVersion = FenlaTra.Util.EncryptUtil.ConvertVersion(PosClientContext.ApplicationVersion);
                byte e_type = 1; //客户端类型. PC版本是1. Android, IOS是2
                string terminalID = PosClientContext.DeviceId;
                m_Client.Init(SecurityContext.Account.Account, token, appVersion, e_type, terminalID, mode);
                // The handler is attached after Init and before BeginConnect, so status updates
                // from the connection attempt reach OnSocketStatusUpdate.
                m_Client.StatusUpdateHandler += OnSocketStatusUpdate;
                m_Client.SetNotifyCallback(notifyHandler);
                bool ret = m_Client.BeginConnect();
                return ret;
            }
        }

        public void Dispose()
        {
            m_Client.Dispose();
            m_Client = null;
            // Set after the client is disposed; a Wait already running sees it within one 500 ms
            // step.
            m_Stoped = true;
        }

    }

}
