/*
 * Downloads a backup zip and accepts it only after a length check and an archive integrity test,
 * with at most two attempts. It also provides helpers for a local backup: workspace and zip paths,
 * a disk space estimate of twice the source size plus a 200 MB margin, source existence checks and
 * size totals, free space lookup, and cleanup. ValidateStudyBackupSource should run before
 * GetStudyBackupSourceBytes, because the size sum reads the database file and the image directory
 * directly. Every failed or rejected download is deleted, so a false return leaves no file at
 * zipPath.
 */
using System;
using System.IO;
using Microsoft.Win32;
using PeltaLin.Domain.Repositories.Implementations;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.Domain.Services.Implementations.AI {
    internal static class AIStudyBackupFileHelper {
        // 安全余量，避免将备份写满目标磁盘。
        private const long BackupDiskSafetyBytes = 200L * 1024 * 1024;

        /// <summary>
        /// Returns true only when a non-empty file passes both checks. On false, message holds the
        /// text from the last attempt: either a corrupt archive, an incomplete download or a
        /// network failure.
        /// </summary>
        public static bool DownloadAndValidateStudyBackup(string downloadPath, string zipPath, out string message) {
            message = string.Empty;
            IDownloadServices downloadServices = Infrastructure.ObjectsContainer.GetObject<IDownloadServices>(false);
            // Removes any leftover file first, so a stale file at zipPath cannot pass the length
            // check as if it were this download.
            DeleteDownloadedBackup(zipPath);
            for (int attempt = 1; attempt <= 2; attempt++) {
                long expectedLength = 0;
                // Appending the current ticks gives each attempt a distinct URL, for example
                // "...?random=638000000000000000".
                string randomPath = downloadPath + "?random=" + DateTime.Now.Ticks;
                string fileName = "ai_sync_" + Guid.NewGuid().ToString("N") + ".zip";
                // expectedLength takes the last positive Maximum reported through the progress
                // callback. If no such value is ever reported, it stays 0 and the length
                // comparison below is skipped.
                bool downloaded = downloadServices.DownloadFile(randomPath, fileName, zipPath, step => {
                    if (step != null && step.Maximum > 0) {
                        expectedLength = step.Maximum;
                    }
                });
                long fileLength = File.Exists(zipPath) ? new FileInfo(zipPath).Length : 0;
                // Example: a reported maximum of 1,048,576 bytes with a 1,000,000-byte file fails
                // here and yields the "incomplete" message, without testing the archive.
                if (downloaded && fileLength > 0 && (expectedLength <= 0 || fileLength == expectedLength)) {
                    string error;
                    if (ValidateZipFile(zipPath, out error)) {
                        return true;
                    }
                    message = "文件已损坏，请在来源设备重新备份后再同步。";
                    LoggerFactory.GetLogger().DebugAsync($"AI学习数据压缩包校验失败，第{attempt}次，文件长度：{fileLength}，原因：{error}");
                } else {
                    // A download that reports success but leaves an empty file, or a file of the
                    // wrong length, counts as incomplete. Only a false return from the download,
                    // or no file at all, counts as a network failure.
                    message = downloaded && fileLength > 0 ? "文件下载不完整，请在来源设备重新备份后再同步。" : "下载失败，请检查网络后重试。";
                }
                LoggerFactory.GetLogger().DebugAsync($"AI学习数据下载校验失败，第{attempt}次，预期长度：{expectedLength}，实际长度：{fileLength}，提示：{message}");
                DeleteDownloadedBackup(zipPath);
                if (attempt < 2) {
                    // Waits 500 ms after the first failure only. The second failure falls straight
                    // through to return false.
                    System.Threading.Thread.Sleep(attempt * 500);
                }
            }
            return false;
        }

        /// <summary>
        /// Rejects archives with no entries, and also archives that fail TestArchive(true), which
        /// reads entry data as well as headers. Exceptions, such as a file that is not a zip at
        /// all, become the error text instead of propagating.
        /// </summary>
        private static bool ValidateZipFile(string zipPath, out string error) {
            error = string.Empty;
            try {
                using (ICSharpCode.SharpZipLib.Zip.ZipFile zipFile = new ICSharpCode.SharpZipLib.Zip.ZipFile(zipPath)) {
                    if (zipFile.Count == 0) {
                        error = "压缩包不包含文件项";
                        return false;
                    }
                    if (!zipFile.TestArchive(true)) {
                        error = "压缩包内容校验未通过";
                        return false;
                    }
                }
                return true;
            } catch (Exception ex) {
                error = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Deletion errors are logged and swallowed, so cleanup never aborts the retry loop.
        /// </summary>
        private static void DeleteDownloadedBackup(string zipPath) {
            try {
                if (File.Exists(zipPath)) {
                    File.Delete(zipPath);
                }
            } catch (Exception ex) {
                LoggerFactory.GetLogger().ErrorAsync("清理AI学习数据下载文件失败：" + zipPath, ex);
            }
        }

        /// <summary>
        /// Returns the workspace directory first and its zip path second. For example, root
        /// "D:\bak" and id "42" give "D:\bak\backup_42" and "D:\bak\backup_42.zip".
        /// </summary>
        public static string[] BuildBackupWorkspacePaths(string rootPath, string operationId) {
            string workspacePath = Path.Combine(rootPath, "backup_" + operationId);
            return new[] { workspacePath, workspacePath + ".zip" };
        }

        /// <summary>
        /// Example: a 1 GB source (1,073,741,824 bytes) needs 2,147,483,648 + 209,715,200 =
        /// 2,357,198,848 bytes. The checked block throws OverflowException rather than wrapping.
        /// </summary>
        public static long CalculateRequiredBackupBytes(long sourceBytes) {
            return checked(sourceBytes * 2L + BackupDiskSafetyBytes);
        }

        /// <summary>
        /// Having exactly the required number of bytes available is enough. The message shows each
        /// size in MB, rounded with N0.
        /// </summary>
        public static void EnsureBackupDiskSpace(long requiredBytes, long availableBytes, long sourceBytes) {
            if (availableBytes < requiredBytes) {
                throw new IOException($"AI学习列表备份磁盘空间不足，需要：{requiredBytes / 1024.0 / 1024.0:N0}MB，可用：{availableBytes / 1024.0 / 1024.0:N0}MB，学习数据：{sourceBytes / 1024.0 / 1024.0:N0}MB");
            }
        }

        public static void ValidateStudyBackupSource(string dbPath, string imagePath) {
            if (!File.Exists(dbPath)) {
                throw new FileNotFoundException("AI学习数据库文件不存在", dbPath);
            }
            if (!Directory.Exists(imagePath)) {
                throw new DirectoryNotFoundException("AI学习图片目录不存在：" + imagePath);
            }
        }

        /// <summary>
        /// Sums the database file and only the top-level files of the image directory, because
        /// GetFiles is not recursive. Overflow throws through checked.
        /// </summary>
        public static long GetStudyBackupSourceBytes(string dbPath, string imagePath) {
            long sourceBytes = new FileInfo(dbPath).Length;
            string[] pictures = Directory.GetFiles(imagePath);
            foreach (string picture in pictures) {
                sourceBytes = checked(sourceBytes + new FileInfo(picture).Length);
            }
            return sourceBytes;
        }

        /// <summary>
        /// The path must be rooted: a relative path yields an empty root, which DriveInfo rejects.
        /// </summary>
        public static long GetAvailableFreeSpace(string path) {
            string rootPath = Path.GetPathRoot(path);
            DriveInfo driveInfo = new DriveInfo(rootPath);
            return driveInfo.AvailableFreeSpace;
        }

        /// <summary>
        /// The two deletions are tried independently, so a failure on the zip still lets the
        /// directory be removed. Null or blank paths are skipped, and the directory is deleted
        /// recursively.
        /// </summary>
        public static void CleanupBackupArtifacts(string workspacePath, string zipPath) {
            try {
                if (!string.IsNullOrWhiteSpace(zipPath) && File.Exists(zipPath)) {
                    File.Delete(zipPath);
                }
            } catch (Exception ex) {
                LoggerFactory.GetLogger().ErrorAsync("清理AI学习列表临时压缩包失败：" + zipPath, ex);
            }
            try {
                if (!string.IsNullOrWhiteSpace(workspacePath) && Directory.Exists(workspacePath)) {
                    Directory.Delete(workspacePath, true);
                }
            } catch (Exception ex) {
                LoggerFactory.GetLogger().ErrorAsync("清理AI学习列表临时目录失败：" + workspacePath, ex);
            }
        }

    }
}
