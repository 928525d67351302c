using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Objects.AI.RequestModels;
using PeltaLin.Domain.Objects.AI.ResponseModels;
using System;
using System.Collections.Generic;
namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// System-level startup, upgrade, database, device and site tasks.
    /// </summary>
    public interface ISystemServices : IBaseServices
    {
        /// <summary>
        /// Initializes the UI language.
        /// </summary>
        void InitLanguage();
        /// <summary>
        /// zipHash lets the downloaded archive be verified. Progress is reported through the
        /// callback.
        /// </summary>
        bool DownloadCefPlugin(string cefPluginPath, string fileName, string cefPath, string zipHash, Action<ProgressStep> checkProgressCallback);
        /// <summary>
        /// Fetches the splash screen image.
        /// </summary>
        bool DownloadSplashScreen();
        /// <summary>
        /// Applies the command-line args at startup.
        /// </summary>
        void InitializeSystemWithParameters(string[] args);

        /// <summary>
        /// Startup check that also reports whether a first login is needed and whether an update is
        /// in progress.
        /// </summary>
        bool ApplictionStartCheck(Action<ProgressStep> checkProgressCallback, out bool needFirstLogin, out bool updating);
        /// <summary>
        /// Variant of the startup check driven by the upgrade service. closeProcessCallback is the
        /// step used to close the running process.
        /// </summary>
        bool ApplictionStartCheckNewUpgradeServices(Action<ProgressStep> checkProgressCallback, Action<ProgressStep> closeProcessCallback, out bool needFirstLogin, out bool updating, UpgradeServicesOption updateStatus, IUpdateServices updateServices);
        /// <summary>
        /// Migrates the old card reader configuration.
        /// </summary>
        void TryUpdateOldCardReaderConfigUpdate();

        /// <summary>
        /// Runs the tasks that belong to the given application state.
        /// </summary>
        void ExecuteTasks(ApplicationState state);

        /// <summary>
        /// Migration is enabled by default. Pass false to update the schema only.
        /// </summary>
        bool UpdateDB(Databases db, bool enableDataMigration = true);
        /// <summary>
        /// Copies data from the old app path to the new one. Per-table errors are collected in
        /// tableErrors when a dictionary is supplied.
        /// </summary>
        bool UpdateDB(string OldAppPath, string NewAppPath, Databases db, Dictionary<string, string> tableErrors = null);

        /// <summary>
        /// 第一次升级时迁移数据后从服务器自动拉取升级的表格
        /// </summary>
        /// <param name="OldAppPath"></param>
        /// <param name="action"></param>
        /// <returns></returns>
        bool UpgradeSyncData(string OldAppPath, Owner owner, Action<ProgressStep> action);

        /// <summary>
        /// Syncs the named tables. The error text is returned through errorMessage.
        /// </summary>
        bool UpgradeSyncDataWithTables(Owner owner, IEnumerable<string> tables, Action<ProgressStep> action, out string errorMessage);

        /// <summary>
        /// Host counterpart of UpgradeSyncData.
        /// </summary>
        bool UpgradeHostSyncData(string OldAppPath, Owner owner, Action<ProgressStep> action);
        /// <summary>
        /// DB 备份当前数据库并创建新数据库
        /// </summary>
        /// <param name="db"></param>
        /// <returns></returns>
        bool RecreateDB(Databases db);
        /// <summary>
        /// 重置当前数据库(删除数据库重新创建，重新创建DB，实战是无须备份）
        /// </summary>
        /// <param name="db"></param>
        /// <returns></returns>
        bool ResetDB(Databases db);
        /// <summary>
        /// Creates the database only when it is absent.
        /// </summary>
        bool IfNotExitCreateDB(Databases db);

        /// <summary>
        /// 恢复系统设置
        /// </summary>
        /// <returns></returns>
        bool ResetSystemSettings();

        /// <summary>
        /// 创建店长管理快捷方式
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool CreateManageSiteShortcut(out string msg);

        /// <summary>
        /// 从POS主程序下载图片
        /// </summary>
        /// <param name="image"></param>
        /// <returns></returns>
        bool DownloadImageForImageServer(SyncImage image);

        /// <summary>
        /// Pass rebuild=true to regenerate the device id instead of reusing the stored one.
        /// </summary>
        string GetDeviceId(bool rebuild = false);

        /// <summary>
        /// The default return page is "Home".
        /// </summary>
        bool GotoManageSite(out string msg, string returnUrl = "Home");
        /// <summary>
        /// Same as GotoManageSite but without a login step. No default returnUrl is provided.
        /// </summary>
        bool GotoManagerSiteWithoutLogin(out string msg, string returnUrl);
        /// <summary>
        /// Returns the address instead of opening a browser.
        /// </summary>
        bool GotoManageSiteWithoutOpenBrowser(out string msg, out string address, string returnUrl = "Home");
        /// <summary>
        /// The auth flag controls whether the address carries authentication.
        /// </summary>
        bool GotoManageSiteWithoutOpenBrowser(bool auth, out string msg, out string address, string returnUrl = "Home");

        /// <summary>
        /// Targets an explicit URL instead of a return page.
        /// </summary>
        bool GotoManageSiteWithoutOpenBrowser(string gotoUrl, out string msg, out string address);
        /// <summary>
        /// 获取客户端带oauth认证信息的路径
        /// </summary>
        /// <param name="areaDomainContextPath">域名contextPath,通过GetUrlPrefix方法获取</param>
        /// <param name="queryPath">站点路径</param>
        /// <param name="returnUrl">返回路径</param>
        /// <param name="msg">获取信息：原因</param>
        /// <param name="address">带oauth认证信息的路径</param>
        /// <returns></returns>
        bool GetAddressWithOauthToken(string areaDomainContextPath, string queryPath, string returnUrl, out string msg, out string address);
        /// <summary>
        /// 获取oauth认证信息（拿的是基础店铺账号）
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        bool GetHostToken(out string msg, out ApiResult<string> token);
        /// <summary>
        /// GetAddressWithOauthToken方法的异常重载可取消此方法（设计之初拼路径都是通过础账号，后面升维之后现在都是用GetAddressWithOauthToken方法，该方法已过时）
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="address"></param>
        /// <returns></returns>
        bool GetWebSitePathWithToken(out string msg, out string address);

        /// <summary>
        /// Beta versions are included by default.
        /// </summary>
        QueryLatestUserUpdateVersion GetUpdateNews(bool inculdeBeta = true);

        /// <summary>
        /// Paid tier of this POS.
        /// </summary>
        PosVipType GetPosVipType();

        /// <summary>
        /// Binds the device UID using the account credentials.
        /// </summary>
        bool BindDeviceUid(string account, string password);

        /// <summary>
        /// Saves the device serial number and name, then returns a string.
        /// </summary>
        string SaveDeviceSnAndName();

        /// <summary>
        /// Runs the setup file for the new upgrade service, optionally silently.
        /// </summary>
        bool UpdateNewGradeServices(Action<ProgressStep> closeProcessCallback, string setupFilePath, bool isSilent);

        /// <summary>
        /// These void upload calls report no outcome to the caller.
        /// </summary>
        void ChannelStartUpload();

        void SetRegUserInfo();

        void WriteUserInfo();

        void LoginChannelCustomerUpload();

        void CheckComPluginUpload();

        /// <summary>
        /// Uploads an AI operation log. The reason for failure is returned in msg.
        /// </summary>
        bool UploadAIFreshOperateLog(AIToolSaveAiOperationLog requestModel, out string msg);


        /// <summary>
        /// 获取展示的广告信息
        /// </summary>
        /// <returns></returns>
        ADInfo GetADInfo(int id);

        /// <summary>
        /// 展示广告
        /// </summary>
        /// <returns></returns>
        bool ADOpen(long advertisingUid);

        /// <summary>
        /// 广告关闭记录
        /// </summary>
        /// <returns></returns>
        bool ADHide(long advertisingUid);
        /// <summary>
        /// 巡检SIP设备是否有效
        /// </summary>
        /// <param name="vipTypeNumber"></param>
        /// <param name="vipUserStatus"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool QueryVipUser(VipTypeNumber vipTypeNumber, out VipUserStatus vipUserStatus , out string msg);
        /// <summary>
        /// 启动SIP巡检
        /// </summary>
        /// <param name="vipTypeNumber"></param>
        /// <param name="isConnectNetwork"></param>
        /// <param name="resultMsg"></param>
        /// <returns></returns>
        bool CheckVipTypeNumber(VipTypeNumber vipTypeNumber, bool isConnectNetwork, out string resultMsg);

        /// <summary>
        /// Ends processes by name.
        /// </summary>
        void KillProcess(string processName);
        /// <summary>
        /// 更新设备名【ailab功能调用】
        /// </summary>
        /// <param name="requestModel"></param>
        /// <returns></returns>
        bool UpdateDeviceName(DeviceInfoRequestModel requestModel);


        /// <summary>
        /// 获取设备信息（设备名）【ailab功能调用】
        /// </summary>
        /// <param name="requestModel"></param>
        /// <returns></returns>
        DeviceInfoResponseModel GetDeviceInfo(DeviceInfoRequestModel requestModel);

        /// <summary>
        /// 获取设备列表【ailab功能调用】
        /// </summary>
        /// <param name="account"></param>
        /// <returns></returns>
        List<GetDeviceListResponseModel> GetDeviceList(string account);

        /// <summary>
        /// 获取当前收银客户端最新的更新版本
        /// </summary>
        /// <returns></returns>
        ClientCheckVersionResponseModel CheckClientLatestVersion();

        /// <summary>
        /// 查询服务器最新可用的版本（用于检测设置-关于页面和轻收银左上角角标的展示）
        /// </summary>
        /// <returns></returns>
        QueryMaxVersionResponseModel QueryMaxVersion();

        /// <summary>
        /// 关闭客户端并启动更新程序
        /// </summary>
        /// <param name="setupFilePath">更新程序文件路径，为空则启动更新程序</param>
        void CloseClientAndUpdate(string setupFilePath);

        /// <summary>
        ///  获取老的DeviceId，只能用来获取微信公众号pos小票
        /// </summary>
        /// <returns></returns>
        string GetOldDeviceId();
        /// <summary>
        /// 推送给指定的客户端使用IM
        /// </summary>
        /// <param name="title">推送的消息内容</param>
        /// <param name="offlineMsg">下线推送的消息内容，可以为空</param>
        /// <param name="noticeType">推送的方式Default默认方式,Alerts弹出界面的方式</param>
        /// <param name="extInfo">扩展的参数，可以为空</param>
        /// <param name="appType">可用的AppType,参考IMAppType</param>
        /// <param name="msg">处理的结果</param>
        /// <returns></returns>
        bool SendMessageByIM(string title, string offlineMsg, string noticeType, object extInfo, string appType, out string msg);
    }
}
