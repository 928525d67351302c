/*
 * Provides the system services this client calls: making sure a database exists, keeping a device
 * id in the registry, building back-office and token-signed site addresses, fetching ad info,
 * checking for a newer client version, and ending processes. The back-office methods form a chain.
 * GotoManageSite asks GotoManageSiteWithoutOpenBrowser for an address and then opens it. That
 * method and GetAddressWithOauthToken both get a cashier token from TryGetOauthToken and format it
 * into a RemoteServicePaths pattern. GetDeviceId reads the registry value, or asks BuildDeviceId
 * to hash hardware ids into a new one. Network calls go through DoStoreApiRequest or DoRequest,
 * and failures come back as false or null, logged rather than thrown.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Objects.AI.RequestModels;
using PeltaLin.Domain.Objects.AI.ResponseModels;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Services.Implementations
{
    /// <summary>
    /// The client's system services as the KDS maps them (new SystemServices()); held in no part.
    /// Written is what the repositories and the security context under the KDS call: making sure
    /// a database file exists, copied from its template when missing (DatabaseContext). The other
    /// members are not called by the KDS and are not written, except the back-office (manage site) members
    /// the client's screens call (GotoManageSite*, GotoManagerSiteWithoutLogin, CreateManageSiteShortcut, GetAddressWithOauthToken),
    /// written from RemoteServicePaths' manage-site formats; GetDeviceId is virtual because the
    /// scale tool's ToolSystemServices overrides it.
    /// </summary>
    public class SystemServices : ISystemServices
    {
        public bool IfNotExitCreateDB(Databases db)
        {
            // The result of DatabaseContext is passed through unchanged.
            return DatabaseContext.IfNotExitCreateDB(db);
        }

        public void InitLanguage()
        {
            throw new NotSupportedException("InitLanguage: not written (the KDS does not call it)");
        }

        public bool DownloadCefPlugin(string cefPluginPath, string fileName, string cefPath, string zipHash, Action<ProgressStep> checkProgressCallback)
        {
            throw new NotSupportedException("DownloadCefPlugin: not written (the KDS does not call it)");
        }

        public bool DownloadSplashScreen()
        {
            throw new NotSupportedException("DownloadSplashScreen: not written (the KDS does not call it)");
        }

        public void InitializeSystemWithParameters(string[] args)
        {
            throw new NotSupportedException("InitializeSystemWithParameters: not written (the KDS does not call it)");
        }

        public bool ApplictionStartCheck(Action<ProgressStep> checkProgressCallback, out bool needFirstLogin, out bool updating)
        {
            throw new NotSupportedException("ApplictionStartCheck: not written (the KDS does not call it)");
        }

        public bool ApplictionStartCheckNewUpgradeServices(Action<ProgressStep> checkProgressCallback, Action<ProgressStep> closeProcessCallback, out bool needFirstLogin, out bool updating, UpgradeServicesOption updateStatus, IUpdateServices updateServices)
        {
            throw new NotSupportedException("ApplictionStartCheckNewUpgradeServices: not written (the KDS does not call it)");
        }

        public void TryUpdateOldCardReaderConfigUpdate()
        {
            throw new NotSupportedException("TryUpdateOldCardReaderConfigUpdate: not written (the KDS does not call it)");
        }

        public void ExecuteTasks(ApplicationState state)
        {
            throw new NotSupportedException("ExecuteTasks: not written (the KDS does not call it)");
        }

        public bool UpdateDB(Databases db, bool enableDataMigration = true)
        {
            throw new NotSupportedException("UpdateDB: not written (the KDS does not call it)");
        }

        public bool UpdateDB(string OldAppPath, string NewAppPath, Databases db, Dictionary<string, string> tableErrors = null)
        {
            throw new NotSupportedException("UpdateDB: not written (the KDS does not call it)");
        }

        public bool UpgradeSyncData(string OldAppPath, Owner owner, Action<ProgressStep> action)
        {
            throw new NotSupportedException("UpgradeSyncData: not written (the KDS does not call it)");
        }

        public bool UpgradeSyncDataWithTables(Owner owner, IEnumerable<string> tables, Action<ProgressStep> action, out string errorMessage)
        {
            throw new NotSupportedException("UpgradeSyncDataWithTables: not written (the KDS does not call it)");
        }

        public bool UpgradeHostSyncData(string OldAppPath, Owner owner, Action<ProgressStep> action)
        {
            throw new NotSupportedException("UpgradeHostSyncData: not written (the KDS does not call it)");
        }

        public bool RecreateDB(Databases db)
        {
            throw new NotSupportedException("RecreateDB: not written (the KDS does not call it)");
        }

        public bool ResetDB(Databases db)
        {
            throw new NotSupportedException("ResetDB: not written (the KDS does not call it)");
        }

        public bool ResetSystemSettings()
        {
            throw new NotSupportedException("ResetSystemSettings: not written (the KDS does not call it)");
        }

        public bool CreateManageSiteShortcut(out string msg)
        {
            // 店长管理快捷方式：桌面上指向后台站点（RemoteServicePaths.ManageSiteUrl）的网址快捷方式。
            msg = string.Empty;
            try
            {
                // DesktopDirectory is the physical desktop folder of the current user.
                var desktop = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
                // The file name is the localized caption plus .url. Running this again overwrites
                // the same file instead of adding a second one.
                var file = System.IO.Path.Combine(desktop, "店长管理".Localize() + ".url");
                // Writes the Internet shortcut format: an [InternetShortcut] section and a URL
                // line, separated by CRLF. WriteAllText creates the file or replaces its contents.
                System.IO.File.WriteAllText(file, "[InternetShortcut]\r\nURL=" + RemoteServicePaths.ManageSiteUrl + "\r\n");
                return true;
            }
            catch (Exception ex)
            {
                // Any failure, such as a desktop folder that cannot be written, is logged and
                // returned through msg.
                msg = ex.Message;
                LoggerFactory.GetLogger().ErrorAsync("CreateManageSiteShortcut:创建店长管理快捷方式出错", ex);
                return false;
            }
        }

        public bool DownloadImageForImageServer(SyncImage image)
        {
            throw new NotSupportedException("DownloadImageForImageServer: not written (the KDS does not call it)");
        }

        /// <summary>
        /// 设备标识：存于注册表 Software\PeltaLin 的 DeviceId；没有（或 rebuild）时由 CPU 与硬盘标识
        /// （都为空时用 MAC 地址）的 MD5 生成并存回，与客户端的 PeltaLinDeviceIdBuilder 同法。
        /// </summary>
        public virtual string GetDeviceId(bool rebuild = false)
        {
            // CreateSubKey opens the key if it exists and creates it otherwise. Because it is
            // under the local machine hive, every user of the machine reads the same id. The using
            // block closes the key on every path.
            using (var rkSoft = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("Software\\PeltaLin"))
            {
                // A missing value gives null; an existing value is turned into its string form.
                string deviceId = rkSoft.GetValue("DeviceId")?.ToString();
                // rebuild forces a new id to be computed, and that id overwrites the one already
                // stored.
                if (string.IsNullOrEmpty(deviceId) || rebuild)
                {
                    deviceId = BuildDeviceId();
                    rkSoft.SetValue("DeviceId", deviceId);
                }
                return deviceId;
            }
        }

        private static string BuildDeviceId()
        {
            // Only the first CPU and the first disk reported are used. When there is none, the
            // null is handled below.
            var cpu = System.Linq.Enumerable.FirstOrDefault(HardwareInformation.GetCpuInformations());
            var disk = System.Linq.Enumerable.FirstOrDefault(HardwareInformation.GetDiskInformations());
            // The two ids are joined. For example, CPU id A and disk serial B hash the string AB.
            // A missing part adds nothing.
            string deviceId = (cpu?.ProcessorID ?? string.Empty) + (disk?.SerialNumber ?? string.Empty);
            // The MAC address is used only when both hardware ids are empty.
            if (string.IsNullOrEmpty(deviceId))
            {
                deviceId = HardwareInformation.GetMacAddress();
            }
            // HashPasswordForStoringInConfigFile with MD5 returns the hash as a hex string of 32
            // characters.
            return System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(deviceId, "MD5");
        }

        public bool GotoManageSite(out string msg, string returnUrl = "Home")
        {
            string address;
            // The address is built with auth true. If that fails, its message is returned and
            // nothing is started.
            if (!GotoManageSiteWithoutOpenBrowser(out msg, out address, returnUrl)) return false;
            try
            {
                // Process.Start on a URL opens it with the shell's default handler.
                System.Diagnostics.Process.Start(address);
                return true;
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                LoggerFactory.GetLogger().ErrorAsync("GotoManageSite:打开后台出错", ex);
                return false;
            }
        }

        public bool GotoManagerSiteWithoutLogin(out string msg, string returnUrl)
        {
            msg = string.Empty;
            try
            {
                // This is the same address as the non-auth branch of
                // GotoManageSiteWithoutOpenBrowser: the site URL without its trailing slash and
                // the escaped return URL fill the ManagerSiteReturnUrl pattern.
                System.Diagnostics.Process.Start(string.Format(RemoteServicePaths.ManagerSiteReturnUrl, RemoteServicePaths.ManageSiteUrl.TrimEnd('/'), Uri.EscapeDataString(returnUrl ?? string.Empty)));
                return true;
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                LoggerFactory.GetLogger().ErrorAsync("GotoManagerSiteWithoutLogin:打开后台出错", ex);
                return false;
            }
        }

        public bool GotoManageSiteWithoutOpenBrowser(out string msg, out string address, string returnUrl = "Home")
        {
            // This overload always asks for the token-signed address.
            return GotoManageSiteWithoutOpenBrowser(true, out msg, out address, returnUrl);
        }

        public bool GotoManageSiteWithoutOpenBrowser(bool auth, out string msg, out string address, string returnUrl = "Home")
        {
            // 后台地址：auth 时以当前收银员换取的单点登录令牌（RemoteServicePaths.StoreOauthToken）拼成
            // StoreCashierLoginToManagerSite，否则为后台登录页（ManagerSiteReturnUrl）。
            msg = string.Empty;
            address = null;
            // Trailing slashes are dropped so that the patterns control the separator. The auth
            // branch adds back exactly one slash.
            var siteUrl = RemoteServicePaths.ManageSiteUrl.TrimEnd('/');
            // Escaped once here: Home stays Home, a value containing / or ? is percent-encoded,
            // and null becomes empty.
            var encodedReturnUrl = Uri.EscapeDataString(returnUrl ?? string.Empty);
            if (!auth)
            {
                // Without auth no token is needed, so this branch cannot fail.
                address = string.Format(RemoteServicePaths.ManagerSiteReturnUrl, siteUrl, encodedReturnUrl);
                return true;
            }
            try
            {
                // The security context's cashier comes first, with Cashier.Current as the
                // fallback. If neither exists, reading cashier.JobNumber in TryGetOauthToken
                // throws, and the catch below returns false with that message.
                var cashier = SecurityContext.Cashier ?? Cashier.Current;
                var account = SecurityContext.Account;
                string token;
                // On failure, TryGetOauthToken has already set msg.
                if (!TryGetOauthToken(cashier, out token, out msg)) return false;
                // The pattern arguments, in order: the site with one trailing slash, the account
                // (empty when there is none), the cashier job number, the escaped token, the
                // escaped return URL, and the string false.
                address = string.Format(RemoteServicePaths.StoreCashierLoginToManagerSite, siteUrl + "/", account != null ? account.Account : string.Empty,
                    cashier.JobNumber, token, encodedReturnUrl, "false");
                return true;
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                LoggerFactory.GetLogger().ErrorAsync("GotoManageSiteWithoutOpenBrowser:获取后台地址出错", ex);
                return false;
            }
        }

        public bool GotoManageSiteWithoutOpenBrowser(string gotoUrl, out string msg, out string address)
        {
            throw new NotSupportedException("GotoManageSiteWithoutOpenBrowser: not written (the KDS does not call it)");
        }

        /// <summary>
        /// 带单点登录令牌的站点地址：站点域名由区域域名服务按 areaDomainContextPath 分配，queryPath 依次填入
        /// 账号、收银员工号、令牌与 returnUrl；失败时 msg 为原因。
        /// </summary>
        public bool GetAddressWithOauthToken(string areaDomainContextPath, string queryPath, string returnUrl, out string msg, out string address)
        {
            msg = string.Empty;
            address = null;
            try
            {
                // Resolved on each call; a missing service is treated the same as no domains.
                var dispatchService = PeltaLin.Core.InstanceFactory.Current.GetInstance<IAreaDomainServices>();
                var areaDomains = dispatchService != null ? dispatchService.DispatchAreaDomains(areaDomainContextPath) : null;
                // No domain means failure, with a localized message in msg.
                if (areaDomains == null || areaDomains.Count == 0)
                {
                    msg = "获取站点地址失败".Localize();
                    return false;
                }
                var cashier = SecurityContext.Cashier ?? Cashier.Current;
                var account = SecurityContext.Account;
                string token;
                if (!TryGetOauthToken(cashier, out token, out msg)) return false;
                // Only the first domain is used. Its trailing slash is dropped and the formatted
                // queryPath is appended, with account, job number, token and return URL as
                // arguments 0 to 3. For example, domain D/ and queryPath /x?a={0}&t={2} give
                // D/x?a=account&t=token.
                address = areaDomains[0].ToString().TrimEnd('/') + string.Format(queryPath, account != null ? account.Account : string.Empty,
                    cashier.JobNumber, token, Uri.EscapeDataString(returnUrl ?? string.Empty));
                return true;
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                LoggerFactory.GetLogger().ErrorAsync("GetAddressWithOauthToken:获取站点地址出错", ex);
                return false;
            }
        }

        /// <summary>
        /// 以收银员工号与密码换取单点登录令牌（RemoteServicePaths.StoreOauthToken），返回已转义的令牌。
        /// </summary>
        private bool TryGetOauthToken(Cashier cashier, out string token, out string msg)
        {
            token = null;
            var result = this.DoStoreApiRequest<StoreOauthTokenRequestModel, ApiResult<string>>(RemoteServicePaths.StoreOauthToken,
                new StoreOauthTokenRequestModel() { cashierJobNumber = cashier.JobNumber, cashierPassword = cashier.Password });
            // A success status alone is not enough; an empty token also counts as a failure.
            if (result.Status != ResponseStatus.Success || string.IsNullOrEmpty(result.Data))
            {
                // The server's message is used, with a localized default when the server gives
                // none, and it is logged as well.
                msg = result.GetMessage();
                if (string.IsNullOrEmpty(msg)) msg = "获取后台登录令牌失败".Localize();
                LoggerFactory.GetLogger().ErrorAsync("StoreOauthToken:" + msg);
                return false;
            }
            msg = string.Empty;
            // Escaped here so callers can put the token straight into a query string; msg is reset
            // to empty on success.
            token = Uri.EscapeDataString(result.Data);
            return true;
        }

        /// <summary>
        /// No part names the server path of the host token; answers the failure form.
        /// </summary>
        public bool GetHostToken(out string msg, out ApiResult<string> token)
        {
            // token is always null and the result is always false, so callers always take their
            // failure path.
            token = null;
            msg = "获取主机令牌服务不可用".Localize();
            return false;
        }

        public bool GetWebSitePathWithToken(out string msg, out string address)
        {
            throw new NotSupportedException("GetWebSitePathWithToken: not written (the KDS does not call it)");
        }

        public QueryLatestUserUpdateVersion GetUpdateNews(bool inculdeBeta = true)
        {
            throw new NotSupportedException("GetUpdateNews: not written (the KDS does not call it)");
        }

        public PosVipType GetPosVipType()
        {
            throw new NotSupportedException("GetPosVipType: not written (the KDS does not call it)");
        }

        public bool BindDeviceUid(string account, string password)
        {
            throw new NotSupportedException("BindDeviceUid: not written (the KDS does not call it)");
        }

        public string SaveDeviceSnAndName()
        {
            throw new NotSupportedException("SaveDeviceSnAndName: not written (the KDS does not call it)");
        }

        public bool UpdateNewGradeServices(Action<ProgressStep> closeProcessCallback, string setupFilePath, bool isSilent)
        {
            throw new NotSupportedException("UpdateNewGradeServices: not written (the KDS does not call it)");
        }

        public void ChannelStartUpload()
        {
            throw new NotSupportedException("ChannelStartUpload: not written (the KDS does not call it)");
        }

        public void SetRegUserInfo()
        {
            throw new NotSupportedException("SetRegUserInfo: not written (the KDS does not call it)");
        }

        public void WriteUserInfo()
        {
            throw new NotSupportedException("WriteUserInfo: not written (the KDS does not call it)");
        }

        public void LoginChannelCustomerUpload()
        {
            throw new NotSupportedException("LoginChannelCustomerUpload: not written (the KDS does not call it)");
        }

        public void CheckComPluginUpload()
        {
            throw new NotSupportedException("CheckComPluginUpload: not written (the KDS does not call it)");
        }

        public bool UploadAIFreshOperateLog(AIToolSaveAiOperationLog requestModel, out string msg)
        {
            throw new NotSupportedException("UploadAIFreshOperateLog: not written (the KDS does not call it)");
        }

        /// <summary>
        /// 广告信息：id 为广告位（noticeType），请求广告系统（ActiveADSystemApiHost + GetADInfo）；
        /// 失败或没有广告时为 null。
        /// </summary>
        public ADInfo GetADInfo(int id)
        {
            try
            {
                // The ad host is separate from the store API host used by the token and version
                // calls.
                var result = this.DoRequest<ADRequestModel, ApiResult<ADInfo>>(RemoteServicePaths.ActiveADSystemApiHost,
                    RemoteServicePaths.GetADInfo, new ADRequestModel() { noticeType = id });
                // A failed or missing result is logged at info level rather than as an error, and
                // returns null. Any exception below also returns null.
                if (result == null || result.Status != ResponseStatus.Success)
                {
                    LoggerFactory.GetLogger().Info("GetADInfo:" + (result != null ? result.GetMessage() : string.Empty));
                    return null;
                }
                return result.Data;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("GetADInfo:获取广告信息出错", ex);
                return null;
            }
        }

        public bool ADOpen(long advertisingUid)
        {
            throw new NotSupportedException("ADOpen: not written (the KDS does not call it)");
        }

        public bool ADHide(long advertisingUid)
        {
            throw new NotSupportedException("ADHide: not written (the KDS does not call it)");
        }

        public bool QueryVipUser(VipTypeNumber vipTypeNumber, out VipUserStatus vipUserStatus , out string msg)
        {
            throw new NotSupportedException("QueryVipUser: not written (the KDS does not call it)");
        }

        public bool CheckVipTypeNumber(VipTypeNumber vipTypeNumber, bool isConnectNetwork, out string resultMsg)
        {
            throw new NotSupportedException("CheckVipTypeNumber: not written (the KDS does not call it)");
        }

        /// <summary>
        /// Ends every running process of that name (without extension); one that cannot be ended is logged.
        /// </summary>
        public void KillProcess(string processName)
        {
            // GetProcessesByName takes the name without extension and returns an empty array when
            // nothing matches, in which case the loop does nothing.
            foreach (var process in System.Diagnostics.Process.GetProcessesByName(processName))
            {
                try
                {
                    process.Kill();
                    // Waits at most 3000 milliseconds per process. A process still running after
                    // that is not checked again.
                    process.WaitForExit(3000);
                }
                catch (Exception ex)
                {
                    // A failure on one process is logged, and the loop moves on to the next.
                    LoggerFactory.GetLogger().ErrorAsync("KillProcess:结束进程出错 " + processName, ex);
                }
                finally
                {
                    // Each Process object is disposed whether or not the kill worked.
                    process.Dispose();
                }
            }
        }

        public bool UpdateDeviceName(DeviceInfoRequestModel requestModel)
        {
            throw new NotSupportedException("UpdateDeviceName: not written (the KDS does not call it)");
        }

        public DeviceInfoResponseModel GetDeviceInfo(DeviceInfoRequestModel requestModel)
        {
            throw new NotSupportedException("GetDeviceInfo: not written (the KDS does not call it)");
        }

        public List<GetDeviceListResponseModel> GetDeviceList(string account)
        {
            throw new NotSupportedException("GetDeviceList: not written (the KDS does not call it)");
        }

        /// <summary>
        /// 查询客户端升级最新版本号（RemoteServicePaths.QueryClientUpgradeVersion）；没有可更新版本或
        /// 请求失败时为 null（调用方提示“当前没有可更新版本”）。
        /// </summary>
        public ClientCheckVersionResponseModel CheckClientLatestVersion()
        {
            try
            {
                var account = SecurityContext.Account;
                // Sends the running version, the client type POS_PC and the account (empty when
                // there is none).
                var result = this.DoStoreApiRequest<QueryClientUpgradeVersionRequestModel, ApiResult<ClientCheckVersionResponseModel>>(RemoteServicePaths.QueryClientUpgradeVersion,
                    new QueryClientUpgradeVersionRequestModel() { curVersion = PosClientContext.ApplicationVersion, clientType = "POS_PC", account = account != null ? account.Account : string.Empty });
                // No data, or an empty toVersion, both mean there is nothing to update. That gives
                // the same null as a failed request or an exception.
                if (result == null || result.Status != ResponseStatus.Success || result.Data == null || string.IsNullOrEmpty(result.Data.toVersion))
                {
                    return null;
                }
                return result.Data;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("CheckClientLatestVersion:查询客户端最新版本出错", ex);
                return null;
            }
        }

        public QueryMaxVersionResponseModel QueryMaxVersion()
        {
            throw new NotSupportedException("QueryMaxVersion: not written (the KDS does not call it)");
        }

        public void CloseClientAndUpdate(string setupFilePath)
        {
            throw new NotSupportedException("CloseClientAndUpdate: not written (the KDS does not call it)");
        }

        public string GetOldDeviceId()
        {
            throw new NotSupportedException("GetOldDeviceId: not written (the KDS does not call it)");
        }

        public bool SendMessageByIM(string title, string offlineMsg, string noticeType, object extInfo, string appType, out string msg)
        {
            throw new NotSupportedException("SendMessageByIM: not written (the KDS does not call it)");
        }
    }
}
