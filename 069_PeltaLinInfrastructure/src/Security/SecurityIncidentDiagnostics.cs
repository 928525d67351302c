/*
 * Runs a startup check on a native security module, then records, shows and reloads the resulting
 * incidents. TryValidatePreventPeep keeps a copy of PreventPeep.dll from the application base
 * directory as PreventPeep.dat in the roaming AppData folder. It replaces that copy when it is
 * missing, or when its file version or bytes differ from the source. It then loads the copy with
 * system error dialogs turned off and calls its GetVersion export. Each failing step becomes a
 * SecurityIncident with a code from SG1000 to SG1007. WriteIncident stores incidents as key=value
 * lines in the Logs folder, and TryReadLatestIncident parses that same format back so a recent
 * Debugger incident can be shown once at startup.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;
using System.Text;
using System.Runtime.InteropServices;
using System.Globalization;

namespace PeltaLin.Infrastructure.Security {
    internal static class SecurityIncidentDiagnostics {
        private const string LogsDirectoryName = "Logs";
        private const string LatestIncidentFileName = "SecurityIncidentLatest.txt";
        private const string IncidentLogPrefix = "SecurityIncident";
        /// <summary>
        /// The AppData copy uses a .dat name while the shipped source is a .dll; LoadLibrary is
        /// given the full target path, so the file is loaded under that name as is.
        /// </summary>
        private const string PreventPeepModuleName = "PreventPeep.dat";
        private const string PreventPeepSourceModuleName = "PreventPeep.dll";
        /// <summary>
        /// Debugger incidents older than this many minutes are no longer shown at startup.
        /// </summary>
        private const int PendingIncidentMinutes = 30;
        /// <summary>
        /// With a null destination, MoveFileEx with this flag schedules the file for deletion at
        /// the next restart.
        /// </summary>
        private const int MoveFileDelayUntilReboot = 0x00000004;
        /// <summary>
        /// Combined with the next flag in SetErrorMode so that a failed LoadLibrary returns an
        /// error code instead of raising a system error dialog.
        /// </summary>
        private const uint SemFailCriticalErrors = 0x0001;
        private const uint SemNoOpenFileErrorBox = 0x8000;
        /// <summary>
        /// Serialises writes to the incident files within this process; WriteIncident and
        /// MarkLatestIncidentShown both take it.
        /// </summary>
        private static readonly object FileSyncRoot = new object();

        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern IntPtr LoadLibrary(string lpFileName);

        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        private static extern IntPtr GetProcAddress(IntPtr hModule, string procName);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool FreeLibrary(IntPtr hModule);

        [DllImport("kernel32.dll")]
        private static extern uint SetErrorMode(uint uMode);

        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool MoveFileEx(string lpExistingFileName, string lpNewFileName, int dwFlags);

        /// <summary>
        /// Describes an export that takes no arguments and returns an unsigned 32-bit value, using
        /// the platform's default calling convention.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Winapi)]
        private delegate UInt32 GetVersionDelegate();

        /// <summary>
        /// Returns true only when the module was prepared, loaded and its GetVersion call returned;
        /// otherwise incident describes the first step that failed.
        /// </summary>
        public static bool TryValidatePreventPeep(out SecurityIncident incident) {
            incident = null;

            // ApplicationData is the roaming profile folder; when it is blank, targetPath falls
            // back to the bare file name so that the SG1000 incident still names a module.
            string localAppData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            string targetPath = string.IsNullOrWhiteSpace(localAppData)
                ? PreventPeepModuleName
                : Path.Combine(localAppData, PreventPeepModuleName);
            // The source module is looked up next to the application, in the same base directory
            // that holds the Logs folder.
            string sourcePath = Path.Combine(ResolveApplicationBaseDirectory(), PreventPeepSourceModuleName);
            if (string.IsNullOrWhiteSpace(localAppData)) {
                incident = BuildClientGuardIncident(
                    "SG1000",
                    targetPath,
                    "roaming_appdata_unavailable",
                    0,
                    "无法获取当前用户 AppData 目录，请检查用户配置文件或系统环境变量。");
                return false;
            }

            // Copies or refreshes the AppData copy from the install directory before loading; when
            // preparation fails, incident has already been filled.
            if (!TryPreparePreventPeepTarget(sourcePath, targetPath, out incident)) {
                return false;
            }

            // Checked again after preparation, so a target that is absent at this point is
            // reported as SG1001 rather than as a load failure.
            if (!File.Exists(targetPath)) {
                incident = BuildClientGuardIncident(
                    "SG1001",
                    targetPath,
                    "preventpeep_file_missing",
                    0,
                    "安全组件文件不存在，可能被杀毒软件隔离或安装文件释放不完整。请检查 Windows Defender 保护历史记录，并重新安装客户端。");
                return false;
            }

            IntPtr modulePointer = IntPtr.Zero;
            int lastWin32Error = 0;
            // The error mode is changed only around LoadLibrary and restored in finally, so the
            // process-wide setting is put back even if the call throws.
            uint oldErrorMode = SetErrorMode(SemFailCriticalErrors | SemNoOpenFileErrorBox);

            try {
                modulePointer = LoadLibrary(targetPath);
                if (modulePointer == IntPtr.Zero) {
                    // Captured straight after the failed load; it feeds both the SG1002 incident
                    // and the choice of hint.
                    lastWin32Error = Marshal.GetLastWin32Error();
                }
            }
            finally {
                SetErrorMode(oldErrorMode);
            }

            // This block owns the loaded handle: its finally frees the module on every return
            // path, including success, so the module is released once the check is done.
            try {
                if (modulePointer == IntPtr.Zero) {
                    incident = BuildClientGuardIncident(
                        "SG1002",
                        targetPath,
                        "load_library_failed",
                        lastWin32Error,
                        BuildLoadLibraryFailureHint(lastWin32Error));
                    return false;
                }

                // The export is looked up by name; when it is missing the result is SG1003,
                // carrying the Win32 error from GetProcAddress.
                IntPtr getVersionPointer = GetProcAddress(modulePointer, "GetVersion");
                if (getVersionPointer == IntPtr.Zero) {
                    int procError = Marshal.GetLastWin32Error();
                    incident = BuildClientGuardIncident(
                        "SG1003",
                        targetPath,
                        "getversion_export_missing",
                        procError,
                        "安全组件版本接口缺失，可能是组件文件版本不匹配或文件被替换。请重新安装客户端。");
                    return false;
                }

                GetVersionDelegate getVersion =
                    (GetVersionDelegate)Marshal.GetDelegateForFunctionPointer(getVersionPointer, typeof(GetVersionDelegate));
                // The returned value is only written to the log, never compared; success means
                // only that the call completed without an exception.
                uint nativeVersion = getVersion();
                SecurityLogWriter.WriteInfo(
                    "SecurityIncidentDiagnostics",
                    string.Format("SEC_GUARD_PREFLIGHT_OK module={0} nativeVersion={1} fileVersion={2}",
                        targetPath,
                        nativeVersion,
                        TryGetFileVersion(targetPath)));
                return true;
            }
            catch (Exception ex) {
                incident = BuildClientGuardIncident(
                    "SG1004",
                    targetPath,
                    "getversion_invoke_failed:" + ex.Message,
                    0,
                    "安全组件接口调用失败，可能是组件损坏、依赖异常或被安全软件拦截。请检查杀毒软件拦截记录并重新安装客户端。");
                return false;
            }
            finally {
                if (modulePointer != IntPtr.Zero) {
                    FreeLibrary(modulePointer);
                }
            }
        }

        /// <summary>
        /// Decision table: neither file exists gives SG1001; only the source exists, copy
        /// (target_missing); only the target exists, SG1006; source version unreadable, SG1007;
        /// target version unreadable or different, copy (version_mismatch); same version but
        /// different bytes, copy (content_mismatch); otherwise the existing target is kept as is.
        /// </summary>
        private static bool TryPreparePreventPeepTarget(string sourcePath, string targetPath, out SecurityIncident incident) {
            incident = null;
            bool targetExists = File.Exists(targetPath);
            bool sourceExists = File.Exists(sourcePath);
            if (!targetExists && !sourceExists) {
                incident = BuildClientGuardIncident(
                    "SG1001",
                    targetPath,
                    "preventpeep_file_missing",
                    0,
                    "安全组件文件不存在，安装目录和用户 AppData 中都没有找到组件。请检查 Windows Defender/杀毒软件隔离记录，并重新安装客户端。");
                return false;
            }

            // A copy here also creates the target folder; its outcome, success or SG1005, is the
            // result of the whole preparation.
            if (!targetExists) {
                return TryCopyPreventPeepSource(sourcePath, targetPath, "target_missing", out incident);
            }

            if (!sourceExists) {
                incident = BuildClientGuardIncident(
                    "SG1006",
                    sourcePath,
                    "preventpeep_source_missing",
                    0,
                    "安装目录中缺少安全组件 PreventPeep.dll，可能被改名、删除或隔离。请检查安装目录和杀毒软件隔离记录后重新安装。");
                // Replaces the default extra, which here held the source file's version, with the
                // target path.
                incident.Extra = "target=" + targetPath;
                return false;
            }

            Version sourceVersion;
            if (!TryGetFileVersionValue(sourcePath, out sourceVersion)) {
                incident = BuildClientGuardIncident(
                    "SG1007",
                    sourcePath,
                    "preventpeep_source_version_unreadable",
                    0,
                    "安装目录中的安全组件版本信息读取失败，可能文件损坏或被替换。请重新安装客户端。");
                incident.Extra = "target=" + targetPath;
                return false;
            }

            Version targetVersion;
            bool targetVersionReadable = TryGetFileVersionValue(targetPath, out targetVersion);
            if (!targetVersionReadable || targetVersion.CompareTo(sourceVersion) != 0) {
                return TryCopyPreventPeepSource(sourcePath, targetPath, "version_mismatch", out incident);
            }

            // Runs only when both versions match, so equal-version files are still byte-checked
            // against each other.
            if (!AreFilesSameByLengthAndContent(sourcePath, targetPath)) {
                return TryCopyPreventPeepSource(sourcePath, targetPath, "content_mismatch", out incident);
            }

            return true;
        }

        /// <summary>
        /// Returns false when either file is missing or the lengths differ; otherwise compares the
        /// two files in 64 KB chunks.
        /// </summary>
        private static bool AreFilesSameByLengthAndContent(string leftPath, string rightPath) {
            try {
                FileInfo leftInfo = new FileInfo(leftPath);
                FileInfo rightInfo = new FileInfo(rightPath);
                if (!leftInfo.Exists || !rightInfo.Exists) {
                    return false;
                }

                if (leftInfo.Length != rightInfo.Length) {
                    return false;
                }

                byte[] leftBuffer = new byte[65536];
                byte[] rightBuffer = new byte[65536];
                // Both files are opened with ReadWrite and Delete sharing, so opening does not
                // conflict with other processes that hold the file open for writing or deletion.
                using (FileStream leftStream = new FileStream(leftPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                using (FileStream rightStream = new FileStream(rightPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete)) {
                    while (true) {
                        int leftRead = leftStream.Read(leftBuffer, 0, leftBuffer.Length);
                        int rightRead = rightStream.Read(rightBuffer, 0, rightBuffer.Length);
                        // The two streams advance in step; chunk sizes that differ count as a
                        // difference, and two zero-byte reads mean both reached the end together
                        // with no mismatch.
                        if (leftRead != rightRead) {
                            return false;
                        }

                        if (leftRead == 0) {
                            return true;
                        }

                        for (int i = 0; i < leftRead; i++) {
                            if (leftBuffer[i] != rightBuffer[i]) {
                                return false;
                            }
                        }
                    }
                }
            }
            catch {
                // 文件正在被替换或被安全软件短暂占用时视为一致，不再重复复制。
                return true;
            }
        }

        /// <summary>
        /// Creates the target folder, replaces the file and logs the reason. Any exception becomes
        /// SG1005, whose extra records the source path and the version of whatever file now sits at
        /// the target.
        /// </summary>
        private static bool TryCopyPreventPeepSource(string sourcePath, string targetPath, string reason, out SecurityIncident incident) {
            incident = null;
            try {
                string targetDirectory = Path.GetDirectoryName(targetPath);
                if (!string.IsNullOrWhiteSpace(targetDirectory)) {
                    Directory.CreateDirectory(targetDirectory);
                }

                CopyPreventPeepSourceWithReplace(sourcePath, targetPath);
                SecurityLogWriter.WriteInfo(
                    "SecurityIncidentDiagnostics",
                    string.Format("SEC_GUARD_PREFLIGHT_PREPARE action=copy_safe_module reason={0} source={1} target={2}",
                        reason,
                        sourcePath,
                        targetPath));
                return true;
            }
            catch (Exception ex) {
                incident = BuildClientGuardIncident(
                    "SG1005",
                    targetPath,
                    "preventpeep_prepare_failed:" + reason + ":" + ex.Message,
                    0,
                    "安全组件准备失败，常见原因是 Windows Defender/杀毒软件拦截、AppData 无写入权限或文件被占用。请检查拦截记录和目录权限后重新安装客户端。");
                incident.Extra = "source=" + sourcePath + ";fileVersion=" + TryGetFileVersion(targetPath);
                return false;
            }
        }

        /// <summary>
        /// Replacement order: delete the old target outright, or, if that fails, move it aside to a
        /// timestamped backup. Then copy without overwrite. If the copy fails, the backup is moved
        /// back before the exception is rethrown.
        /// </summary>
        private static void CopyPreventPeepSourceWithReplace(string sourcePath, string targetPath) {
            if (!File.Exists(targetPath)) {
                // A first-time copy needs no backup; overwrite is false, so a file that appears
                // meanwhile makes the copy throw.
                File.Copy(sourcePath, targetPath, false);
                return;
            }

            // A read-only target would make File.Delete throw and force the backup path.
            ClearReadOnlyAttribute(targetPath);
            string backupPath = string.Empty;
            bool deletedTargetDirectly = false;
            try {
                File.Delete(targetPath);
                deletedTargetDirectly = true;
            }
            catch {
                deletedTargetDirectly = false;
            }

            if (!deletedTargetDirectly) {
                backupPath = BuildPreventPeepBackupPath(targetPath);
                // Clears any earlier backup with the same second-resolution stamp so that
                // File.Move does not fail on an existing name.
                TryDeleteFile(backupPath);
                // If this move also throws, the exception reaches TryCopyPreventPeepSource, and
                // the original target remains where it was.
                File.Move(targetPath, backupPath);
            }

            try {
                File.Copy(sourcePath, targetPath, false);
            }
            catch {
                // Restores only when a backup was made and no target file exists after the failed
                // copy.
                if (!string.IsNullOrEmpty(backupPath) && !File.Exists(targetPath) && File.Exists(backupPath)) {
                    File.Move(backupPath, targetPath);
                }

                throw;
            }

            // A backup exists only when direct deletion failed; once the new copy is in place it
            // is removed now or at restart.
            if (!string.IsNullOrEmpty(backupPath)) {
                DeleteBackupFileAfterReplace(backupPath);
            }
        }

        /// <summary>
        /// For dir\PreventPeep.dat this returns dir\PreventPeep.&lt;yyyyMMddHHmmss local
        /// time&gt;.dat; a path with no file name falls back to PreventPeep.dat.
        /// </summary>
        private static string BuildPreventPeepBackupPath(string targetPath) {
            string targetDirectory = Path.GetDirectoryName(targetPath);
            string fileName = Path.GetFileName(targetPath);
            if (string.IsNullOrWhiteSpace(fileName)) {
                fileName = PreventPeepModuleName;
            }

            string baseName = Path.GetFileNameWithoutExtension(fileName);
            string extension = Path.GetExtension(fileName);
            string stamp = DateTime.Now.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture);
            string backupName = string.Format(CultureInfo.InvariantCulture, "{0}.{1}{2}", baseName, stamp, extension);
            return string.IsNullOrWhiteSpace(targetDirectory)
                ? backupName
                : Path.Combine(targetDirectory, backupName);
        }

        private static void TryDeleteFile(string filePath) {
            try {
                if (File.Exists(filePath)) {
                    ClearReadOnlyAttribute(filePath);
                    File.Delete(filePath);
                }
            }
            catch {
                // 备份文件可能短暂被安全软件扫描占用。
            }
        }

        /// <summary>
        /// Tries an immediate delete, and if the backup still exists asks Windows to delete it at
        /// the next restart; the MoveFileEx result is not checked.
        /// </summary>
        private static void DeleteBackupFileAfterReplace(string backupPath) {
            if (string.IsNullOrWhiteSpace(backupPath)) {
                return;
            }

            TryDeleteFile(backupPath);
            if (File.Exists(backupPath)) {
                MoveFileEx(backupPath, null, MoveFileDelayUntilReboot);
            }
        }

        private static void ClearReadOnlyAttribute(string filePath) {
            try {
                if (File.Exists(filePath)) {
                    FileAttributes attributes = File.GetAttributes(filePath);
                    if ((attributes & FileAttributes.ReadOnly) != 0) {
                        File.SetAttributes(filePath, attributes & ~FileAttributes.ReadOnly);
                    }
                }
            }
            catch {
                // 属性清理失败不应阻断诊断，后续真实 Copy 失败会继续向上报告。
            }
        }

        /// <summary>
        /// Every preflight failure shares the source ClientGuard and the event
        /// SEC_GUARD_PREFLIGHT_FAILED, and the code tells the steps apart. Extra starts as the file
        /// version of modulePath, or unavailable.
        /// </summary>
        private static SecurityIncident BuildClientGuardIncident(string code, string modulePath, string reason, int win32Error, string hint) {
            return new SecurityIncident {
                Source = "ClientGuard",
                EventId = "SEC_GUARD_PREFLIGHT_FAILED",
                Code = code,
                Time = DateTime.Now,
                ModulePath = modulePath,
                Reason = reason,
                Win32Error = win32Error,
                Hint = hint,
                Extra = "fileVersion=" + TryGetFileVersion(modulePath)
            };
        }

        /// <summary>
        /// Writes the same text twice: it overwrites SecurityIncidentLatest.txt, which
        /// TryReadLatestIncident reads back, and appends to SecurityIncident&lt;yyyyMMdd&gt;.log.
        /// The trailing line break leaves a blank line between entries.
        /// </summary>
        public static void WriteIncident(SecurityIncident incident) {
            if (incident == null) {
                return;
            }

            try {
                string logsDirectory = ResolveLogsDirectory();
                Directory.CreateDirectory(logsDirectory);

                string incidentText = BuildIncidentText(incident);
                string latestPath = Path.Combine(logsDirectory, LatestIncidentFileName);
                string dailyPath = Path.Combine(
                    logsDirectory,
                    IncidentLogPrefix + DateTime.Now.ToString("yyyyMMdd", CultureInfo.InvariantCulture) + ".log");

                // One lock covers both writes, so within this process the latest file and the
                // daily file are updated together.
                lock (FileSyncRoot) {
                    File.WriteAllText(latestPath, incidentText, Encoding.UTF8);
                    File.AppendAllText(dailyPath, incidentText + Environment.NewLine, Encoding.UTF8);
                }
            }
            catch {
                // 诊断日志写入失败时忽略。
            }
        }

        /// <summary>
        /// Shows a warning box built from the incident; blank fields appear as unknown, and the
        /// system error line appears only when the Win32 error is nonzero.
        /// </summary>
        public static void ShowStartupGuardBlockedMessage(SecurityIncident incident) {
            if (incident == null) {
                return;
            }

            try {
                string message =
                    "客户端安全组件加载异常，已阻止启动。"
                    + Environment.NewLine + "错误码：" + SafeText(incident.Code)
                    + Environment.NewLine + "原因：" + SafeText(incident.Reason)
                    + FormatWin32ErrorLine(incident.Win32Error)
                    + Environment.NewLine + "组件：" + SafeText(incident.ModulePath)
                    + Environment.NewLine + "处理建议：" + SafeText(incident.Hint)
                    + Environment.NewLine + "日志目录：" + ResolveLogsDirectory();

                MessageBox.Show(message, "安全提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch {
                // 弹窗失败时忽略。
            }
        }

        /// <summary>
        /// Remembers the last pending incident shown in this process, so repeated calls for the
        /// same incident do not show it twice even when marking the file failed.
        /// </summary>
        private static string lastShownPendingIncidentSignature = string.Empty;

        /// <summary>
        /// Shows the latest recorded incident once, and only if its source is Debugger, its extra
        /// has none of the markers below and it is at most 30 minutes old.
        /// </summary>
        public static void ShowPendingDebuggerIncidentIfAny() {
            SecurityIncident incident;
            if (!TryReadLatestIncident(out incident)) {
                return;
            }

            // The source is compared case-insensitively; incidents from ClientGuard or any other
            // source are never shown here.
            if (!string.Equals(incident.Source, "Debugger", StringComparison.OrdinalIgnoreCase)) {
                return;
            }

            // In this class, only MarkLatestIncidentShown writes one of these markers,
            // popup=shown; any of them suppresses the popup.
            if (!string.IsNullOrWhiteSpace(incident.Extra)
                && (incident.Extra.IndexOf("popup=immediate", StringComparison.OrdinalIgnoreCase) >= 0
                    || incident.Extra.IndexOf("popup=shown", StringComparison.OrdinalIgnoreCase) >= 0
                    || incident.Extra.IndexOf("popup=silent", StringComparison.OrdinalIgnoreCase) >= 0
                    || incident.Extra.IndexOf("restartAllowed=1", StringComparison.OrdinalIgnoreCase) >= 0)) {
                return;
            }

            // An unparseable time is read as DateTime.MinValue, which makes the incident look old,
            // so it is skipped.
            if (DateTime.Now - incident.Time > TimeSpan.FromMinutes(PendingIncidentMinutes)) {
                return;
            }

            // The signature has the form code|module|ticks, so the same file read twice yields the
            // same signature.
            string signature = (incident.Code ?? string.Empty) + "|" + (incident.ModulePath ?? string.Empty) + "|" + incident.Time.Ticks.ToString(CultureInfo.InvariantCulture);
            if (string.Equals(signature, lastShownPendingIncidentSignature, StringComparison.Ordinal)) {
                return;
            }

            // Set before the message box, so a later call does not show the incident again even if
            // the display throws.
            lastShownPendingIncidentSignature = signature;

            try {
                string message =
                    "客户端已被安全调试器终止，已记录本次安全事件。"
                    + Environment.NewLine + "诊断码：" + SafeText(incident.Code)
                    + Environment.NewLine + "本次退出原因：" + SafeText(incident.Reason)
                    + Environment.NewLine + "模块：" + SafeText(incident.ModulePath)
                    + Environment.NewLine + "处理建议：" + SafeText(incident.Hint)
                    + Environment.NewLine + "日志目录：" + ResolveLogsDirectory();

                MessageBox.Show(message, "安全提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // Rewrites the latest file with popup=shown so that later starts skip this
                // incident.
                MarkLatestIncidentShown(incident);
            }
            catch {
                // 启动提示失败时不阻断客户端启动。
            }
        }

        /// <summary>
        /// Starts with a line break, then gives the diagnostic code (unknown if blank), an optional
        /// detail cut to 220 characters, and the logs directory.
        /// </summary>
        public static string BuildSupportFooter(string code, string detail) {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine();
            sb.Append("诊断码：");
            sb.Append(SafeText(code));
            if (!string.IsNullOrWhiteSpace(detail)) {
                sb.AppendLine();
                sb.Append("详情：");
                sb.Append(Truncate(SafeText(detail), 220));
            }
            sb.AppendLine();
            sb.Append("日志目录：");
            sb.Append(ResolveLogsDirectory());
            return sb.ToString();
        }

        /// <summary>
        /// Appends popup=shown and a round-trip shownAt time to Extra unless that marker is already
        /// there, using ; after any existing text. It changes the passed object, then rewrites only
        /// the latest file.
        /// </summary>
        private static void MarkLatestIncidentShown(SecurityIncident incident) {
            if (incident == null) {
                return;
            }

            try {
                string extra = incident.Extra ?? string.Empty;
                if (extra.IndexOf("popup=shown", StringComparison.OrdinalIgnoreCase) < 0) {
                    if (!string.IsNullOrWhiteSpace(extra)) {
                        extra += ";";
                    }
                    extra += "popup=shown;shownAt=" + DateTime.Now.ToString("o", CultureInfo.InvariantCulture);
                    incident.Extra = extra;
                }

                string logsDirectory = ResolveLogsDirectory();
                Directory.CreateDirectory(logsDirectory);
                string latestPath = Path.Combine(logsDirectory, LatestIncidentFileName);
                lock (FileSyncRoot) {
                    File.WriteAllText(latestPath, BuildIncidentText(incident), Encoding.UTF8);
                }
            }
            catch {
                // 弹窗标记失败不影响客户端启动。
            }
        }

        /// <summary>
        /// Parses key=value lines. Lines without = or starting with = are skipped, keys are
        /// case-insensitive, and the first occurrence of a key wins. A blank or missing event makes
        /// the read fail; any exception also returns false.
        /// </summary>
        private static bool TryReadLatestIncident(out SecurityIncident incident) {
            incident = null;
            try {
                string logsDirectory = ResolveLogsDirectory();
                string latestPath = Path.Combine(logsDirectory, LatestIncidentFileName);
                if (!File.Exists(latestPath)) {
                    return false;
                }

                Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                foreach (string line in File.ReadAllLines(latestPath, Encoding.UTF8)) {
                    int separatorIndex = line.IndexOf('=');
                    if (separatorIndex <= 0) {
                        continue;
                    }

                    string key = line.Substring(0, separatorIndex).Trim();
                    string value = line.Substring(separatorIndex + 1).Trim();
                    if (!values.ContainsKey(key)) {
                        values.Add(key, value);
                    }
                }

                string eventId;
                if (!values.TryGetValue("event", out eventId) || string.IsNullOrWhiteSpace(eventId)) {
                    return false;
                }

                DateTime time;
                string timeValue;
                // Parses the round-trip o text written by BuildIncidentText; AssumeLocal applies
                // only when the text carries no offset.
                if (!values.TryGetValue("time", out timeValue) || !DateTime.TryParse(timeValue, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out time)) {
                    time = DateTime.MinValue;
                }

                int win32Error = 0;
                string win32Value;
                // A missing or non-numeric win32 value leaves the error at 0, which hides the
                // system error line on display.
                if (values.TryGetValue("win32", out win32Value)) {
                    int.TryParse(win32Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out win32Error);
                }

                incident = new SecurityIncident {
                    EventId = eventId,
                    Time = time,
                    Source = GetValue(values, "source"),
                    Code = GetValue(values, "code"),
                    ModulePath = GetValue(values, "module"),
                    Reason = GetValue(values, "reason"),
                    Hint = GetValue(values, "hint"),
                    Win32Error = win32Error,
                    Extra = GetValue(values, "extra")
                };
                return true;
            }
            catch {
                incident = null;
                return false;
            }
        }

        /// <summary>
        /// Keys and values match what TryReadLatestIncident expects; each value is flattened to one
        /// line so that every key stays on its own line.
        /// </summary>
        private static string BuildIncidentText(SecurityIncident incident) {
            StringBuilder sb = new StringBuilder();
            AppendIncidentLine(sb, "event", incident.EventId);
            AppendIncidentLine(sb, "source", incident.Source);
            AppendIncidentLine(sb, "code", incident.Code);
            AppendIncidentLine(sb, "time", incident.Time.ToString("o", CultureInfo.InvariantCulture));
            AppendIncidentLine(sb, "module", incident.ModulePath);
            AppendIncidentLine(sb, "reason", incident.Reason);
            AppendIncidentLine(sb, "hint", incident.Hint);
            AppendIncidentLine(sb, "win32", incident.Win32Error.ToString(CultureInfo.InvariantCulture));
            AppendIncidentLine(sb, "extra", incident.Extra);
            return sb.ToString();
        }

        private static void AppendIncidentLine(StringBuilder builder, string key, string value) {
            builder.Append(key);
            builder.Append('=');
            builder.Append(SanitizeLineValue(value));
            builder.AppendLine();
        }

        /// <summary>
        /// Maps well-known Win32 load errors (5 access denied, 126 module not found, 193 bad image
        /// format, 1114 DLL initialisation failed) to user hints; any other code, including 0, gets
        /// the generic hint.
        /// </summary>
        private static string BuildLoadLibraryFailureHint(int win32Error) {
            switch (win32Error) {
                case 5:
                    return "系统拒绝访问安全组件，常见原因是 Windows Defender、杀毒软件或权限策略拦截。请检查保护历史记录并将客户端目录加入允许列表。";
                case 126:
                    return "安全组件或其依赖库未找到，常见原因是文件被隔离、VC++/UCRT 运行库缺失或安装不完整。请检查杀毒软件记录并补齐运行库。";
                case 193:
                    return "安全组件格式不匹配，可能混用了 32/64 位文件或文件损坏。请重新安装客户端。";
                case 1114:
                    return "安全组件初始化失败，可能是依赖异常、系统补丁缺失或被安全软件拦截。请检查系统事件和杀毒软件记录。";
                default:
                    return "安全组件加载失败，请检查 Windows Defender/杀毒软件拦截记录、组件文件是否存在，以及 VC++/UCRT 运行库是否完整。";
            }
        }

        private static string FormatWin32ErrorLine(int win32Error) {
            if (win32Error == 0) {
                return string.Empty;
            }

            return Environment.NewLine + "系统错误码：" + win32Error.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Returns unavailable where no usable version can be read, so incident extras always carry
        /// some text.
        /// </summary>
        private static string TryGetFileVersion(string filePath) {
            Version version;
            if (!TryGetFileVersionValue(filePath, out version)) {
                return "unavailable";
            }

            return version.ToString();
        }

        private static bool TryGetFileVersionValue(string filePath, out Version version) {
            version = null;
            if (string.IsNullOrWhiteSpace(filePath) || !File.Exists(filePath)) {
                return false;
            }

            try {
                FileVersionInfo info = FileVersionInfo.GetVersionInfo(filePath);
                version = new Version(
                    Math.Max(info.FileMajorPart, 0),
                    Math.Max(info.FileMinorPart, 0),
                    Math.Max(info.FileBuildPart, 0),
                    Math.Max(info.FilePrivatePart, 0));
                return version.Major != 0 || version.Minor != 0 || version.Build != 0 || version.Revision != 0;
            }
            catch {
                return false;
            }
        }

        private static string ResolveLogsDirectory() {
            return Path.Combine(ResolveApplicationBaseDirectory(), LogsDirectoryName);
        }

        /// <summary>
        /// Uses the AppDomain base directory, or the current directory when that is blank; both the
        /// source module and the Logs folder are resolved from it.
        /// </summary>
        private static string ResolveApplicationBaseDirectory() {
            string baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
            if (string.IsNullOrWhiteSpace(baseDirectory)) {
                baseDirectory = Environment.CurrentDirectory;
            }

            return baseDirectory;
        }

        private static string GetValue(IDictionary<string, string> values, string key) {
            string value;
            return values != null && values.TryGetValue(key, out value) ? value : string.Empty;
        }

        /// <summary>
        /// Null or blank text shows as unknown; other text is trimmed.
        /// </summary>
        private static string SafeText(string value) {
            return string.IsNullOrWhiteSpace(value) ? "unknown" : value.Trim();
        }

        /// <summary>
        /// A 300-character detail with maxLength 220 becomes its first 220 characters plus ..., 223
        /// characters in all.
        /// </summary>
        private static string Truncate(string value, int maxLength) {
            if (string.IsNullOrEmpty(value) || value.Length <= maxLength) {
                return value;
            }

            return value.Substring(0, maxLength) + "...";
        }

        /// <summary>
        /// Carriage returns, line feeds and tabs become spaces so that a value cannot split into
        /// extra key=value lines when it is read back.
        /// </summary>
        private static string SanitizeLineValue(string value) {
            if (string.IsNullOrEmpty(value)) {
                return string.Empty;
            }

            return value.Replace("\r", " ").Replace("\n", " ").Replace("\t", " ").Trim();
        }
    }
}
