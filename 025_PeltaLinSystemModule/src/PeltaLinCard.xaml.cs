/*
 * Settings card that shows a scannable code image, fetched in the background, and runs the client
 * update check. The check asks the system service for the latest version and lets the user choose
 * to install now, skip, or install at next start. Both install paths download the package, compare
 * its MD5 with the server value, and record the upgrade state in the XML kept by
 * UpgradeServicesOption. Failures are logged, and where install state was already written it is
 * reset and written back. Save and IsValueChanged report no pending changes, so the card takes
 * part in the setting-group protocol without contributing values.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Media;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit.Util;
using MessageBoxResult = PeltaLin.UIKit.Controls.MessageBoxResult;
using ISettingGroup = PeltaLin.UIKit.Controls.ISettingGroup;

namespace PeltaLin.SystemModule
{
    public partial class PeltaLinCard : UserControl, ISettingGroup, ISettingHandler
    {
        public PeltaLinCard()
        {
            this.InitializeComponent();
            // Hooking Loaded means the image request starts each time the card is loaded, which in
            // WPF can happen more than once if the control is re-added to a tree.
            this.Loaded += PeltaLinCard_Loaded;
        }

        private void PeltaLinCard_Loaded(object sender, RoutedEventArgs e)
        {
            // The service calls run on a thread-pool task so the network work does not block the
            // UI thread; only the final Source assignment goes back to it.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    string imgBase64;
                    // The industry version picks the source: ShopPLus builds ask the mini-app
                    // service, all others ask the wechat service, and both yield a Base64 image
                    // string.
                    if (PosClientContext.IndustryVersion == IndustryVersion.ShopPLus)
                    {
                        ICRM_MiniAppServices miniapp = Core.InstanceFactory.Current.GetInstance<ICRM_MiniAppServices>();
                        imgBase64 = miniapp.GetKFMiniCode();
                    }
                    else
                    {
                        IWechatService wechatService = Core.InstanceFactory.Current.GetInstance<IWechatService>();
                        wechatService.GenerateWechatCode(string.Empty, out imgBase64);
                    }

                    // A null or empty result leaves the current image as it is rather than
                    // clearing it.
                    if(!string.IsNullOrEmpty(imgBase64))
                    {
                        // Image controls belong to the UI thread, so the decoded source is set
                        // through the Dispatcher; Invoke blocks this task until the assignment has
                        // run.
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            imgPospalminiapp.Source = ResourceManager.Base64StringToImageSource(imgBase64);
                        }));
                    }
                    
                }
                catch (Exception ex)
                {
                    // Failures in either service or in decoding, which Invoke rethrows here, are
                    // only logged, and the card stays usable without the image.
                    LoggerFactory.GetLogger().ErrorAsync("获取wechat Code 失败！", ex);
                }
            });
        }

        /// <summary>
        /// Set by Init and exposed by GroupConfig; it stays null until Init is called.
        /// </summary>
        private SystemSettingGroupConfig groupConfig;

        public SystemSettingGroupConfig GroupConfig
        {
            get { return this.groupConfig; }
        }

        public bool IsValueChanged
        {
            // Always false, so the host never sees unsaved edits from this card.
            get { return false; }
        }

        public IntPtr OwnerWindowHandle
        {
            // Falls back to IntPtr.Zero whenever GetWindowHandle returns null.
            get { return WindowUtility.GetWindowHandle(this) ?? IntPtr.Zero; }
        }

        /// <summary>
        /// Only stores the config for GroupConfig; nothing else in the card reads it.
        /// </summary>
        public void Init(SystemSettingGroupConfig groupConfig)
        {
            this.groupConfig = groupConfig;
        }

        #region 检查更新
        /// <summary>
        /// Folds both failure modes, a false return from UpdateXml or an exception, into false and
        /// logs which step failed via action, so callers can roll back on a single check.
        /// </summary>
        private static bool TryUpdateUpgradeXml(UpgradeServicesOption upgradeServices, string action)
        {
            try
            {
                if (upgradeServices.UpdateXml())
                {
                    return true;
                }

                LoggerFactory.GetLogger().Error("客户端升级--" + action + "写入xml失败，UpdateXml返回false");
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().Error("客户端升级--" + action + "写入xml异常:" + ex);
            }

            return false;
        }

        public bool Save(out string msg)
        {
            // There is nothing to persist, so saving always succeeds with an empty message.
            msg = string.Empty;
            return true;
        }

        private void TextBlock_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking the text opens a fixed web address with the system's default handler.
            Process.Start("https://www.vendor.example");
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Usage is reported first, so every click is counted whatever the check returns.
            Domain.Services.DataReportServicesFactory.DataReportService.ReportCounter(DataReportKey.ClickMenuCounter_7_1, 1);
            Domain.Services.DataReportServicesFactory.DataReportService.ReportValue(DataReportKey.ClickMenuName, "检查更新=click".Localize());

            var messageController = Core.InstanceFactory.Current.GetInstance<IMessageController>();
            ClientCheckVersionResponseModel model = RequestLatestVersion();
            // A null response is treated as no newer version and ends the flow after an alert.
            if (model == null)
            {
                messageController.Alert("当前没有可更新版本.".Localize(), "提示".Localize(), "确定".Localize(), null);
                LoggerFactory.GetLogger().Info("客户端升级--客户点击 检查更新");
                return;
            }

            // The three buttons map to Yes for install now, No for skip and Cancel for install at
            // next start; any other result does nothing.
            var result = messageController.OKCancelRetry(string.Format("检查到 {0} 可更新，是否要更新？".Localize(), model.toVersion),
                "提示".Localize(), "立即更新".Localize(), "暂不更新".Localize(), "下次启动更新".Localize());
            LoggerFactory.GetLogger().Info("客户端升级--检查到 " + model.toVersion + " 可更新");
            if (result == MessageBoxResult.Yes)
            {
                Domain.Services.DataReportServicesFactory.DataReportService.ReportCounter(DataReportKey.ImmediateUpdateCounter_7_1_1, 1);
                LoggerFactory.GetLogger().Info("客户端升级--客户选择立即更新");
                this.UpgradeClientImmediate(model);
            }
            else if(result == MessageBoxResult.No)
            {
                Domain.Services.DataReportServicesFactory.DataReportService.ReportCounter(DataReportKey.DontUpdateCounter_7_1_1, 1);
                LoggerFactory.GetLogger().Info("客户端升级--客户选择暂不更新");
            }
            else if (result == MessageBoxResult.Cancel)
            {
                Domain.Services.DataReportServicesFactory.DataReportService.ReportCounter(DataReportKey.NextStartUpdateCounter_7_1_1, 1);
                LoggerFactory.GetLogger().Info("客户端升级--客户选择下次更新");
                this.UpgradeClientNextTime(model);

            }
        }

        /// <summary>
        /// 立刻安装更新包
        /// </summary>
        private void UpgradeClientImmediate(ClientCheckVersionResponseModel responseModel)
        {
            try
            {
                var messageController = Core.InstanceFactory.Current.GetInstance<IMessageController>();
                var upgradeServices = new UpgradeServicesOption();
                // InitXml runs on the fresh options object before its SaveDir and other state are
                // used.
                upgradeServices.InitXml();
                // Both the URL and the expected MD5 are required; without the hash the download
                // could not be verified, so the flow stops before downloading.
                if (string.IsNullOrEmpty(responseModel.fileUrl) || string.IsNullOrEmpty(responseModel.fileMd5))
                {
                    messageController.Alert("下载地址有误或文件校验失败.".Localize(),"提示".Localize(), "确定".Localize(), null);
                    LoggerFactory.GetLogger().Info("客户端升级--下载地址有误或文件校验失败");
                    return;
                }

                // The local file name is the last URL segment. For example, a URL ending in
                // /pkg/setup.exe is saved as setup.exe inside SaveDir, the same path the MD5 check
                // and the installer use.
                upgradeServices.FileSavePath = Path.Combine(upgradeServices.SaveDir, responseModel.fileUrl.Split('/').Last());
                var downloadServices = PeltaLin.Infrastructure.ObjectsContainer.GetObject<IDownloadServices>(false);
                
                // The progress callback is empty; whether the package is usable is judged by the
                // MD5 comparison that follows.
                var rr = downloadServices.DownloadFileNewGrade(responseModel.fileUrl, responseModel.fileUrl.Split('/').Last(), upgradeServices.SaveDir, step => { });
                var filePath = Path.Combine(upgradeServices.SaveDir, responseModel.fileUrl.Split('/').Last());
                var md5 = upgradeServices.GetFileMD5(filePath);
                // string.Equals compares case-sensitively, so the local MD5 and the server value
                // must use the same letter case; on a mismatch the file is deleted and the state
                // reloaded, so no unverified package is left to install.
                if (!md5.Equals(responseModel.fileMd5))
                {
                    messageController.Alert("校验文件失败，本次暂不更新".Localize(), "提示".Localize(), "确定".Localize(), null);
                    LoggerFactory.GetLogger().Error("客户端升级--文件 " + responseModel.fileUrl.Split('/').Last() + "本地计算的md5：" + md5 + " , 远端的md5： " + responseModel.fileMd5);
                    if (File.Exists(filePath))
                    {
                        File.Delete(filePath);
                    }

                    upgradeServices.InitXml();
                    return;
                }

                // new Version throws on a malformed toVersion, and the outer catch then logs it
                // and abandons the install.
                upgradeServices.ToVersion = new Version(responseModel.toVersion);
                // These values are written before the installer starts, so the stored state marks
                // an install in progress with its start time, while both result flags start false.
                upgradeServices.HasInstall = true;
                upgradeServices.StartInstallTime = string.Format("{0:yyyy/MM/dd HH:mm:ss}", DateTime.Now);
                upgradeServices.QueryFinishInstallRes = false;
                upgradeServices.InstallSuccessReported = false;

                // If the pre-install state cannot be written, the installer is not started and the
                // in-memory flags go back to their idle values.
                if (!TryUpdateUpgradeXml(upgradeServices, "立即更新启动安装前状态"))
                {
                    upgradeServices.HasInstall = false;
                    upgradeServices.StartInstallTime = "1970/01/01 00:00:00";
                    return;
                }

                var systemServices = PeltaLin.Infrastructure.ObjectsContainer.GetObject<ISystemServices>(false);
                // If the installer cannot be started from the verified package, the flags are
                // reset and written back, so the stored state no longer claims an install in
                // progress.
                if (!systemServices.UpdateNewGradeServices(null, upgradeServices.FileSavePath, false))
                {
                    LoggerFactory.GetLogger().Error("客户端升级--立即更新启动安装链路失败:" + upgradeServices.FileSavePath);

                    upgradeServices.HasInstall = false;
                    upgradeServices.StartInstallTime = "1970/01/01 00:00:00";
                    TryUpdateUpgradeXml(upgradeServices, "立即更新启动失败回滚状态");
                    return;
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is logged here, whereas TryUpdateUpgradeXml logs the
                // whole exception.
                LoggerFactory.GetLogger().Error("客户端升级--立即更新出错:" + ex.Message);
            }
        }

        /// <summary>
        /// 下次更新安装包
        /// </summary>
        private void UpgradeClientNextTime(ClientCheckVersionResponseModel responseModel)
        {
            // Same validation and download as the immediate path, but instead of starting the
            // installer it stores FileSavePath, ToVersion and CheckUpdateNextTime for a later
            // start.
            try
            {
                var messageController = Core.InstanceFactory.Current.GetInstance<IMessageController>();
                var upgradeServices = new UpgradeServicesOption();
                upgradeServices.InitXml();
                if (string.IsNullOrEmpty(responseModel.fileUrl) || string.IsNullOrEmpty(responseModel.fileMd5))
                {
                    messageController.Alert("下载地址有误或文件校验失败".Localize(),"提示".Localize(), "确定".Localize(), null);
                    LoggerFactory.GetLogger().Info("客户端升级--下载地址有误或文件校验失败");
                    return;
                }

                var downloadServices = PeltaLin.Infrastructure.ObjectsContainer.GetObject<IDownloadServices>(false);
                var rr = downloadServices.DownloadFileNewGrade(responseModel.fileUrl, responseModel.fileUrl.Split('/').Last(), upgradeServices.SaveDir, step =>
                {

                });
                var filePath = Path.Combine(upgradeServices.SaveDir, responseModel.fileUrl.Split('/').Last());
                var md5 = upgradeServices.GetFileMD5(filePath);
                // Same case-sensitive check as the immediate path; on a mismatch the file is
                // deleted and nothing is scheduled.
                if (!md5.Equals(responseModel.fileMd5))
                {
                    messageController.Alert("校验文件失败，本次暂不更新".Localize(), "提示".Localize(), "确定".Localize(), null);
                    LoggerFactory.GetLogger().Error("客户端升级--文件 " + responseModel.fileUrl.Split('/').Last() + "本地计算的md5：" + md5 + " , 远端的md5： " + responseModel.fileMd5);
                    if (File.Exists(filePath))
                    {
                        File.Delete(filePath);
                    }
                    upgradeServices.InitXml();
                    return;
                }

                // The user is told before the state is written; if writing fails,
                // TryUpdateUpgradeXml only logs it.
                messageController.Alert("程序将会在下次重新打开程序时进行更新.".Localize(), "提示".Localize(), "确定".Localize(), null);
                LoggerFactory.GetLogger().Info("客户端升级--程序将会在下次重新打开程序时进行更新");
                //记录更新相关信息到配置文件中
                upgradeServices.InitXml();
                // FileSavePath is set only after verification and points at the same
                // last-URL-segment file that was just checked.
                upgradeServices.FileSavePath = Path.Combine(upgradeServices.SaveDir, responseModel.fileUrl.Split('/').Last());
                upgradeServices.ToVersion = new Version(responseModel.toVersion);
                upgradeServices.CheckUpdateNextTime = true;
                TryUpdateUpgradeXml(upgradeServices, "下次启动更新状态");
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().Error("客户端升级--下次更新出错" + ex.Message);
            }

        }
        #endregion
        /// <summary>
        /// 获取最近系统版本信息
        /// </summary>
        private ClientCheckVersionResponseModel RequestLatestVersion()
        {
            // Returns whatever CheckClientLatestVersion gives, null included, which Button_Click
            // treats as no update; exceptions are not caught here or in Button_Click.
            var systemServices = PeltaLin.Infrastructure.ObjectsContainer.GetObject<ISystemServices>(false);
            var responseModel = systemServices.CheckClientLatestVersion();
            return responseModel;

        }
    }
}
