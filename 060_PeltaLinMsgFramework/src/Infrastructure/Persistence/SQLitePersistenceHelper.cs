/*
 * Shared SQLite plumbing that builds and caches one connection string per database file, opens
 * connections, and retries work that fails because the database is busy or locked.
 * InitializeDatabase creates the folder and file, opens a setup connection once, and caches the
 * resulting string keyed by the full path. Callers pass that string to OpenConnection inside
 * ExecuteWithBusyRetry. For schema changes they use ExecuteSchemaWithBusyRetry, which also
 * serializes the work through a process-wide lock.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Threading;

namespace PeltaLin.MsgFramework.Infrastructure.Persistence
{
    internal static class SQLitePersistenceHelper
    {
        /// <summary>
        /// Each connection waits up to 5 s inside SQLite on a busy database before the error
        /// reaches the retry loop.
        /// </summary>
        private const int BusyTimeoutMs = 5000;
        private const int BusyRetryCount = 3;
        private const int BusyRetryDelayMs = 20;
        private static readonly object _connectionStringLock = new object();
        private static readonly object _schemaLock = new object();
        private static readonly Dictionary<string, string> _connectionStrings =
            new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public static string InitializeDatabase(string dbPath)
        {
            if (string.IsNullOrEmpty(dbPath))
            {
                throw new ArgumentException("数据库路径不能为空。", nameof(dbPath));
            }

            // Relative and absolute spellings of one file normalize to the same cache key, which
            // is also compared case-insensitively.
            string fullPath = Path.GetFullPath(dbPath);
            EnsureDirectory(fullPath);

            lock (_connectionStringLock)
            {
                if (_connectionStrings.TryGetValue(fullPath, out string connectionString))
                {
                    return connectionString;
                }

                if (!File.Exists(fullPath))
                {
                    SQLiteConnection.CreateFile(fullPath);
                }

                // The setup connection is opened once with SetDefaults on and closed at once.
                // Every string handed out afterwards has SetDefaults off.
                ExecuteWithBusyRetry(() =>
                {
                    using (var setupConnection = new SQLiteConnection(BuildConnectionString(fullPath, true)))
                    {
                        setupConnection.Open();
                    }
                });

                connectionString = BuildConnectionString(fullPath, false);
                // Cached only after the setup open succeeds, so a failed setup is attempted again
                // on the next call for that path.
                _connectionStrings[fullPath] = connectionString;
                return connectionString;
            }
        }

        /// <summary>
        /// On a failed Open the connection is disposed before rethrowing. On success the caller
        /// owns it and must dispose it.
        /// </summary>
        public static SQLiteConnection OpenConnection(string connectionString)
        {
            var connection = new SQLiteConnection(connectionString);
            try
            {
                connection.Open();
                return connection;
            }
            catch
            {
                connection.Dispose();
                throw;
            }
        }

        public static void ExecuteSchemaWithBusyRetry(Action action)
        {
            lock (_schemaLock)
            {
                ExecuteWithBusyRetry(action);
            }
        }

        public static void ExecuteWithBusyRetry(Action action)
        {
            ExecuteWithBusyRetry(() =>
            {
                action();
                return true;
            });
        }

        public static T ExecuteWithBusyRetry<T>(Func<T> action)
        {
            for (int attempt = 1; attempt <= BusyRetryCount; attempt++)
            {
                try
                {
                    return action();
                }
                catch (SQLiteException ex)
                {
                    // Non-busy errors rethrow at once. A busy error waits 20 ms after attempt 1
                    // and 40 ms after attempt 2, and a third busy failure rethrows. Exceptions
                    // other than SQLiteException are not caught.
                    if (!IsBusyOrLocked(ex) || attempt >= BusyRetryCount)
                    {
                        throw;
                    }

                    Thread.Sleep(BusyRetryDelayMs * attempt);
                }
            }

            return default(T);
        }

        private static string BuildConnectionString(string dbPath, bool setDefaults)
        {
            var builder = new SQLiteConnectionStringBuilder
            {
                DataSource = dbPath,
                Version = 3,
                JournalMode = SQLiteJournalModeEnum.Wal,
                SyncMode = SynchronizationModes.Normal,
                BusyTimeout = BusyTimeoutMs,
                SetDefaults = setDefaults,
                Flags = SQLiteConnectionFlags.NoExtensionFunctions | SQLiteConnectionFlags.NoLoadExtension | SQLiteConnectionFlags.NoBindFunctions
            };
            return builder.ToString();
        }

        private static void EnsureDirectory(string dbPath)
        {
            string? dir = Path.GetDirectoryName(dbPath);
            if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
        }

        private static bool IsBusyOrLocked(SQLiteException? ex)
        {
            if (ex == null) return false;
            if (ex.ResultCode == SQLiteErrorCode.Busy || ex.ResultCode == SQLiteErrorCode.Locked)
                return true;
            // Falls back to the message text. The last check matches any message containing "busy"
            // in any letter case.
            string message = ex.Message;
            if (string.IsNullOrEmpty(message))
                return false;
            return message.IndexOf("database is locked", StringComparison.OrdinalIgnoreCase) >= 0 ||
                   message.IndexOf("database table is locked", StringComparison.OrdinalIgnoreCase) >= 0 ||
                   message.IndexOf("busy", StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }
}
