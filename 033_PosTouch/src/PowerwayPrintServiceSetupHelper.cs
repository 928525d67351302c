/*
 * Makes sure the print service can be used. If an installed service executable is found, it tries
 * to start it. If not, it opens an installer already saved in the client download folder, or
 * downloads one and then opens it. Every outcome comes back as a status and a message, plus the
 * installer path whenever an installer was involved. The download runs inside a runner that the
 * caller supplies, and progress messages are captured so that the last one explains a failure. The
 * saved and the freshly downloaded installer share one path, so a finished download is reused on
 * the next call.
 */
using System;
using System.Windows.Forms;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;

namespace PosTouch
{
    public class PowerwayPrintServiceSetupResult
    {
        public PowerwayPrintServiceSetupStatus Status { get; set; }

        public string Message { get; set; }

        public string InstallerPath { get; set; }
    }

    public static class PowerwayPrintServiceSetupHelper
    {
        /// <summary>
        /// The runner gets the title, the message and the work to run, and its bool result decides
        /// success. The helper uses nothing else from it.
        /// </summary>
        public delegate bool WaitingRunner(string title, string message, Func<bool> action);

        public static PowerwayPrintServiceSetupResult EnsureInstalledOrDownloadAndOpenInstaller(
            WaitingRunner waitingRunner,
            string downloadTitle,
            string downloadMessage)
        {
            string executablePath;
            // If an installed executable is found, no installer is checked or downloaded, even
            // when starting the service then fails.
            if (PowerwayPrintSDK.TryFindInstalledPrintServiceExecutable(out executablePath))
            {
                string error;
                if (PowerwayPrintSDK.TryEnsurePrintServiceReady(out error))
                {
                    return new PowerwayPrintServiceSetupResult
                    {
                        Status = PowerwayPrintServiceSetupStatus.InstalledAndStarted,
                        Message = string.Empty
                    };
                }

                return new PowerwayPrintServiceSetupResult
                {
                    Status = PowerwayPrintServiceSetupStatus.InstalledStartFailed,
                    Message = error
                };
            }

            // 优先复用本地下载目录里的安装包。
            string installerPath = GetInstallerPath();
            // If the saved installer exists but cannot be opened, no fresh download is attempted.
            if (System.IO.File.Exists(installerPath))
            {
                string openError;
                if (!OpenInstaller(installerPath, out openError))
                {
                    return new PowerwayPrintServiceSetupResult
                    {
                        Status = PowerwayPrintServiceSetupStatus.InstallerOpenFailed,
                        Message = openError,
                        InstallerPath = installerPath
                    };
                }

                return new PowerwayPrintServiceSetupResult
                {
                    Status = PowerwayPrintServiceSetupStatus.CachedInstallerOpened,
                    Message = string.Empty,
                    InstallerPath = installerPath
                };
            }

            // The progress callback overwrites this, so after a failed download it holds the last
            // reported step message. It stays empty if no step was reported.
            string progressMessage = string.Empty;
            // DownloadInstaller reassigns installerPath through its out parameter. Both it and
            // GetInstallerPath() join the same download folder and file name, so the path used
            // afterwards is unchanged.
            if (!waitingRunner(downloadTitle, downloadMessage, delegate
            {
                return DownloadInstaller(out installerPath, delegate(ProgressStep step)
                {
                    progressMessage = step.Message;
                });
            }))
            {
                return new PowerwayPrintServiceSetupResult
                {
                    Status = PowerwayPrintServiceSetupStatus.DownloadFailed,
                    Message = progressMessage,
                    InstallerPath = installerPath
                };
            }

            string error2;
            if (!OpenInstaller(installerPath, out error2))
            {
                return new PowerwayPrintServiceSetupResult
                {
                    Status = PowerwayPrintServiceSetupStatus.InstallerOpenFailed,
                    Message = error2,
                    InstallerPath = installerPath
                };
            }

            // 这里只负责打开安装程序。
            return new PowerwayPrintServiceSetupResult
            {
                Status = PowerwayPrintServiceSetupStatus.InstallerOpened,
                Message = string.Empty,
                InstallerPath = installerPath
            };
        }

        private static bool DownloadInstaller(out string installerPath, Action<ProgressStep> progressCallback)
        {
            // The folder is created when missing, so the download has a target directory.
            string downloadDir = System.IO.Path.Combine(PosClientContext.DownloadPath, "PowerwayPrintService");
            if (!System.IO.Directory.Exists(downloadDir))
            {
                System.IO.Directory.CreateDirectory(downloadDir);
            }

            installerPath = GetInstallerPath(downloadDir);

            // The folder ends with exactly one trailing separator, so both
            // C:\Dl\PowerwayPrintService and C:\Dl\PowerwayPrintService\ become
            // C:\Dl\PowerwayPrintService\. The folder and the file name are passed to the download
            // service separately.
            string serverPath = downloadDir.TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar)
                + System.IO.Path.DirectorySeparatorChar;
            string downloadUrl = "https://download.vendor.example".TrimEnd('/') + "/touchclient/RFIDPrint_PowerwayService.exe";
            // The download service's bool is returned unchanged, and false makes the caller report
            // DownloadFailed.
            return ObjectsContainer.GetObject<IDownloadServices>(false).DownloadFileNewGrade(
                downloadUrl,
                "RFIDPrint_PowerwayService.exe",
                serverPath,
                progressCallback);
        }

        private static string GetInstallerPath()
        {
            return GetInstallerPath(System.IO.Path.Combine(
                PosClientContext.DownloadPath,
                "PowerwayPrintService"));
        }

        private static string GetInstallerPath(string downloadDir)
        {
            return System.IO.Path.Combine(downloadDir, "RFIDPrint_PowerwayService.exe");
        }

        /// <summary>
        /// Starts the file through the shell. Any exception becomes a false return carrying the
        /// exception message, is logged asynchronously, and is never rethrown.
        /// </summary>
        private static bool OpenInstaller(string installerPath, out string errorMsg)
        {
            errorMsg = string.Empty;
            try
            {
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(installerPath)
                {
                    UseShellExecute = true
                });
                // Returns once the process is started, without waiting for the installation to
                // finish.
                return true;
            }
            catch (Exception ex)
            {
                errorMsg = ex.Message;
                LoggerFactory.GetLogger().ErrorAsync("打开宝威打印服务安装程序失败", ex);
                return false;
            }
        }
    }
}
