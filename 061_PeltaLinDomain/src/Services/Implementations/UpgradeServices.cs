/*
 * Runs the client's self-upgrade against a remote upgrade service. It resolves the service
 * address, posts JSON status reports and version queries, downloads an installer, checks its MD5
 * and can schedule an unattended install. The static QueryAndDownloadSetupProcess is the main
 * path: it throttles queries by LastQueryTime, asks for a version, filters the offer by version
 * and type, deletes the old package, reports the start, downloads, verifies, reports the finish
 * and, for immediate installs, starts a polling task. All progress lives in one shared
 * UpgradeServicesOption object, written back through UpdateXml after each step, so a later run
 * starts from what was saved. A simpler path, QueryMaxVersion followed by DownloadInstallFile,
 * fetches the newest package without status reports.
 */
using Newtonsoft.Json;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;

namespace PeltaLin.Domain.Services.Implementations
{
    /// <summary>
    /// 升级服务，提供升级服务的所有功能
    /// </summary>
    public class UpgradeServices : IUpdateServices, IBaseServices
    {

        // 升级数据存储类
        private UpgradeServicesOption updateService = new UpgradeServicesOption();

        #region 联系新升级服务相关属性

        // 升级请求url, 兼容新旧版升级程序的请求url

        public const string NEW_UPGRADE_REQUEST_URL = "/newupgrade/";

        // 检测是否有可升级版本的请求api（在新版本域名地址上拼接api地址）
        public const string QUERY_UPGRADE_VERSION_API = "clientUpgrade/queryUpgradeVersion";

        // 通知改升级服务器已开始下载的请求api（在新版本域名地址上拼接api地址）
        public const string START_DOWNLOAD_API = "clientUpgrade/startDownload";

        // 通知改升级服务器已成功下载的请求api（在新版本域名地址上拼接api地址）
        public const string FINISH_DOWNLOAD_API = "clientUpgrade/finishDownload";

        // 通知改升级服务器已开始安装的请求api（在新版本域名地址上拼接api地址）
        public const string START_INSTALL_API = "clientUpgrade/startInstall";

        // 通知改升级服务器已完成安装的请求api（在新版本域名地址上拼接api地址）
        public const string FINISH_INSTALL_API = "clientUpgrade/finishInstall";

        #endregion

        /// <summary>
        /// Minimum gap in minutes between two version queries, measured from LastQueryTime. A run
        /// 30 minutes after the last query is skipped; one 51 minutes after it goes ahead.
        /// </summary>
        private const int QueryTimeSpanMinutes = 50;

        /// <summary>
        /// Idle threshold in seconds, compared with GetIdleTime. The background install needs
        /// strictly more than 180 seconds with no keyboard or mouse input.
        /// </summary>
        private const int SystemNoOperTime = 180;

        /// <summary>
        /// Pause in milliseconds between checks in the immediate-install loop, so the install
        /// conditions are rechecked every 30 seconds.
        /// </summary>
        private const int ReconfirmTime = 30000;

        /// <summary>
        /// 获取优化后的升级服务请求地址。
        /// </summary>
        /// <param name="requerstApi"></param>
        /// <returns></returns>
        public string GetUpgradeServiceRequestUrl(string requerstApi)
        {
            // The domain service is resolved from the container on every call, so each URL is
            // built from the current domain list.
            IAreaDomainServices iAreaDomainServices = ObjectsContainer.GetObject<IAreaDomainServices>();
            List<Uri> uriList = iAreaDomainServices.DispatchAreaDomains(NEW_UPGRADE_REQUEST_URL);
            string url = null;
            // Only the first returned address is used. The api constants have no leading slash, so
            // they are appended directly to the string form of that address; this yields a proper
            // path only when the address ends with a slash.
            if (uriList!=null && uriList.Count>0)
            {
                UriBuilder builder = new UriBuilder(uriList[0]);
                url = builder.Uri + requerstApi;
            }
            else
            {
                // A null or empty domain list falls back to a fixed host, so the request is still
                // sent.
                url = @"https://newupgrade-dev1.vendor.example/" + requerstApi;
            }

            return url;
        }

        #region 升级服务xml文件数据读取

        /// <summary>
        /// 获取升级服务xml文件内容。
        /// </summary>
        /// <returns></returns>
        public UpgradeServicesOption GetUpdateServiceXmlData()
        {
            //检查xml文件是否存在
            if (File.Exists(UpgradeServicesOption.xmlFilePath))
            {
                // The file is read into the instance field, so repeated calls refresh and return
                // the same object rather than a new one.
                updateService.ReadXml();
            }
            else
            {
                // With no file present, CreateXml is called on that same object, and the caller
                // still gets it back.
                updateService.CreateXml();
            }

            return updateService;
        }

        #endregion

        #region 升级核心功能实现代码

        /// <summary>
        /// 用于后台自动方式下载安装包请求的方法（后台自动）
        /// 调用新升级服务接口，通知改升级服务器已开始下载
        /// </summary>
        public StoreJsonResult StartDownloadNewUpgrade(long upgradeRuleUid)
        {
            // All four report methods follow one pattern: build the URL, serialize a request model
            // with JsonHelper, post it through WebHelper.StoreRequest with the same 3000 argument,
            // and parse the reply into StoreJsonResult. Callers test that result for
            // ResStatus.success.
            string url = GetUpgradeServiceRequestUrl(START_DOWNLOAD_API);

            // Only the rule uid is sent. It is the UpgradeVersionRuleUid taken from the query
            // reply.
            var requestModel = new StartClientDownloadRequestModel() { upgradeRuleUid = upgradeRuleUid };
            var data = JsonHelper.ToJson(requestModel);
            var result = WebHelper.StoreRequest(url, data, 3000);
            StoreJsonResult storeResule = JsonHelper.ToObject<StoreJsonResult>(result);
            return storeResule;
        }

        /// <summary>
        /// 用于后台自动方式下载安装包请求的方法（后台自动）
        /// 调用新升级服务接口，通知改升级服务器已下载完成
        /// </summary>
        public StoreJsonResult FinishDownloadNewUpgrade(long upgradeRuleUid, bool downloadSuccess)
        {
            // The account defaults to an empty string, so the request model never carries null
            // when nobody is signed in.
            string account = "";
            string url = GetUpgradeServiceRequestUrl(FINISH_DOWNLOAD_API);

            // Both the account object and its Account string are checked, because either can be
            // null.
            if (SecurityContext.Account != null && SecurityContext.Account.Account != null)
            {
                account = SecurityContext.Account.Account;
            }
            // oldVersion is the version of the running application, read from PosClientContext.
            var requestModel = new FinishClientDownloadRequestModel()
            {
                upgradeRuleUid = upgradeRuleUid,
                downloadSuccess = downloadSuccess,
                oldVersion = PosClientContext.ApplicationVersion,
                account = account
            };
            var data = JsonHelper.ToJson(requestModel);
            var result = WebHelper.StoreRequest(url, data, 3000);
            StoreJsonResult storeResule = JsonHelper.ToObject<StoreJsonResult>(result);
            return storeResule;
        }

        /// <summary>
        /// 用于新升级服务请求后台开始安装的方法
        /// </summary>
        public StoreJsonResult StartInstallNewUpgrade(long upgradeRuleUid)
        {
            // Same shape as the start-download report; only the rule uid is sent.
            string url = GetUpgradeServiceRequestUrl(START_INSTALL_API);

            var requestModel = new StartClientInstallRequestModel() { upgradeRuleUid = upgradeRuleUid };
            var data = JsonHelper.ToJson(requestModel);
            var result = WebHelper.StoreRequest(url, data, 3000);
            StoreJsonResult storeResule = JsonHelper.ToObject<StoreJsonResult>(result);
            return storeResule;
        }

        /// <summary>
        /// 用于向新升级服务请求告知后台安装完成的方法
        /// </summary>
        public StoreJsonResult FinishInstallNewUpgrade(long upgradeRuleUid, bool installSuccess,long installCostTimeMillis,string oldVersion)
        {
            string account = "";
            string url = GetUpgradeServiceRequestUrl(FINISH_INSTALL_API);

            if (SecurityContext.Account != null && SecurityContext.Account.Account != null)
            {
                account = SecurityContext.Account.Account;
            }
            // Unlike FinishDownloadNewUpgrade, oldVersion comes from the caller rather than from
            // PosClientContext. The model also carries the install time in milliseconds and the
            // success flag.
            var requestModel = new FinishClientInstallRequestModel()
            {
                upgradeRuleUid = upgradeRuleUid,
                installSuccess = installSuccess,
                installCostTimeMillis = installCostTimeMillis,
                oldVersion = oldVersion,
                account = account
            };
            var data = JsonHelper.ToJson(requestModel);
            var result = WebHelper.StoreRequest(url, data, 3000);
            StoreJsonResult storeResule = JsonHelper.ToObject<StoreJsonResult>(result);
            return storeResule;
        }

        /// <summary>
        /// /**
        ///  * 用于新升级服务请求查询是否有新版本可升级的方法
        ///  */
        /// </summary>
        /// <returns></returns>
        public QueryUpgradeResult QueryUpgradeVersionNewUpgrade()
        {
            string account = "";
            // Same empty-string default for the account as in the finish reports.
            if (SecurityContext.Account != null && SecurityContext.Account.Account != null)
            {
                account = SecurityContext.Account.Account;
            }

            // 通知后台查询升级接口
            string url = GetUpgradeServiceRequestUrl(QUERY_UPGRADE_VERSION_API);
            // The query carries the current application version, the fixed client type "POS_PC"
            // and the account.
            var requestModel = new QueryClientUpgradeVersionRequestModel()
            { curVersion = PosClientContext.ApplicationVersion, clientType = "POS_PC", account = account };

            var data = JsonHelper.ToJson(requestModel);
            var result = WebHelper.StoreRequest(url, data, 3000);
            // The reply is parsed with JsonConvert straight into QueryUpgradeResult. Its Status
            // string and Result model drive QueryAndDownloadSetupProcess.
            QueryUpgradeResult queryResule = Newtonsoft.Json.JsonConvert.DeserializeObject<QueryUpgradeResult>(result);
            return queryResule;
        }


        /// <summary>
        /// 当新版数据和旧版数据相同返回true 
        /// </summary>
        /// <param name="xmlRecoVersion"></param>
        /// <param name="queryResponseVersion"></param>
        /// <returns></returns>
        internal static bool TheSetupIsNewlyClientVersion(Version xmlRecoVersion, Version queryResponseVersion)
        {
            bool isNewly = xmlRecoVersion.Equals(queryResponseVersion);
            return isNewly;
        }

        /// <summary>
        /// 比较版本类型是否允许升级
        /// </summary>
        /// <param name="oriType"></param>
        /// <param name="newType"></param>
        /// <returns></returns>
        internal static bool VersionTypeCheck(string oriType, string newType)
        {
            // If either type is null or empty, the upgrade is refused and both values are logged.
            if (string.IsNullOrEmpty(oriType) || string.IsNullOrEmpty(newType))
            {
                LoggerFactory.GetLogger().Info("新升级服务---版本类型为空，不允许升级，oriType：" + oriType + ",newType：" + newType);
                return false;
            }
            else if (newType.Equals("102") || newType.Equals("202"))
            {
                // A new type of "102" or "202" is accepted whatever the current type is. For
                // example, oriType "101" with newType "202" passes.
                LoggerFactory.GetLogger().Info("新升级服务---新旧版本类型为oriType：" + oriType + ",newType：" + newType + ",允许升级。");
                return true;
            }
            else if (oriType.Equals(newType))
            {
                // In all other cases the types must match exactly: "101" to "101" passes, while
                // "101" to "201" falls through to the refusal below.
                LoggerFactory.GetLogger().Info("新升级服务---新旧版本类型相同，允许升级，oriType：" + oriType + ",newType：" + newType);
                return true;
            }
            else
            {
                LoggerFactory.GetLogger().Info("新升级服务---新旧版本类型不相同，不允许升级，oriType：" + oriType + ",newType：" + newType);
                return false;
            }
        }

        /// <summary>
        /// 删除旧版安装包
        /// </summary>
        /// <returns></returns>
        public bool DeleteOldSetupFile(string setupFilePath)
        {
            string setupFile = setupFilePath;
            try
            {
                // A missing file counts as success, so false is returned only when File.Delete
                // throws. A null path also gives true, because File.Exists returns false for null.
                if (File.Exists(setupFile))
                {
                    File.Delete(setupFile);
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }
        #endregion

        #region 联新升级服务进行升级(后台自动升级操作代码)
        
        /// <summary>
        /// Passed as the progress callback of the background download, so progress reported there
        /// is ignored.
        /// </summary>
        private static void startDownloadSetup(ProgressStep step)
        {
        }

        /// <summary>
        /// 用于后台自动方式下载安装包请求的方法（后台自动）
        /// </summary>
        public static void QueryAndDownloadSetupProcess(UpgradeServicesOption updateStatus, 
                                                        Action<ProgressStep> closeProcessCallback, 
                                                        Action<ProgressStep> ticketCountConfirmCallback)
        {

            //设置当前的版本
            updateStatus.CurVersion = new Version(PosClientContext.ApplicationVersion);
            // The running version is saved as CurVersion first, so the xml holds the installed
            // version even when this run is throttled.
            updateStatus.UpdateXml();

            string oriType = PosClientContext.ApplicationVersion.Split('.')[2];

            // One timestamp serves both the throttle check and the new LastQueryTime, so the
            // recorded time is when this run started.
            DateTime now = DateTime.Now;

            //下载文件的状态 
            UpgradeServices iUpdateServices = new UpgradeServices();
                      
            TimeSpan timeSpan = TimeSpan.Zero;
            try
            {
                // LastQueryTime is stored as a string. If it cannot be parsed, it is reset to a
                // fixed early date and saved; the elapsed time then far exceeds 50 minutes, so
                // this run queries at once.
                timeSpan = now.Subtract(DateTime.Parse(updateStatus.LastQueryTime));
            }
            catch
            {
                LoggerFactory.GetLogger().Info("新升级服务---时间格式有问题，将更新xml文件以确保正确的时间格式。");
                updateStatus.LastQueryTime = string.Format("{0:yyyy/MM/dd HH:mm:ss}", new DateTime(1970, 1, 1));
                updateStatus.UpdateXml();
                timeSpan = now.Subtract(DateTime.Parse(updateStatus.LastQueryTime));
            }

            if (timeSpan.TotalMinutes > QueryTimeSpanMinutes)
            {
                // 调取服务器
                QueryUpgradeResult queryUpgradeResult = iUpdateServices.QueryUpgradeVersionNewUpgrade();
                // LastQueryTime is updated before the reply is checked, so failed queries also
                // start a new throttle window. The value is saved by the final UpdateXml of this
                // block.
                updateStatus.LastQueryTime = string.Format("{0:yyyy/MM/dd HH:mm:ss}", now);
                if (queryUpgradeResult.Status.Equals("success"))
                {
                    // 有更新版本可下载
                    if (queryUpgradeResult.Result != null)
                    {
                        ClientUpgradeVersionResponseModel lastUpgradeResult = queryUpgradeResult.Result;
                        #region  实现下载升级安装包
                        // An offer is considered only if the saved ToVersion differs from the
                        // offered version, or the saved MD5 differs from the offered FileMd5. If
                        // both match, the existing package is kept. The offered type must then
                        // also pass VersionTypeCheck.
                        IDownloadServices iDownloadServices = ObjectsContainer.GetObject<IDownloadServices>();
                        //比较新旧版本及MD5的值 
                        if (!TheSetupIsNewlyClientVersion(updateStatus.ToVersion, new Version(lastUpgradeResult.ToVersion)) || !updateStatus.DownLoadFileMD5.Equals(lastUpgradeResult.FileMd5))
                        {
                            // 版本不同才考虑是否下载
                            if (VersionTypeCheck(oriType, lastUpgradeResult.ToVersion.Split('.')[2]))
                            {
                                //根据获取了新版本信息更新当前XML状态

                                updateStatus.CurStatus = UpgradeServicesOption.Status.NotDownload;

                                // The offered version, MD5, rule uid and install type are saved
                                // before the old file is deleted, so the xml already names the
                                // target while the download runs.
                                updateStatus.ToVersion = new Version(lastUpgradeResult.ToVersion);
                                updateStatus.DownLoadFileMD5 = lastUpgradeResult.FileMd5;
                                updateStatus.UpgradeRuleUid = lastUpgradeResult.UpgradeVersionRuleUid;

                                updateStatus.UpgradeType = UpgradeServicesOption.GetInstallType(lastUpgradeResult.UpgradeType);
                                updateStatus.UpdateXml();

                                //先删除，后下载
                                bool deletFileResult = iUpdateServices.DeleteOldSetupFile(updateStatus.FileSavePath);
                                // If deleting the old package fails, nothing is reported to the
                                // server and nothing is downloaded in this run; the path is logged
                                // for manual removal.
                                if (deletFileResult)
                                {
                                    StoreJsonResult startDownloadRetultL = iUpdateServices.StartDownloadNewUpgrade(lastUpgradeResult.UpgradeVersionRuleUid);
                                    // The download begins only after the server acknowledges the
                                    // start. A refusal is recorded as QueryStartDownloadRes false
                                    // and ends this branch.
                                    if (startDownloadRetultL.Status != ResStatus.success)
                                    {
                                        updateStatus.QueryStartDownloadRes = false;
                                        updateStatus.UpdateXml();
                                    }
                                    else
                                    {
                                        updateStatus.QueryStartDownloadRes = true;
                                        updateStatus.UpdateXml();
                                      
                                        // The save directory is created on demand before
                                        // downloading.
                                        if (!Directory.Exists(updateStatus.SaveDir))
                                        {
                                            Directory.CreateDirectory(updateStatus.SaveDir);
                                        }

                                        // The file name is the last '/'-separated segment of
                                        // FileUrl, so ".../pkg/setup_4.5.exe" gives
                                        // "setup_4.5.exe". The same segment is recomputed for
                                        // FileSavePath and SetupFileName.
                                        bool resultsSuccess = iDownloadServices.DownloadFileNewGrade(lastUpgradeResult.FileUrl, lastUpgradeResult.FileUrl.Split('/').Last(), updateStatus.SaveDir, startDownloadSetup);
                                        if (resultsSuccess)
                                        {
                                            LoggerFactory.GetLogger().Error("新升级服务——安装包下载完成。");
                                            updateStatus.FileSavePath = Path.Combine(updateStatus.SaveDir, lastUpgradeResult.FileUrl.Split('/').Last());

                                            // Integrity check: the MD5 computed by GetFileMD5 must
                                            // equal the server's FileMd5 as an exact,
                                            // case-sensitive string.
                                            if (updateStatus.GetFileMD5(updateStatus.FileSavePath).Equals(lastUpgradeResult.FileMd5))
                                            {
                                                // The failed-install counter restarts for the newly
                                                // verified package.
                                                updateStatus.FailInstallCount = 0;
                                                updateStatus.SetupFileName = lastUpgradeResult.FileUrl.Split('/').Last();
                                                updateStatus.ImmediateInstall = lastUpgradeResult.ImmediateInstall;

                                                // 下载完成后需要向接口进行通知下载后
                                                StoreJsonResult finishDownloadRetultL = iUpdateServices.FinishDownloadNewUpgrade(lastUpgradeResult.UpgradeVersionRuleUid, resultsSuccess);
                                                // 这里接口返回的为成功，开始进行安装
                                                if (finishDownloadRetultL.Status == ResStatus.success)
                                                {
                                                    // ReadyInstall is set only when the server
                                                    // acknowledges the finished download. Otherwise only
                                                    // QueryFinishDownloadRes false is recorded, and
                                                    // CurStatus stays NotDownload from earlier.
                                                    updateStatus.QueryFinishDownloadRes = true;
                                                    updateStatus.CurStatus = UpgradeServicesOption.Status.ReadyInstall;

                                                   
                                                    // Only the value 1 starts the unattended install.
                                                    // For any other value nothing here installs, and the
                                                    // saved ReadyInstall state is left as it is.
                                                    if (lastUpgradeResult.ImmediateInstall == 1)
                                                    {
                                                        // 如果后台配置了立即安装
                                                        // 启动轮询的单一线程一直查询到后台配置的立即安装的时间点进行安装
                                                        Task.Factory.StartNew(
                                                            () =>
                                                            {
                                                                // The task captures updateStatus and both callbacks
                                                                // and keeps running after this method returns,
                                                                // writing to the same object.
                                                                while (true)
                                                                {
                                                                    ProgressStep ticketProcessResult = new ProgressStep();
                                                                    //检测客户端是否有正在处理中的票据
                                                                    ticketCountConfirmCallback(ticketProcessResult);
                                                                    int idleTime = GetIdleTime();
                                                                    // The install waits until the machine has been idle
                                                                    // for more than 180 seconds and the callback has
                                                                    // left Value at 0. Otherwise the task sleeps 30
                                                                    // seconds and checks again.
                                                                    if (idleTime > SystemNoOperTime && ticketProcessResult.Value == 0)
                                                                    {
                                                                        ISystemServices systemService = ObjectsContainer.GetObject<ISystemServices>();
                                                                    
                                                                        // The install flags are saved before
                                                                        // UpdateNewGradeServices is called, so the xml
                                                                        // records the attempt even if the installer ends
                                                                        // this process.
                                                                        updateStatus.QueryStartInstallRes = true;
                                                                        updateStatus.HasInstall = true;
                                                                        updateStatus.UpdateXml();
                                                                        // QUITE passes true and CUSTOMIZED passes false as
                                                                        // the third argument, and each breaks the loop. For
                                                                        // any other install type the loop never breaks and
                                                                        // keeps checking every 30 seconds.
                                                                        if (updateStatus.UpgradeType == UpgradeServicesOption.InstallType.QUITE)
                                                                        {
                                                                            systemService.UpdateNewGradeServices(closeProcessCallback, updateStatus.FileSavePath, true);
                                                                            break;
                                                                        }
                                                                        else if (updateStatus.UpgradeType == UpgradeServicesOption.InstallType.CUSTOMIZED)
                                                                        {
                                                                            systemService.UpdateNewGradeServices(closeProcessCallback, updateStatus.FileSavePath, false);
                                                                            break;
                                                                        }
                                                                    }
                                                                    Thread.Sleep(ReconfirmTime);
                                                                }
                                                            });
                                                    }
                                                }
                                                else
                                                {
                                                    updateStatus.QueryFinishDownloadRes = false;
                                                }

                                                // One save covers both the acknowledged and the
                                                // refused finish report.
                                                updateStatus.UpdateXml();
                                            }
                                            else
                                            {
                                                LoggerFactory.GetLogger().Error("新升级服务——安装包下载失败,MD5不一致。");

                                                resultsSuccess = false;
                                                // The file that failed the check is deleted, and the
                                                // server is then told that the download failed.
                                                iUpdateServices.DeleteOldSetupFile(updateStatus.FileSavePath);

                                                // 下载失败后需要向接口进行通知下载后
                                                StoreJsonResult finishDownloadRetultL = iUpdateServices.FinishDownloadNewUpgrade(lastUpgradeResult.UpgradeVersionRuleUid, resultsSuccess);
                                                updateStatus.QueryFinishDownloadRes = false;

                                                // 下载失败去除下载状态，以便重新下载
                                                updateStatus.UpdateXml();
                                                // LastQueryTime and NotDownload are assigned after
                                                // InitXml, so they are the values the following
                                                // UpdateXml writes, and the throttle window still
                                                // starts at this run.
                                                updateStatus.InitXml();

                                                updateStatus.LastQueryTime = string.Format("{0:yyyy/MM/dd HH:mm:ss}", now);
                                                updateStatus.CurStatus = UpgradeServicesOption.Status.NotDownload;
                                                resultsSuccess = false;
                                                updateStatus.UpdateXml();
                                            }
                                        }
                                        else
                                        {
                                            // A failed download leaves CurStatus at NotDownload;
                                            // it is saved by the final save of this block.
                                            updateStatus.CurStatus = UpgradeServicesOption.Status.NotDownload;
                                        }
                                    }
                                }//删除旧版失败等待下一次的下载
                                else
                                {
                                    LoggerFactory.GetLogger().Error("新升级服务——升级失败，删除原有安装包失败，清到" + updateStatus.FileSavePath + "目录下进行手动删除");
                                }
                            }
                            else
                            {
                                LoggerFactory.GetLogger().Error("新升级服务——下载失败，当前版本和目标版本的类型不同，当前版本：" + PosClientContext.ApplicationVersion + " 目标版本：" + lastUpgradeResult.ToVersion);
                            }
                        }
                        else
                        {
                            LoggerFactory.GetLogger().Info("新升级服务——本次无需下载，原因：已下载的安装包是最新的版本。");
                        }
                        #endregion
                    }
                    else
                    {
                        LoggerFactory.GetLogger().Info("新升级服务——没有可更新的版本。");
                    }
                }
                else
                {
                    LoggerFactory.GetLogger().Error("新升级服务——请求查询可升级版本失败");
                }
                // One save covers LastQueryTime and every status change above, including failure
                // branches that did not save themselves.
                updateStatus.UpdateXml();
            }
            else
            {
                // Within 50 minutes of the last query the server is not contacted; only the last
                // query time is logged.
                LoggerFactory.GetLogger().Info("新升级服务——本次请求可升级版本距离上次请求时间小于" + QueryTimeSpanMinutes + "分钟，被拒绝请求,上次请求时间:" + updateStatus.LastQueryTime);
            }


        }

        #endregion

        #region 客户端查询最新版本

        public static ClientCheckVersionResponseModel RequestLatestVersion()
        {
            // Thin forwarder: ISystemServices is resolved from the container on each call, and its
            // CheckClientLatestVersion reply is returned unchanged.
            ISystemServices systemServices = ObjectsContainer.GetObject<ISystemServices>();
            ClientCheckVersionResponseModel latestUpgradeRequestStatues = systemServices.CheckClientLatestVersion();

            return latestUpgradeRequestStatues;
        }
        #endregion

        #region 客户端查询最新版本 4.5 版本
        public static QueryMaxVersionResponseModel QueryMaxVersion()
        {
            // Same forwarding for QueryMaxVersion. Its reply is the input expected by
            // DownloadInstallFile.
            ISystemServices systemServices = ObjectsContainer.GetObject<ISystemServices>();
            QueryMaxVersionResponseModel responseModel = systemServices.QueryMaxVersion();

            return responseModel;
        }

        public static bool DownloadInstallFile(UpgradeServicesOption updateStatus, QueryMaxVersionResponseModel responseModel)
        {
            // Returns true on success or when the early check accepts an existing download.
            // Returns false on missing data, a failed download or any exception.
            QueryMaxVersionResponseModellDTO result = responseModel.result;

            try
            {
                if (updateStatus.CurStatus == UpgradeServicesOption.Status.NewestDownload)
                {
                    if (File.Exists(updateStatus.FileSavePath) && responseModel.Equals(updateStatus.DownLoadFileMD5))
                    {
                        return true;
                    }
                }

                // A null result or an empty url returns false before any state is changed.
                if (result == null || string.IsNullOrEmpty(result.url))
                {
                    return false;
                }
                // FileSavePath is changed before the download, so after a failed download the
                // object already points at the new path while CurStatus is unchanged.
                updateStatus.FileSavePath = Path.Combine(updateStatus.SaveDir, result.url.Split('/').Last());

                IDownloadServices iDownloadServices = ObjectsContainer.GetObject<IDownloadServices>();
                // The progress callback is empty, so progress is ignored.
                bool resultsSuccess = iDownloadServices.DownloadFileNewGrade(result.url, result.url.Split('/').Last(), updateStatus.SaveDir, step =>
                {

                });

                if (!resultsSuccess)
                {
                    return false;
                }

                string localSetupFilePath = Path.Combine(updateStatus.SaveDir, result.url.Split('/').Last());

                // maxVersion must be a valid Version string. A bad one throws after the file has
                // already been downloaded, is caught below and gives false.
                updateStatus.ToVersion = new Version(result.maxVersion);
                updateStatus.UpgradeRemark = result.news;
                // NewestDownload, the new version and the release notes are saved only after a
                // successful download.
                updateStatus.CurStatus = UpgradeServicesOption.Status.NewestDownload;
                updateStatus.UpdateXml();

                return true;
            }
            catch (Exception e)
            {
                // Any exception, from the download, the path handling or the xml save, is logged
                // with its full text and turned into false.
                LoggerFactory.GetLogger().Error("最新版本检测——检测最新版本出错:" + e.ToString());
                return false;
            }
        }
        #endregion

        #region 获取系统空闲时间

        /// <summary>
        /// Mirrors the Win32 LASTINPUTINFO layout: two 32-bit fields in sequence, 8 bytes in all.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct LASTINPUTINFO
        {
            /// <summary>
            /// Must hold the struct size before GetLastInputInfo is called; both callers set it
            /// from Marshal.SizeOf.
            /// </summary>
            public uint cbSize;
            /// <summary>
            /// Tick count, in milliseconds since system start, of the last input event.
            /// </summary>
            public uint dwTime;
        }
        //声明外部函数
        [DllImport("User32.dll")]
        public static extern bool LockWorkStation();  //锁屏

        /// <summary>
        /// Fills the struct by reference and returns false on failure.
        /// </summary>
        [DllImport("User32.dll")]
        static extern bool GetLastInputInfo(ref LASTINPUTINFO Dummy);
        [DllImport("Kernel32.dll")]
        private static extern uint GetLastError();

        // 获取系统空闲时间
        public static int GetIdleTime()
        {
            LASTINPUTINFO vLastInputInfo = new LASTINPUTINFO();
            vLastInputInfo.cbSize = (uint) Marshal.SizeOf(vLastInputInfo);
            GetLastInputInfo(ref vLastInputInfo);
            // Both values come from the same 32-bit millisecond counter. Casting dwTime to int and
            // subtracting in unchecked int arithmetic keeps the difference right across a counter
            // wrap. For example, TickCount 500000 and dwTime 320000 give 180000 ms, which is 180
            // seconds and not yet above SystemNoOperTime.
            return (int) (Environment.TickCount - (int) vLastInputInfo.dwTime) / 1000; // 转成秒数
        }

        /// <summary>
        /// 获取系统运行时间
        /// </summary>
        /// <returns></returns>
        public static Int64 GetTickCount()
        {
            // Environment.TickCount is an int widened to Int64, so the value still wraps and turns
            // negative after about 24.9 days of uptime.
            return Environment.TickCount;
        }

        /// <summary>
        /// 获取上次用户输入的Tick Count。
        /// </summary>
        /// <returns></returns>
        public static Int64 GetLastInputTime()
        {
            LASTINPUTINFO vLastInputInfo = new LASTINPUTINFO();
            vLastInputInfo.cbSize = (uint)Marshal.SizeOf(vLastInputInfo);

            // On failure, the Win32 error code from GetLastError becomes the exception message. On
            // success, the raw dwTime is returned as a non-negative Int64, which is not the same
            // scale as the possibly negative GetTickCount.
            if (!GetLastInputInfo(ref vLastInputInfo))
            {
                throw new Exception(GetLastError().ToString());
            }
            else
            {
                return vLastInputInfo.dwTime;
            }
        }

        #endregion
    }
}
