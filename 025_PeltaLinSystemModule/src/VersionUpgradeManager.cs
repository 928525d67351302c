/*
 * Runs the post-install side of an upgrade at application start. It reads the upgrade state
 * persisted in an XML options file and looks at its status and at whether the process is running
 * from the new version's directory. From that it either commits the new version, repairs the
 * launch entries so the next start opens it, or resets the state so the upgrade can be retried.
 * Committing checks the new directory's database file, copies missing runtime folders and files
 * from the old directory, repoints shortcuts, Run-key values and the uninstall registry entry,
 * then records InstallValidated and reports success. On the commit path each failing step returns
 * before the XML is rewritten, so the next start repeats the work. Results go to UpgradeServices,
 * which queues them before sending, and directory deletion refuses the running and active version
 * directories.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services.Implementations;
using Microsoft.Win32;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.SystemModule
{
    /// <summary>
    /// Stateless: every call rereads the options file, and all decisions come from its status and
    /// directory fields plus the running executable's location.
    /// </summary>
    internal static class VersionUpgradeManager
    {
        /// <summary>
        /// File name used to recognise a valid install directory, to build new shortcut and Run
        /// targets, and to match Run value names and command lines.
        /// </summary>
        private const string AppExeName = "PosTouch.exe";
        /// <summary>
        /// Start-menu folder name used only when no existing shortcut could be repointed to the new
        /// directory.
        /// </summary>
        private const string FallbackShortcutName = "PeltaLinTouch";
        /// <summary>
        /// Machine-wide Run key; its matching values are rewritten in both the 32-bit and 64-bit
        /// registry views by UpdateAutoStartEntries.
        /// </summary>
        private const string RunRegKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run";
        /// <summary>
        /// Uninstall entry whose InstallLocation and UninstallString are pointed at the committed
        /// directory; the entry is only edited, never created.
        /// </summary>
        private const string UninstallRegKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{B5E13B33-2323-449B-8A50-6EC19FE1E504}_is1";

        /// <summary>
        /// Folders, relative to an install directory, copied from the old version into the new one;
        /// only files missing in the target are copied, recursively.
        /// </summary>
        private static readonly string[] RuntimeResourceDirectories = new[]
        {
            "ElectronicScaleDevice",
            "BarcodeScaleDevice",
            "CardReaderDevice",
            "SRD-U100",
            "PayDevice",
            "OpenPay",
            "AclasSDK",
            "BLS SDK",
            "SiGSDK",
            "FacePayDevices",
            "DPT",
            "PrintTemplate",
            "LocalSite",
            "clientSplashScreen",
            "FenmeRixCustomSettinFile",
            "FAIRecognizer",
            "TAIRecognizer",
            "OAIRecognizer",
            "RetailAI",
            "AIPicture",
            "modelPicture",
            "BigModel",
            "ImageSub",
            "adImages",
            "productImages",
            "printerImage",
            "models",
            "MenuIcons",
            "website",
            "selfmode"
        };

        /// <summary>
        /// Single files, relative to an install directory, copied from the old version only when
        /// the new directory has no file of that name.
        /// </summary>
        private static readonly string[] RuntimeResourceFiles = new[]
        {
            "Mwic_32.dll",
            "Mwic_32.config",
            "Mwic_32Read.config",
            "mwrf32.dll",
            "BarcodeScaleType.Config",
            "LklCodePaySDK.dll",
            "LklCodePaySDK.config",
            "HostComm.dll",
            "phonic_ubox.dll",
            "dcic32.dll",
            "hc_icrf32.dll",
            "sdtapi.dll",
            "E7umf.dll",
            "PCBDll.dll",
            "SovWSR.dll",
            "SensorDll.dll",
            "PS1DLL.dll",
            "ScalesSDK.dll",
            "pos_ad_dll_stdcall.dll",
            "lf_pos_dll.dll",
            "pos_ad_dll.dll",
            "MtArivaComm.dll",
            "MtArivaProtocol.dll",
            "pcboxdllv1.dll",
            "PosWeighInterface.dll",
            "LabelPSeries.dll",
            "ZQEBSDK.dll",
            "MTScaleAPI.dll",
            "CDFPSK.dll",
            "ZPL_SDK.dll",
            "GTSPL_SDK.dll",
            "TSPL_SDK.dll",
            "mtcnn.dll",
            "ticketlogo.bmp",
            "CouponPic.jpg",
            "channel.ini"
        };

        /// <summary>
        /// Entry point called once the application has initialised; any exception is logged and
        /// swallowed so startup is never stopped by upgrade handling.
        /// </summary>
        public static void HandleOnApplicationInitialized()
        {
            try
            {
                // No options file means no upgrade has ever been tracked, so there is nothing to
                // commit or repair.
                if (!File.Exists(UpgradeServicesOption.xmlFilePath)) return;

                UpgradeServicesOption option = new UpgradeServicesOption();
                option.ReadXml();

                bool isDoneInstall = option.CurStatus == UpgradeServicesOption.Status.DoneInstall;
                bool isInstallBegin = option.CurStatus == UpgradeServicesOption.Status.InstallBegin;
                bool isInstallValidated = option.CurStatus == UpgradeServicesOption.Status.InstallValidated;
                // Trailing separators are stripped so the case-insensitive comparisons against
                // stored directories below match, e.g. "C:\App\" and "C:\App".
                string currentAppDir = NormalizePath(GetCurrentAppDirectory());

                // Statuses other than DoneInstall, InstallBegin and InstallValidated need no
                // commit or rollback; for the idle/download states only a stale ActiveVersionDir
                // is repaired.
                if (!isDoneInstall && !isInstallBegin && !isInstallValidated)
                {
                    if (option.CurStatus == UpgradeServicesOption.Status.NotDownload
                        || option.CurStatus == UpgradeServicesOption.Status.None
                        || option.CurStatus == UpgradeServicesOption.Status.DoneDownload)
                    {
                        bool repairedActiveVersion = false;
                        TryRepairMissingActiveVersionDirectory(option, currentAppDir, out repairedActiveVersion);
                    }
                    return;
                }

                // InstallValidated means the commit already happened; what can remain is a success
                // report that was never sent or is still pending.
                if (isInstallValidated)
                {
                    bool repairedValidatedActiveVersion;
                    // A false result means the repaired values could not be written, so reporting
                    // waits for the next start rather than running against an unsaved state.
                    if (!TryRepairMissingActiveVersionDirectory(option, currentAppDir, out repairedValidatedActiveVersion)) return;
                    // A repaired directory forces a report attempt; otherwise one is made only
                    // while the report is pending or unsent, and TryReportInstallSuccess applies
                    // the same early-out itself.
                    if (repairedValidatedActiveVersion)
                    {
                        TryReportInstallSuccess(option);
                    }
                    else if (option.FinishInstallPending || !option.InstallSuccessReported)
                    {
                        TryReportInstallSuccess(option);
                    }
                    return;
                }

                // From here the status is either InstallBegin or DoneInstall, and both depend on
                // where the new version was installed.
                string newVersionDir = NormalizePath(option.NewVersionDir);

                // Without a recorded target directory nothing can be validated, so InstallBegin is
                // treated as interrupted and DoneInstall as failed, both reporting failure.
                if (string.IsNullOrEmpty(newVersionDir))
                {
                    if (isInstallBegin)
                    {
                        LogWarn("InstallBegin 状态但 NewVersionDir 为空，按安装中断处理并上报失败。");
                        CleanupFailedNewVersion(option);
                    }
                    else if (isDoneInstall)
                    {
                        LogWarn("DoneInstall 状态但 NewVersionDir 为空，按安装失败处理并恢复升级状态。");
                        ResetDoneInstallForRetry(option, currentAppDir);
                    }
                    return;
                }

                // Decides whether this process is the new version's first run, or the old version
                // still running after the installer finished.
                bool newDirIsCurrentApp = string.Equals(newVersionDir, currentAppDir, StringComparison.OrdinalIgnoreCase);

                // DoneInstall while running from the new directory is the first real start of the
                // new version, the only case that commits.
                if (isDoneInstall && newDirIsCurrentApp)
                {
                    // If the running assembly version differs from ToVersion, the files in this
                    // directory were not replaced, so the install is treated as rolled back.
                    if (!IsCurrentApplicationTargetVersion(option))
                    {
                        LogWarn("DoneInstall 状态下运行版本与目标版本不一致，判定安装已回滚。"
                            + "CurrentVersion=" + PosClientContext.ApplicationVersion
                            + " ToVersion=" + option.ToVersion);
                        ResetDoneInstallForRetry(option, currentAppDir);
                        return;
                    }

                    Log("检测到首次运行新版本目录，开始首启验证。NewVersionDir=" + newVersionDir);
                    // Commits only after the database check passes; a failure anywhere inside
                    // leaves DoneInstall so this branch runs again next start.
                    ValidateAndCommit(option, currentAppDir);
                }
                else if (isDoneInstall && !newDirIsCurrentApp)
                {
                    // A usable directory needs the application executable and a database file of
                    // at least 4096 bytes.
                    if (IsUsableVersionDir(newVersionDir))
                    {
                        LogWarn("DoneInstall 状态但当前运行旧目录，仅修复下次启动入口并等待新版真实首启。"
                            + "CurrentDir=" + currentAppDir + " NewVersionDir=" + newVersionDir);
                        // Only the launch entries are fixed here; the status stays DoneInstall so
                        // the commit happens when the new version itself starts.
                        PrepareNewVersionForNextLaunch(option, currentAppDir, newVersionDir);
                    }
                    else
                    {
                        LogWarn("DoneInstall 状态但 NewVersionDir 缺失或无效，恢复为可重新升级状态。"
                            + "CurrentDir=" + currentAppDir + " NewVersionDir=" + newVersionDir);
                        ResetDoneInstallForRetry(option, currentAppDir);
                    }
                }
                else if (isInstallBegin && !newDirIsCurrentApp)
                {
                    // InstallBegin seen from another directory means the installer never reached
                    // DoneInstall, so the partial new directory is deleted and failure reported.
                    LogWarn("检测到安装中断（InstallBegin），清理新版本目录。NewVersionDir=" + newVersionDir);
                    CleanupFailedNewVersion(option);
                }
                else
                {
                    // InstallBegin while running from the new directory: the XML state is reset,
                    // and CleanupVersionDirectory's current-directory check prevents deleting the
                    // running files.
                    LogWarn("InstallBegin 状态且当前目录与 NewVersionDir 相同，按安装回滚处理。CurrentDir=" + currentAppDir);
                    CleanupFailedNewVersion(option);
                }
            }
            catch (Exception e)
            {
                LogError("HandleOnApplicationInitialized 异常: " + e);
            }
        }

        /// <summary>
        /// 检查 ActiveVersionDir 对应的物理目录是否存在。
        /// 如果版本被卸载，目录可能已被删除或改名，此时需要重置为当前运行目录。
        /// 仅在非特殊状态时执行（InstallBegin/DoneInstall 有自己的恢复路径）。
        /// </summary>
        private static bool TryRepairMissingActiveVersionDirectory(UpgradeServicesOption option, string currentAppDir, out bool repaired)
        {
            // Returns true when no repair was needed or the repair was saved, and false only when
            // UpdateXml fails; repaired is true only after a successful write.
            repaired = false;
            string activeVersionDirectory = NormalizePath(option.ActiveVersionDir);
            // All three must hold: a directory is recorded, it is gone from disk, and it is not
            // the running directory, which obviously exists.
            bool shouldRepair = !string.IsNullOrEmpty(activeVersionDirectory)
                && !Directory.Exists(activeVersionDirectory)
                && !string.Equals(activeVersionDirectory, currentAppDir, StringComparison.OrdinalIgnoreCase);

            if (!shouldRepair)
            {
                return true;
            }

            LogWarn(string.Format("ActiveVersionDir 不存在（版本可能已被卸载），重置为当前运行目录。"
                + "Status={0} 原值={1} → 新值={2}", option.CurStatus, activeVersionDirectory, currentAppDir));
            option.ActiveVersionDir = currentAppDir;
            option.PreviousVersionDir = "";
            option.NewVersionDir = "";

            // The in-memory option has already been changed, but returning false tells the caller
            // the file still holds the old values.
            if (!option.UpdateXml())
            {
                LogError("ActiveVersionDir reset failed to write xml, will retry on next startup.");
                return false;
            }

            repaired = true;
            Log("ActiveVersionDir 已重置为: " + currentAppDir);

            return true;
        }

        /// <summary>
        /// Runs while the old version is still active, so the next launch goes straight to the new
        /// directory without committing anything.
        /// </summary>
        private static void PrepareNewVersionForNextLaunch(UpgradeServicesOption option, string currentAppDir, string newVersionDir)
        {
            // The stored active directory may be empty or deleted; the running directory is then
            // used as the source of resources and the shortcut match.
            string activeVersionDirectory = NormalizePath(option.ActiveVersionDir);
            if (string.IsNullOrEmpty(activeVersionDirectory) || !Directory.Exists(activeVersionDirectory))
            {
                activeVersionDirectory = currentAppDir;
            }

            // Resource copying never fails the flow: its exceptions are logged inside
            // SyncRuntimeResources.
            SyncRuntimeResources(activeVersionDirectory, newVersionDir);

            // Shortcut and uninstall-registry results gate the final log; Run-key updates in
            // between are best effort and cannot stop the flow.
            if (!SwitchShortcuts(activeVersionDirectory, newVersionDir))
            {
                LogWarn("修复新版快捷方式失败，保持 DoneInstall，下次启动继续重试。");
                return;
            }

            UpdateAutoStartEntries(activeVersionDirectory, newVersionDir);

            if (!UpdateRegistryInstallPath(newVersionDir))
            {
                LogWarn("修复新版注册表入口失败，保持 DoneInstall，下次启动继续重试。");
                return;
            }

            // Returning without any XML write keeps DoneInstall, so the next start repeats this
            // step or commits when running from the new directory.
            Log("新版启动入口修复完成；保持 DoneInstall，只有实际运行新版后才会提交并上报成功。"
                + "NewVersionDir=" + newVersionDir);
        }

        /// <summary>
        /// Order matters: validate, copy resources, switch shortcuts, Run keys and registry, then
        /// write InstallValidated, report, and clean up. Each early return comes before the XML
        /// write, so the status stays DoneInstall.
        /// </summary>
        private static void ValidateAndCommit(UpgradeServicesOption option, string currentAppDir)
        {
            // Checks only that the database file exists and is large enough; the table's contents
            // are not read.
            if (!ValidateOwnerTable(currentAppDir))
            {
                LogWarn("owner 表验证失败，放弃提交新版本。");
                return;
            }

            Log("owner 表验证通过，开始切换快捷方式和注册表。");

            // The old active directory is dropped when it is missing or is the running directory
            // itself, because there is then nothing to copy from or redirect.
            string oldActiveVersionDir = NormalizePath(option.ActiveVersionDir);
            if ((string.IsNullOrEmpty(oldActiveVersionDir) || !Directory.Exists(oldActiveVersionDir))
                || string.Equals(oldActiveVersionDir, currentAppDir, StringComparison.OrdinalIgnoreCase))
            {
                oldActiveVersionDir = "";
            }

            // Called even with an empty source, because SyncRuntimeResources returns immediately
            // on an empty or equal directory.
            SyncRuntimeResources(oldActiveVersionDir, currentAppDir);

            // With no old directory no shortcut can be matched, so switching, and its fallback
            // shortcut creation, is skipped entirely.
            if (!string.IsNullOrEmpty(oldActiveVersionDir)
                && !SwitchShortcuts(oldActiveVersionDir, currentAppDir))
            {
                LogWarn("Switch shortcuts failed, keep DoneInstall and retry on next startup.");
                return;
            }

            if (!string.IsNullOrEmpty(oldActiveVersionDir))
            {
                UpdateAutoStartEntries(oldActiveVersionDir, currentAppDir);
            }

            // Returns false only when the uninstaller is missing from the new directory or the
            // rewritten values fail to read back.
            if (!UpdateRegistryInstallPath(currentAppDir))
            {
                LogWarn("Update registry install path failed, keep DoneInstall and retry on next startup.");
                return;
            }

            // Read before overwriting: the directory retained from the previous upgrade, two
            // versions back, is the one deleted after this commit. Example: if versions went A→B
            // and now B→C, A is deleted and B becomes PreviousVersionDir.
            string retainedPreviousVersionDir = NormalizePath(option.PreviousVersionDir);
            option.PreviousVersionDir = oldActiveVersionDir;
            option.ActiveVersionDir = currentAppDir;
            option.NewVersionDir = "";
            option.HasInstall = false;
            option.QueryStartInstallRes = false;
            // HasInstall and QueryStartInstallRes are cleared together with the status so the
            // commit is not mistaken for an install still in progress.
            option.CurStatus = UpgradeServicesOption.Status.InstallValidated;

            // If this write fails the file still says DoneInstall, so the whole commit is repeated
            // on the next start.
            if (!option.UpdateXml())
            {
                LogError("InstallValidated failed to write xml, will retry on next startup.");
                return;
            }

            Log("版本提交完成。ActiveVersionDir=" + currentAppDir
                + " PreviousVersionDir=" + oldActiveVersionDir);

            // Sent only after the new state is saved, so a crash in between cannot leave a
            // reported success without a committed version.
            TryReportInstallSuccess(option);

            // Deletion runs on a background task so startup is not blocked; the captured active
            // directory lets CleanupVersionDirectory refuse to remove it.
            if (!string.IsNullOrEmpty(retainedPreviousVersionDir))
            {
                string safeActiveDir = currentAppDir;
                Task.Factory.StartNew(() => CleanupVersionDirectory(retainedPreviousVersionDir, safeActiveDir));
            }
        }

        /// <summary>
        /// Three outcomes: updates without a rule are marked reported locally, rule-based installs
        /// are queued for finishInstall, and pending reports are sent at once.
        /// </summary>
        private static void TryReportInstallSuccess(UpgradeServicesOption option)
        {
            // Nothing to do once success is recorded and nothing is still waiting to be sent.
            if (option.InstallSuccessReported && !option.FinishInstallPending) return;
            // An id of zero or less means the install did not come from a remote rule, so no
            // server call is needed and the report is recorded as done.
            if (option.UpgradeRuleUid <= 0)
            {
                option.QueryFinishInstallRes = true;
                option.InstallSuccessReported = true;
                option.HasInstall = false;
                if (!option.UpdateXml())
                {
                    // Both flags are reverted if the file write fails, so the skipped report is
                    // not treated as recorded before the file holds it.
                    option.QueryFinishInstallRes = false;
                    option.InstallSuccessReported = false;
                    LogError("安装成功跳过上报状态写入失败，下次启动继续重试。");
                }
                else
                {
                    Log("本次安装不属于远程升级规则，无需调用finishInstall。UpgradeRuleUid为空。");
                }
            }
            else if (!UpgradeServices.QueueFinishInstallReport(option, true))
            {
                LogError("安装成功的finishInstall待上报数据写入失败，下次启动继续重试。");
            }
            else if (option.FinishInstallPending && !UpgradeServices.TryReportPendingFinishInstall(option))
            {
                LogWarn("新升级服务--版本安装成功上报失败，将在启动或每小时任务中重试。");
            }
        }

        /// <summary>
        /// The existence and 4096-byte minimum checks are the whole validation; any I/O exception
        /// counts as failure.
        /// </summary>
        private static bool ValidateOwnerTable(string appDir)
        {
            try
            {
                // Relative path of the database file inside an install directory.
                string dbPath = Path.Combine(appDir, "PosDB", "posDB.db");

                if (!File.Exists(dbPath))
                {
                    LogWarn("owner 验证：数据库文件不存在 " + dbPath);
                    return false;
                }

                FileInfo fi = new FileInfo(dbPath);
                // Example: a 3000-byte file, such as an empty database that was never initialised,
                // fails; 4096 bytes or more passes.
                if (fi.Length < 4096)
                {
                    LogWarn("owner 验证：数据库文件过小，可能未初始化 " + dbPath + " size=" + fi.Length);
                    return false;
                }

                Log("owner 验证通过（文件存在性）：dbPath=" + dbPath + " size=" + fi.Length);
                return true;
            }
            catch (Exception e)
            {
                LogError("owner 表验证异常: " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Used only in the DoneInstall-from-old-directory case, to choose between repairing launch
        /// entries and resetting for retry.
        /// </summary>
        private static bool IsUsableVersionDir(string appDir)
        {
            try
            {
                if (string.IsNullOrEmpty(appDir))
                    return false;

                appDir = NormalizePath(appDir);
                if (!Directory.Exists(appDir))
                    return false;

                // The executable check runs before the database check so a directory missing its
                // binaries fails without touching the database file.
                if (!File.Exists(Path.Combine(appDir, AppExeName)))
                    return false;

                return ValidateOwnerTable(appDir);
            }
            catch (Exception e)
            {
                LogError("检查新版本目录可用性失败: " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Returns true in every uncertain case, so a rollback is declared only when both versions
        /// are known and differ.
        /// </summary>
        private static bool IsCurrentApplicationTargetVersion(UpgradeServicesOption option)
        {
            try
            {
                // No recorded target version means there is nothing to compare, which is not
                // treated as a mismatch.
                if (option == null || option.ToVersion == null)
                    return true;

                Version runningVersion;
                if (!Version.TryParse(PosClientContext.ApplicationVersion, out runningVersion))
                {
                    LogWarn("无法解析当前应用版本，暂不按版本不一致判定回滚："
                        + PosClientContext.ApplicationVersion);
                    return true;
                }

                return runningVersion.Equals(option.ToVersion);
            }
            catch (Exception e)
            {
                LogWarn("检查当前应用版本失败，暂不按版本不一致判定回滚："
                    + e.Message);
                return true;
            }
        }

        /// <summary>
        /// Failure is queued before any field changes; if queuing fails everything is left as it is
        /// so the same decision is made next start.
        /// </summary>
        private static void ResetDoneInstallForRetry(UpgradeServicesOption option, string currentAppDir)
        {
            if (!UpgradeServices.QueueFinishInstallReport(option, false))
            {
                LogError("DoneInstall失败结果写入待上报状态失败，保留现场并在下次启动重试。");
                return;
            }

            // Any failure here is left to the pending-report retry, so the result is not checked.
            UpgradeServices.TryReportPendingFinishInstall(option);

            // ActiveVersionDir is kept if it still exists; otherwise the running directory becomes
            // active so later cleanups have a directory to protect.
            string activeVersionDirectory = NormalizePath(option.ActiveVersionDir);
            if (string.IsNullOrEmpty(activeVersionDirectory) || !Directory.Exists(activeVersionDirectory))
            {
                option.ActiveVersionDir = currentAppDir;
            }
            option.NewVersionDir = "";
            // NotDownload with the MD5 and query time reset lets the upgrade service query,
            // download and install again from the start.
            option.CurStatus = UpgradeServicesOption.Status.NotDownload;
            option.HasInstall = false;
            option.QueryStartInstallRes = false;
            option.StartInstallTime = "1970/01/01 00:00:00";
            option.InstallSuccessReported = false;
            option.DownLoadFileMD5 = "null";
            option.LastQueryTime = string.Format("{0:yyyy/MM/dd HH:mm:ss}", new DateTime(1970, 1, 1));

            try
            {
                if (option.UpdateXml())
                    Log("DoneInstall 恢复完成，已允许重新查询/下载/安装。ActiveVersionDir=" + option.ActiveVersionDir);
                else
                    LogError("DoneInstall reset failed to write xml.");
            }
            catch (Exception e)
            {
                LogError("DoneInstall 恢复写入 xml 失败: " + e.Message);
            }
        }

        /// <summary>
        /// Returns true when at least one existing shortcut was repointed or a fallback start-menu
        /// shortcut was created; an empty target directory always fails.
        /// </summary>
        private static bool SwitchShortcuts(string oldDir, string newDir)
        {
            if (string.IsNullOrEmpty(newDir))
            {
                LogWarn("SwitchShortcuts: newDir is empty.");
                return false;
            }

            // Without an old directory no shortcut can be identified as ours, so a new start-menu
            // shortcut is the only option.
            if (string.IsNullOrEmpty(oldDir))
            {
                LogWarn("SwitchShortcuts: oldDir is empty, creating fallback start-menu shortcut.");
                return TryCreateStartMenuShortcut(newDir);
            }

            string newExePath = Path.Combine(newDir, AppExeName);
            int updated = 0;

            // Common and per-user desktop, Programs and Startup folders; GetFolderPath can return
            // an empty string, so empty and missing paths are filtered below.
            string[] shortcutDirs = {
                Environment.GetFolderPath(Environment.SpecialFolder.CommonDesktopDirectory),
                Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory),
                Environment.GetFolderPath(Environment.SpecialFolder.CommonPrograms),
                Environment.GetFolderPath(Environment.SpecialFolder.Programs),
                Environment.GetFolderPath(Environment.SpecialFolder.CommonStartup),
                Environment.GetFolderPath(Environment.SpecialFolder.Startup)
            };

            foreach (string dir in shortcutDirs.Where(p => !string.IsNullOrEmpty(p) && Directory.Exists(p)))
            {
                try
                {
                    // AllDirectories finds shortcuts in start-menu subfolders; an exception aborts
                    // only the current root folder, and the rest are still scanned.
                    foreach (string lnk in Directory.GetFiles(dir, "*.lnk", SearchOption.AllDirectories))
                    {
                        if (TryUpdateShortcut(lnk, oldDir, newExePath, newDir))
                            updated++;
                    }
                }
                catch (Exception e)
                {
                    LogError("扫描快捷方式目录失败: " + dir + " -> " + e.Message);
                }
            }

            Log(string.Format("快捷方式切换完成，共更新 {0} 个。", updated));
            // Zero updates triggers the fallback so the new version always gets at least one
            // launch entry.
            if (updated > 0)
            {
                return true;
            }

            LogWarn("No shortcut targeting old dir was found, creating fallback start-menu shortcut.");
            return TryCreateStartMenuShortcut(newDir);
        }

        /// <summary>
        /// Opens the .lnk through the WScript.Shell COM object via late binding, so no interop
        /// assembly is needed.
        /// </summary>
        private static bool TryUpdateShortcut(string lnkPath, string oldDir, string newExePath, string newWorkingDir)
        {
            try
            {
                // A missing WScript.Shell registration yields null here, and the shortcut then
                // counts as not updated.
                Type shellType = Type.GetTypeFromProgID("WScript.Shell");
                if (shellType == null) return false;

                object shell = Activator.CreateInstance(shellType);
                object shortcut = shellType.InvokeMember("CreateShortcut",
                    BindingFlags.InvokeMethod, null, shell, new object[] { lnkPath });

                string target = shortcut.GetType().InvokeMember("TargetPath",
                    BindingFlags.GetProperty, null, shortcut, null) as string ?? "";

                // Matches on the old directory plus a separator, so "C:\App" does not also match
                // targets under "C:\App2".
                if (target.StartsWith(oldDir + "\\", StringComparison.OrdinalIgnoreCase))
                {
                    shortcut.GetType().InvokeMember("TargetPath",
                        BindingFlags.SetProperty, null, shortcut, new object[] { newExePath });
                    shortcut.GetType().InvokeMember("WorkingDirectory",
                        BindingFlags.SetProperty, null, shortcut, new object[] { newWorkingDir });
                    shortcut.GetType().InvokeMember("Save",
                        BindingFlags.InvokeMethod, null, shortcut, null);
                    Log("已更新快捷方式: " + lnkPath);
                    return true;
                }

                return false;
            }
            catch (Exception e)
            {
                LogError("更新快捷方式失败: " + lnkPath + " -> " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Tries the all-users Programs folder first, then the current user's, and stops at the
        /// first successful save.
        /// </summary>
        private static bool TryCreateStartMenuShortcut(string newDir)
        {
            string targetPath = Path.Combine(newDir, AppExeName);
            if (!File.Exists(targetPath))
            {
                LogWarn("Create shortcut failed, exe not found: " + targetPath);
                return false;
            }

            string[] startMenuDirs =
            {
                Environment.GetFolderPath(Environment.SpecialFolder.CommonPrograms),
                Environment.GetFolderPath(Environment.SpecialFolder.Programs)
            };

            // Failures such as lacking rights to the all-users folder are logged and the next
            // folder is tried.
            foreach (string startMenuDir in startMenuDirs.Where(p => !string.IsNullOrEmpty(p)))
            {
                try
                {
                    string shortcutFolder = Path.Combine(startMenuDir, FallbackShortcutName);
                    if (!Directory.Exists(shortcutFolder))
                        Directory.CreateDirectory(shortcutFolder);

                    // An existing shortcut of the same name is overwritten by Save.
                    string shortcutPath = Path.Combine(shortcutFolder, "PeltaLinTouch.lnk");
                    if (TrySaveShortcut(shortcutPath, targetPath, newDir))
                        return true;
                }
                catch (Exception e)
                {
                    LogWarn("Create start-menu shortcut failed in " + startMenuDir + ": " + e.Message);
                }
            }

            LogWarn("Create shortcut failed, no writable start menu directory found.");
            return false;
        }

        /// <summary>
        /// Unlike TryUpdateShortcut, it writes target and working directory without reading the
        /// existing shortcut.
        /// </summary>
        private static bool TrySaveShortcut(string lnkPath, string targetPath, string workingDir)
        {
            try
            {
                Type shellType = Type.GetTypeFromProgID("WScript.Shell");
                if (shellType == null) return false;

                object shell = Activator.CreateInstance(shellType);
                object shortcut = shellType.InvokeMember("CreateShortcut",
                    BindingFlags.InvokeMethod, null, shell, new object[] { lnkPath });
                shortcut.GetType().InvokeMember("TargetPath",
                    BindingFlags.SetProperty, null, shortcut, new object[] { targetPath });
                shortcut.GetType().InvokeMember("WorkingDirectory",
                    BindingFlags.SetProperty, null, shortcut, new object[] { workingDir });
                shortcut.GetType().InvokeMember("Save",
                    BindingFlags.InvokeMethod, null, shortcut, null);
                Log("Created shortcut: " + lnkPath);
                return true;
            }
            catch (Exception e)
            {
                LogError("Save shortcut failed: " + lnkPath + " -> " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Never overwrites a file already present in the new directory, so files shipped with the
        /// new version win over old copies.
        /// </summary>
        private static void SyncRuntimeResources(string oldDir, string newDir)
        {
            try
            {
                oldDir = NormalizePath(oldDir);
                newDir = NormalizePath(newDir);

                // Nothing is copied when either side is empty, both are the same directory, or
                // either is missing.
                if (string.IsNullOrEmpty(oldDir)
                    || string.IsNullOrEmpty(newDir)
                    || string.Equals(oldDir, newDir, StringComparison.OrdinalIgnoreCase)
                    || !Directory.Exists(oldDir)
                    || !Directory.Exists(newDir))
                {
                    return;
                }

                // Source folders that don't exist are skipped; the target folder is created only
                // when there is something to copy from.
                foreach (string relativeDir in RuntimeResourceDirectories)
                {
                    string sourceDir = Path.Combine(oldDir, relativeDir);
                    string targetDir = Path.Combine(newDir, relativeDir);
                    if (!Directory.Exists(sourceDir))
                    {
                        continue;
                    }

                    int copied = CopyMissingDirectoryContents(sourceDir, targetDir);
                    Log("Synced runtime directory: " + relativeDir + ", copiedFiles=" + copied);
                }

                foreach (string relativeFile in RuntimeResourceFiles)
                {
                    string sourceFile = Path.Combine(oldDir, relativeFile);
                    string targetFile = Path.Combine(newDir, relativeFile);
                    // Skips files that are absent in the old directory or already present in the
                    // new one.
                    if (!File.Exists(sourceFile) || File.Exists(targetFile))
                    {
                        continue;
                    }

                    // overwrite false also guards against a file appearing after the existence
                    // check; the resulting exception ends the whole sync via the outer catch.
                    File.Copy(sourceFile, targetFile, false);
                    Log("Synced runtime file: " + relativeFile);
                }
            }
            catch (Exception e)
            {
                LogWarn("SyncRuntimeResources failed but version commit will continue: " + e.Message);
            }
        }

        /// <summary>
        /// Recursive copy that returns the number of files actually written; per-file and
        /// per-subfolder failures are logged and skipped, so the count can be partial.
        /// </summary>
        private static int CopyMissingDirectoryContents(string sourceDir, string targetDir)
        {
            int copiedFiles = 0;
            try
            {
                if (!Directory.Exists(targetDir)) Directory.CreateDirectory(targetDir);

                foreach (string file in Directory.GetFiles(sourceDir))
                {
                    try
                    {
                        string targetFile = Path.Combine(targetDir, Path.GetFileName(file));
                        // Existing files are left untouched, so running this twice copies nothing
                        // the second time.
                        if (File.Exists(targetFile))
                        {
                            continue;
                        }

                        File.Copy(file, targetFile, false);
                        copiedFiles++;
                    }
                    catch (Exception e)
                    {
                        LogWarn("Copy runtime file failed: " + file + " -> " + e.Message);
                    }
                }

                // Subfolders are processed after the files at this level, adding their copied
                // counts to the total.
                foreach (string subDir in Directory.GetDirectories(sourceDir))
                {
                    try
                    {
                        string targetSubDir = Path.Combine(targetDir, Path.GetFileName(subDir));
                        copiedFiles += CopyMissingDirectoryContents(subDir, targetSubDir);
                    }
                    catch (Exception e)
                    {
                        LogWarn("Copy runtime directory failed: " + subDir + " -> " + e.Message);
                    }
                }
            }
            catch (Exception e)
            {
                LogWarn("Copy runtime directory failed: " + sourceDir + " -> " + e.Message);
            }

            return copiedFiles;
        }

        /// <summary>
        /// Needs a non-empty old directory to match against and an existing executable in the new
        /// directory to point to.
        /// </summary>
        private static void UpdateAutoStartEntries(string oldDir, string newDir)
        {
            try
            {
                oldDir = NormalizePath(oldDir);
                newDir = NormalizePath(newDir);
                string newExePath = Path.Combine(newDir, AppExeName);

                if (string.IsNullOrEmpty(oldDir) || !File.Exists(newExePath))
                {
                    LogWarn("UpdateAutoStartEntries skipped. oldDir=" + oldDir + " newExePath=" + newExePath);
                    return;
                }

                // On 64-bit Windows the 32-bit and 64-bit Run keys are separate, so both views are
                // updated; 32-bit systems have only one.
                UpdateAutoStartEntriesInView(RegistryView.Registry32, oldDir, newExePath);
                if (Environment.Is64BitOperatingSystem)
                    UpdateAutoStartEntriesInView(RegistryView.Registry64, oldDir, newExePath);
            }
            catch (Exception e)
            {
                LogWarn("UpdateAutoStartEntries failed but version commit will continue: " + e.Message);
            }
        }

        /// <summary>
        /// Opens the machine-wide Run key writable; without write access the exception is logged
        /// and the view skipped.
        /// </summary>
        private static void UpdateAutoStartEntriesInView(RegistryView view, string oldDir, string newExePath)
        {
            try
            {
                using (RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view))
                using (RegistryKey runKey = baseKey.OpenSubKey(RunRegKey, true))
                {
                    // A view without a Run key has no entries to change.
                    if (runKey == null) return;

                    // Only values named after the application are considered, matched
                    // case-insensitively by IsPosTouchRunValueName.
                    foreach (string valueName in runKey.GetValueNames().Where(IsPosTouchRunValueName))
                    {
                        object value = runKey.GetValue(valueName);
                        string valueData = value == null ? "" : value.ToString();
                        if (!ShouldSwitchRunValue(valueData, oldDir))
                        {
                            continue;
                        }

                        // Keeps REG_EXPAND_SZ values expandable; every other kind, or a kind that
                        // can't be read, is written back as a plain string.
                        RegistryValueKind valueKind = RegistryValueKind.String;
                        try { valueKind = runKey.GetValueKind(valueName); } catch { valueKind = RegistryValueKind.String; }
                        if (valueKind != RegistryValueKind.ExpandString)
                            valueKind = RegistryValueKind.String;

                        // Rewrites the value as the quoted path of the new executable, dropping
                        // any arguments the old command line had.
                        runKey.SetValue(valueName, "\"" + newExePath + "\"", valueKind);
                        Log("Updated auto-start registry value: " + view + " " + valueName + " -> " + newExePath);
                    }
                }
            }
            catch (Exception e)
            {
                LogWarn("Update auto-start registry view failed: " + view + " -> " + e.Message);
            }
        }

        /// <summary>
        /// The three names compared case-insensitively; the first two differ only in case, so in
        /// effect two distinct names match.
        /// </summary>
        private static bool IsPosTouchRunValueName(string valueName)
        {
            return string.Equals(valueName, AppExeName, StringComparison.OrdinalIgnoreCase)
                || string.Equals(valueName, "posTouch.exe", StringComparison.OrdinalIgnoreCase)
                || string.Equals(valueName, "PosTouch", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Switches a Run value when it points into the old directory, or when it names the
        /// application's executable at a path that no longer exists.
        /// </summary>
        private static bool ShouldSwitchRunValue(string valueData, string oldDir)
        {
            if (string.IsNullOrEmpty(valueData) || string.IsNullOrEmpty(oldDir)) return false;

            string normalizedOldDir = NormalizePath(oldDir);
            // Example: with oldDir "C:\Old", the value "\"C:\Old\app.exe\"" contains "C:\Old\" and
            // is switched, while "C:\Old2\app.exe" is not.
            if (valueData.IndexOf(normalizedOldDir + "\\", StringComparison.OrdinalIgnoreCase) >= 0)
                return true;

            // A stale entry that points to a deleted copy of the executable elsewhere is also
            // switched, so autostart does not keep a dead path.
            string executablePath = ExtractExecutablePath(valueData);
            return string.Equals(Path.GetFileName(executablePath), AppExeName, StringComparison.OrdinalIgnoreCase)
                && !string.IsNullOrEmpty(executablePath)
                && !File.Exists(executablePath);
        }

        /// <summary>
        /// Takes the executable part of a command line, whether quoted, unquoted with a ".exe", or
        /// a bare first token.
        /// </summary>
        private static string ExtractExecutablePath(string commandLine)
        {
            if (string.IsNullOrEmpty(commandLine)) return "";

            string trimmed = commandLine.Trim();
            // Example: "\"C:\A B\app.exe\" /s" has its closing quote at index 15, so the text
            // between the quotes, "C:\A B\app.exe", is returned.
            if (trimmed.StartsWith("\"", StringComparison.Ordinal))
            {
                int closingQuote = trimmed.IndexOf('"', 1);
                // closingQuote greater than 1 requires at least one character inside; an empty or
                // unclosed quote falls through to the later rules.
                if (closingQuote > 1) return trimmed.Substring(1, closingQuote - 1);
            }

            // Unquoted paths may contain spaces, so the text is cut after the first ".exe": "C:\A
            // B\app.exe /s" gives "C:\A B\app.exe".
            int exeIndex = trimmed.IndexOf(".exe", StringComparison.OrdinalIgnoreCase);
            if (exeIndex >= 0) return trimmed.Substring(0, exeIndex + 4).Trim();

            // With no ".exe" the first space-separated token is used, or the whole trimmed string
            // when there is no space.
            int firstSpace = trimmed.IndexOf(' ');
            return firstSpace > 0 ? trimmed.Substring(0, firstSpace).Trim() : trimmed;
        }

        /// <summary>
        /// Returns false only when the new directory has no uninstaller or the written values fail
        /// to read back; a missing key or any registry exception is logged and returns true.
        /// </summary>
        private static bool UpdateRegistryInstallPath(string newDir)
        {
            string uninsExePath = Path.Combine(newDir, "unins000.exe");
            // The uninstaller must be in the new directory, otherwise the UninstallString would
            // point to a file that doesn't exist.
            if (!File.Exists(uninsExePath))
            {
                LogWarn("Update registry failed, uninstaller not found: " + uninsExePath);
                return false;
            }

            try
            {
                // A read-only check first skips the write, and the write permission it needs, when
                // the entry already points at the new directory.
                using (RegistryKey current = Registry.LocalMachine.OpenSubKey(UninstallRegKey, false))
                {
                    if (current != null && IsRegistryInstallPathCurrent(current, newDir, uninsExePath))
                    {
                        Log("注册表 InstallLocation 已经指向新目录: " + newDir);
                        return true;
                    }
                }

                // Opened again writable because the read-only handle above cannot be used for
                // SetValue.
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(UninstallRegKey, true))
                {
                    if (key == null)
                    {
                        LogWarn("注册表卸载键不存在，跳过注册表修复但继续提交版本: " + UninstallRegKey);
                        return true;
                    }

                    // All three values are rewritten together so uninstalling removes the
                    // committed directory rather than the old one.
                    key.SetValue("InstallLocation", newDir);
                    key.SetValue("UninstallString", "\"" + uninsExePath + "\"");
                    key.SetValue("QuietUninstallString", "\"" + uninsExePath + "\" /SILENT");

                    // Reading the values back catches writes that were silently redirected or
                    // otherwise not stored.
                    if (!IsRegistryInstallPathCurrent(key, newDir, uninsExePath))
                    {
                        LogWarn("InstallLocation verification failed, expected=" + newDir);
                        return false;
                    }
                }

                Log("注册表 InstallLocation 已更新为: " + newDir);
                return true;
            }
            catch (Exception e)
            {
                LogWarn("更新注册表失败，跳过注册表修复但继续提交版本: " + e.Message);
                return true;
            }
        }

        /// <summary>
        /// InstallLocation must equal the new directory after trimming separators, and
        /// UninstallString must contain the new uninstaller path, both compared case-insensitively.
        /// </summary>
        private static bool IsRegistryInstallPathCurrent(RegistryKey key, string newDir, string newUninstPath)
        {
            string installLocation = NormalizePath(key.GetValue("InstallLocation") as string ?? "");
            string uninstallString = key.GetValue("UninstallString") as string ?? "";

            return string.Equals(installLocation, NormalizePath(newDir), StringComparison.OrdinalIgnoreCase)
                && uninstallString.IndexOf(newUninstPath, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>
        /// Handles an interrupted or rolled-back install: failure is queued first, then the XML is
        /// reset to NotDownload, then the partial new directory is deleted if that is allowed.
        /// </summary>
        private static void CleanupFailedNewVersion(UpgradeServicesOption option)
        {
            // If the failure can't be queued, nothing is changed, so the next start repeats the
            // same decision and reports again.
            if (!UpgradeServices.QueueFinishInstallReport(option, false))
            {
                LogError("安装中断结果写入finishInstall待上报状态失败，保留现场并在下次启动重试。");
                return;
            }

            UpgradeServices.TryReportPendingFinishInstall(option);

            string newDir = NormalizePath(option.NewVersionDir);
            string activeDir = NormalizePath(option.ActiveVersionDir);
            string currentAppDir = NormalizePath(GetCurrentAppDirectory());

            // A missing active directory is replaced by the running one so there is still a
            // directory to protect from deletion.
            if (string.IsNullOrEmpty(activeDir) || !Directory.Exists(activeDir))
            {
                option.ActiveVersionDir = currentAppDir;
                option.PreviousVersionDir = "";
                activeDir = currentAppDir;
            }

            // When the new directory is also the active one, deleting it would remove the
            // installed version, so only the state is reset.
            if (!string.IsNullOrEmpty(activeDir) && string.Equals(newDir, activeDir, StringComparison.OrdinalIgnoreCase))
            {
                LogWarn("CleanupFailedNewVersion 安全阻止：NewVersionDir 与 ActiveVersionDir 相同（" + newDir + "），跳过删除，仅重置 XML 状态。");
                option.NewVersionDir = "";
                option.CurStatus = UpgradeServicesOption.Status.NotDownload;
                option.HasInstall = false;
                option.QueryStartInstallRes = false;
                option.StartInstallTime = "1970/01/01 00:00:00";
                option.InstallSuccessReported = false;
                try { if (!option.UpdateXml()) LogError("CleanupFailedNewVersion reset xml returned false."); }
                catch (Exception e) { LogError("重置 xml 状态失败: " + e.Message); }
                return;
            }

            // The state is reset before deleting, so a failed or partial deletion cannot block a
            // later retry of the upgrade.
            option.NewVersionDir = "";
            option.CurStatus = UpgradeServicesOption.Status.NotDownload;
            option.HasInstall = false;
            option.QueryStartInstallRes = false;
            option.StartInstallTime = "1970/01/01 00:00:00";
            option.InstallSuccessReported = false;

            try
            {
                if (!option.UpdateXml()) LogError("CleanupFailedNewVersion reset xml returned false.");
            }
            catch (Exception e)
            {
                LogError("重置 xml 状态失败: " + e.Message);
            }

            // Deletion is further limited by CleanupVersionDirectory, which refuses the running
            // directory and any directory without the executable.
            CleanupVersionDirectory(newDir, activeDir);
            Log("新版本目录清理完成，xml 状态已重置为 NotDownload。");
        }

        /// <summary>
        /// Guards run in order: an empty path, the running directory, a missing directory, no
        /// application executable, and the active directory each return without deleting.
        /// </summary>
        private static void CleanupVersionDirectory(string dirPath, string activeVersionDir = null)
        {
            try
            {
                if (string.IsNullOrEmpty(dirPath)) return;

                dirPath = NormalizePath(dirPath);
                string currentDir = NormalizePath(GetCurrentAppDirectory());

                // The running directory can match a target, e.g. when InstallBegin is seen while
                // running from NewVersionDir, so it is refused outright.
                if (string.Equals(dirPath, currentDir, StringComparison.OrdinalIgnoreCase))
                {
                    LogWarn("安全阻止：禁止删除当前运行目录 " + dirPath);
                    return;
                }

                if (!Directory.Exists(dirPath))
                {
                    Log("目录不存在，无需清理: " + dirPath);
                    return;
                }

                // Requiring the executable keeps a wrong or reused path, such as an unrelated
                // folder, from being deleted recursively.
                if (!File.Exists(Path.Combine(dirPath, AppExeName)))
                {
                    LogWarn("目录中未找到 PosTouch.exe，跳过删除（非合法安装目录）: " + dirPath);
                    return;
                }

                // The active directory is optional because some callers have nothing to protect
                // beyond the running directory.
                if (!string.IsNullOrEmpty(activeVersionDir))
                {
                    string activeClean = NormalizePath(activeVersionDir);
                    if (string.Equals(dirPath, activeClean, StringComparison.OrdinalIgnoreCase))
                    {
                        LogWarn("安全阻止：禁止删除活跃版本目录 " + dirPath);
                        return;
                    }
                }

                // Recursive delete; files locked by another process raise an exception, which is
                // logged, and the directory may be left partly removed.
                Directory.Delete(dirPath, true);
                Log("已删除版本目录: " + dirPath);
            }
            catch (Exception e)
            {
                LogError("删除版本目录失败: " + dirPath + " -> " + e.Message);
            }
        }

        /// <summary>
        /// Uses the entry assembly's location; GetEntryAssembly can be null, for example under an
        /// unmanaged host, so AppDomain's BaseDirectory is the fallback.
        /// </summary>
        private static string GetCurrentAppDirectory()
        {
            try
            {
                string exePath = Assembly.GetEntryAssembly()?.Location;
                if (!string.IsNullOrEmpty(exePath)) return Path.GetDirectoryName(exePath);
            }
            catch { }
            // BaseDirectory usually ends with a separator, which is why callers pass this result
            // through NormalizePath before comparing.
            return AppDomain.CurrentDomain.BaseDirectory;
        }

        /// <summary>
        /// Removes trailing slashes or backslashes and maps null to an empty string, e.g. "C:\App\"
        /// becomes "C:\App", so comparisons and IsNullOrEmpty checks are consistent.
        /// </summary>
        private static string NormalizePath(string path)
        {
            return path?.TrimEnd('\\', '/') ?? "";
        }

        /// <summary>
        /// Every message carries the same prefix so this class's log lines can be filtered
        /// together.
        /// </summary>
        private static void Log(string msg) => LoggerFactory.GetLogger().Info("[VersionUpgrade] " + msg);
        private static void LogWarn(string msg) => LoggerFactory.GetLogger().Warn("[VersionUpgrade] " + msg);
        private static void LogError(string msg) => LoggerFactory.GetLogger().Error("[VersionUpgrade] " + msg);
    }
}
