/*
 * Sends security messages to the main application logger when LoggerFactory provides one;
 * otherwise it appends them to hourly text files under the logs folder of the base directory. On
 * the fallback path, a message with the same level and text as the last written one is dropped if
 * it arrives within two seconds. The number of dropped messages is counted and printed on the next
 * line that is written. Errors in either path are swallowed, so callers never see logging
 * failures.
 */
using System;
using System.IO;
using System.Text;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.Infrastructure.Security {
    internal static class SecurityLogWriter {
        private const string LogsDirectoryName = "logs";
        private const string ErrorLogPrefix = "LogError";
        private const string InfoLogPrefix = "LogInfo";
        private static readonly TimeSpan FallbackDuplicateWindow = TimeSpan.FromSeconds(2);
        private static readonly object FileSyncRoot = new object();
        private static readonly object FallbackThrottleSyncRoot = new object();
        /// <summary>
        /// These three fields are read and changed only under FallbackThrottleSyncRoot in
        /// TryBeginFallbackWrite.
        /// </summary>
        private static string lastFallbackSignature = string.Empty;
        private static DateTime lastFallbackUtc = DateTime.MinValue;
        private static int suppressedFallbackCount = 0;

        public static void WriteError(string source, string message) {
            WriteCore(true, source, message, null);
        }

        public static void WriteError(string source, string message, Exception exception) {
            WriteCore(true, source, message, exception);
        }

        public static void WriteInfo(string source, string message) {
            WriteCore(false, source, message, null);
        }

        /// <summary>
        /// A blank source becomes Security and a blank message becomes empty, and an exception's
        /// full text is appended after a line break. Once a logger call returns without throwing,
        /// the message counts as written and no fallback file is touched.
        /// </summary>
        private static void WriteCore(bool isError, string source, string message, Exception exception) {
            string normalizedSource = string.IsNullOrWhiteSpace(source) ? "Security" : source.Trim();
            string normalizedMessage = string.IsNullOrWhiteSpace(message) ? "empty" : message.Trim();
            string text = string.Format("[{0}] {1}", normalizedSource, normalizedMessage);
            if (exception != null) {
                text = text + Environment.NewLine + exception;
            }

            bool writtenToMainLog = false;
            try {
                PeltaLin.Core.ILogger logger;
                if (LoggerFactory.TryGetLogger(out logger)) {
                    if (isError) {
                        if (exception == null) {
                            logger.ErrorAsync(text);
                        } else {
                            logger.ErrorAsync(text, exception);
                        }
                    } else {
                        if (exception == null) {
                            logger.InfoAsync(text);
                        } else {
                            logger.InfoAsync(text, exception);
                        }
                    }

                    writtenToMainLog = true;
                }
            }
            catch {
                writtenToMainLog = false;
            }

            if (writtenToMainLog) {
                return;
            }

            try {
                string logsDirectory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, LogsDirectoryName);
                Directory.CreateDirectory(logsDirectory);

                int suppressedCount;
                // The throttle is checked after the folder is created but before formatting; a
                // suppressed message returns here without writing.
                if (!TryBeginFallbackWrite(isError, text, out suppressedCount)) {
                    return;
                }

                DateTime now = DateTime.Now;
                string prefix = isError ? ErrorLogPrefix : InfoLogPrefix;
                // The file name is the prefix plus local yyyyMMddHH, so a new file starts every
                // hour, with errors and info kept in separate files.
                string filePath = Path.Combine(logsDirectory, prefix + now.ToString("yyyyMMddHH") + ".txt");
                string line = BuildFallbackLine(now, text, suppressedCount);
                lock (FileSyncRoot) {
                    File.AppendAllText(filePath, line, Encoding.UTF8);
                }
            }
            catch {
            }
        }

        /// <summary>
        /// The window runs from the last written line, not the last dropped one. For example, the
        /// same error at 0, 0.5 and 1.5 s writes once and drops two. A different message at 1.8 s
        /// is then written with suppressedCount 2, and the counter resets.
        /// </summary>
        private static bool TryBeginFallbackWrite(bool isError, string text, out int suppressedCount) {
            suppressedCount = 0;
            string signature = (isError ? "E" : "I") + "|" + text;
            DateTime nowUtc = DateTime.UtcNow;
            lock (FallbackThrottleSyncRoot) {
                if (string.Equals(signature, lastFallbackSignature, StringComparison.Ordinal)
                    && nowUtc - lastFallbackUtc < FallbackDuplicateWindow) {
                    suppressedFallbackCount++;
                    return false;
                }

                suppressedCount = suppressedFallbackCount;
                suppressedFallbackCount = 0;
                lastFallbackSignature = signature;
                lastFallbackUtc = nowUtc;
                return true;
            }
        }

        /// <summary>
        /// Each line starts with a millisecond timestamp; a [suppressed:n] tag follows the text
        /// when earlier duplicates were dropped.
        /// </summary>
        private static string BuildFallbackLine(DateTime now, string text, int suppressedCount) {
            if (suppressedCount > 0) {
                return string.Format(
                    "{0} {1} [suppressed:{2}]{3}",
                    now.ToString("yyyy-MM-dd HH:mm:ss,fff"),
                    text,
                    suppressedCount,
                    Environment.NewLine);
            }

            return now.ToString("yyyy-MM-dd HH:mm:ss,fff") + " " + text + Environment.NewLine;
        }
    }
}
