/*
 * Stores trace log entries in a local SQLite database, one table per local calendar day plus an
 * older single legacy table, and feeds an uploader that reads pending rows and reports results
 * back. Writes pick the day table from the entry's creation time, create its schema on first use,
 * and register it in a shared in-memory pending list. GetNextPendingTable builds that list lazily
 * from the database and picks the table to drain. QueryPending, MarkUploaded,
 * IncrementFailCountAndMarkIfExceeded and related updates then change row state, and each update
 * rechecks whether its table still belongs in the list. CleanupExpiredTables drops day tables
 * older than the retention window.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using PeltaLin.DataKit.Sqlite;
using PeltaLin.Core.Json;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.Infrastructure.TraceLog.Abstractions;
using PeltaLin.Infrastructure.TraceLog.Models;
using Newtonsoft.Json;

namespace PeltaLin.Infrastructure.TraceLog.Storage
{
    public sealed class TraceLogRepository : ITraceLogRepository
    {
        /// <summary>
        /// The database file lives in this folder under the application base directory, so each
        /// install has one shared file.
        /// </summary>
        private const string DbFolderName = "PosDB";
        private const string DbFileName = "traceLog.db";
        /// <summary>
        /// Day tables are named with this prefix followed by an eight-digit yyyyMMdd date, 18
        /// characters in total.
        /// </summary>
        private const string TableNamePrefix = "trace_log_";
        /// <summary>
        /// The undated table is never produced by GetTableName; it is only read and updated, and is
        /// always kept at the end of the pending list.
        /// </summary>
        private const string LegacyTableName = "trace_log";
        /// <summary>
        /// Caps how many day tables the pending list holds at once; the legacy table is not counted
        /// against this cap.
        /// </summary>
        private const int MaxPendingTableCount = 3;
        private const int BusyTimeoutMs = 3000;
        /// <summary>
        /// With 3 attempts and a 20 ms base delay, a busy database gets waits of 20 ms and then 40
        /// ms before the third failure is rethrown.
        /// </summary>
        private const int BusyRetryCount = 3;
        private const int BusyRetryDelayMs = 20;
        /// <summary>
        /// Set once in the static constructor before any connection string is built, because
        /// BuildConnectionString reads it.
        /// </summary>
        private static readonly string _dbPath;
        private static readonly string _connectionString;
        /// <summary>
        /// Day tables whose schema has already been ensured in this process, so later writes skip
        /// the schema check; guarded by _schemaLock.
        /// </summary>
        private static readonly HashSet<string> _ensuredTables = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private static readonly object _schemaLock = new object();
        /// <summary>
        /// Ordered list of tables that may still hold uploadable rows, with today first, then newer
        /// before older, and legacy last; guarded by _pendingTableLock.
        /// </summary>
        private static readonly List<string> _pendingTables = new List<string>();
        private static readonly object _pendingTableLock = new object();
        /// <summary>
        /// Stays false until the first GetNextPendingTable call loads the list from the database;
        /// until then writes do not register tables.
        /// </summary>
        private static bool _pendingTablesInitialized;
        /// <summary>
        /// Last maxFail passed by any public caller, reused by RefreshPendingTable, which has no
        /// maxFail argument of its own.
        /// </summary>
        private static int _currentMaxFail;
        /// <summary>
        /// Used only when reading the JSON field columns back, through the dictionary converter
        /// this file passes to GetJsonValue.
        /// </summary>
        private static JsonSerializerSettings _jsonSerializerSettings = new JsonSerializerSettings
        {
            Converters = new JsonConverter[] { new DictionaryStringValueJsonConverter() }
        };

        /// <summary>
        /// Runs once per process before any member is used, so every instance shares the same path,
        /// connection string, caches and locks.
        /// </summary>
        static TraceLogRepository()
        {
            string baseDir = AppDomain.CurrentDomain.BaseDirectory;
            string dbDir = Path.Combine(baseDir, DbFolderName);
            _dbPath = Path.Combine(dbDir, DbFileName);
            // CreateDirectory does nothing if the folder already exists, so this is safe to run on
            // every start.
            Directory.CreateDirectory(dbDir);

            if (!File.Exists(_dbPath))
            {
                SQLiteConnection.CreateFile(_dbPath);
            }

            // 一次性设置 WAL + setDefaults（仅在数据库初始化时执行一次）
            using (var conn = new SQLiteConnection(BuildConnectionString(setDefaults: true)))
            {
                // Opening and disposing this connection is enough to apply the defaults; it issues
                // no commands of its own.
                conn.Open();
            }

            // 后续所有连接用 setDefaults=false，避免每次打开都执行 PRAGMA
            _connectionString = BuildConnectionString(setDefaults: false);
        }

        /// <summary>
        /// 构建连接字符串
        /// </summary>
        /// <param name="setDefaults">
        /// true: 首次建库使用，SetDefaults 会执行 PRAGMA（包括 WAL 设置）；
        /// false: 后续连接使用，跳过 PRAGMA 以减少开销
        /// </param>
        private static string BuildConnectionString(bool setDefaults)
        {
            // Every connection asks for WAL journaling, normal sync and a 3000 ms busy timeout,
            // and disables extension loading and function binding.
            var builder = new SQLiteConnectionStringBuilder
            {
                DataSource = _dbPath,
                JournalMode = SQLiteJournalModeEnum.Wal,
                SyncMode = SynchronizationModes.Normal,
                BusyTimeout = BusyTimeoutMs,
                SetDefaults = setDefaults,
                Flags = SQLiteConnectionFlags.NoExtensionFunctions
                       | SQLiteConnectionFlags.NoLoadExtension
                       | SQLiteConnectionFlags.NoBindFunctions
            };

            return builder.ToString();
        }

        /// <summary>
        /// Inserts a new entry only; an entry whose UId already exists in its day table is left
        /// unchanged and false is returned.
        /// </summary>
        public bool Add(TraceLogEntry entry)
        {
            // The whole insert, including the schema check, is retried if SQLite reports busy or
            // locked.
            return ExecuteWithBusyRetry(() => AddCore(entry));
        }

        /// <summary>
        /// Returns false for a null entry, and for a duplicate UId, because INSERT OR IGNORE then
        /// reports zero affected rows.
        /// </summary>
        private bool AddCore(TraceLogEntry entry)
        {
            if (entry == null)
            {
                return false;
            }

            // The table comes from CreatedAt in local time, so an entry stamped late in the
            // evening in UTC can land in the next day's table.
            string tableName = GetTableName(entry.CreatedAt);

            // Must run before the insert so that a new day's table exists on its first write.
            EnsureTableSchema(tableName);

            using (var conn = new SQLiteConnection(_connectionString))
            {
                conn.Open();
                using (var cmd = conn.CreateCommand())
                {
                    cmd.CommandText = $@"INSERT OR IGNORE INTO {tableName}
            (UId, Account, UserId, DeviceId, DeviceName, TraceId, Event, SubEvent, EventTime, Message, Version, Uploaded, CreatedAt, BizFields, LocalFields, FailCount, UploadForbidden)
            VALUES (@UId, @Account, @UserId, @DeviceId, @DeviceName, @TraceId, @Event, @SubEvent, @EventTime, @Message, @Version, @Uploaded, @CreatedAt, @BizFields, @LocalFields, @FailCount, @UploadForbidden);";

                    BindParameters(cmd, entry);

                    int result = cmd.ExecuteNonQuery();
                    // Only a row that was actually written may add its table to the pending list;
                    // a skipped duplicate leaves the list alone.
                    if (result > 0)
                    {
                        RegisterPendingTableAfterWrite(tableName, entry);
                    }
                    return result > 0;
                }
            }
        }

        /// <summary>
        /// Inserts the entry or overwrites every column of the existing row with the same UId, with
        /// busy or locked retries.
        /// </summary>
        public bool SaveOrUpdate(TraceLogEntry entry)
        {
            return ExecuteWithBusyRetry(() => SaveOrUpdateCore(entry));
        }

        /// <summary>
        /// Existence is checked with a separate SELECT, then either INSERT or UPDATE runs on the
        /// same connection, with no transaction around the two steps.
        /// </summary>
        private bool SaveOrUpdateCore(TraceLogEntry entry)
        {
            if (entry == null)
            {
                return false;
            }

            string tableName = GetTableName(entry.CreatedAt);

            EnsureTableSchema(tableName);

            using (var conn = new SQLiteConnection(_connectionString))
            {
                conn.Open();

                using (var checkCmd = conn.CreateCommand())
                {
                    checkCmd.CommandText = $"SELECT COUNT(1) FROM {tableName} WHERE UId = @UId";
                    checkCmd.Parameters.AddWithValue("@UId", entry.UId);

                    // COUNT comes back as a boxed integer, which is converted to long before
                    // comparing.
                    bool exists = Convert.ToInt64(checkCmd.ExecuteScalar()) > 0;

                    // When the row is new, the method returns from inside this branch; otherwise
                    // control falls through to the UPDATE below.
                    if (!exists)
                    {
                        using (var insertCmd = conn.CreateCommand())
                        {
                            insertCmd.CommandText = $@"INSERT INTO {tableName}
                        (UId, Account, UserId, DeviceId, DeviceName, TraceId, Event, SubEvent, EventTime, Message, Version, Uploaded, CreatedAt, BizFields, LocalFields, FailCount, UploadForbidden)
                        VALUES (@UId, @Account, @UserId, @DeviceId, @DeviceName, @TraceId, @Event, @SubEvent, @EventTime, @Message, @Version, @Uploaded, @CreatedAt, @BizFields, @LocalFields, @FailCount, @UploadForbidden);";

                            BindParameters(insertCmd, entry);
                            int insertResult = insertCmd.ExecuteNonQuery();
                            if (insertResult > 0)
                            {
                                RegisterPendingTableAfterWrite(tableName, entry);
                            }
                            return insertResult > 0;
                        }
                    }
                }

                // The UPDATE rewrites all columns, including CreatedAt, but the table was chosen
                // from the new CreatedAt, so an entry whose date changed updates nothing in its
                // old table and returns false.
                using (var updateCmd = conn.CreateCommand())
                {
                    updateCmd.CommandText = $@"UPDATE {tableName} SET
                Account = @Account,
                UserId = @UserId,
                DeviceId = @DeviceId,
                DeviceName = @DeviceName,
                TraceId = @TraceId,
                Event = @Event,
                SubEvent = @SubEvent,
                EventTime = @EventTime,
                Message = @Message,
                Version = @Version,
                Uploaded = @Uploaded,
                CreatedAt = @CreatedAt,
                BizFields = @BizFields,
                LocalFields = @LocalFields,
                FailCount = @FailCount,
                UploadForbidden = @UploadForbidden
                WHERE UId = @UId;";

                    BindParameters(updateCmd, entry);
                    int updateResult = updateCmd.ExecuteNonQuery();
                    if (updateResult > 0)
                    {
                        RegisterPendingTableAfterWrite(tableName, entry);
                    }
                    return updateResult > 0;
                }
            }
        }

        /// <summary>
        /// Runs the action up to BusyRetryCount times, retrying only on busy or locked errors; any
        /// other SQLiteException is rethrown at once.
        /// </summary>
        private static bool ExecuteWithBusyRetry(Func<bool> action)
        {
            for (int attempt = 1; attempt <= BusyRetryCount; attempt++)
            {
                try
                {
                    return action();
                }
                catch (SQLiteException ex)
                {
                    // The last attempt rethrows instead of sleeping, so the caller sees the final
                    // busy exception instead of a silent false.
                    if (!IsBusyOrLocked(ex) || attempt >= BusyRetryCount)
                    {
                        throw;
                    }

                    // The delay grows linearly, attempt times 20 ms, so the waits are 20 ms and
                    // then 40 ms.
                    Thread.Sleep(BusyRetryDelayMs * attempt);
                }
            }

            return false;
        }

        /// <summary>
        /// Checks the SQLite result code first and falls back to the message text, in case an error
        /// arrives without a specific code.
        /// </summary>
        private static bool IsBusyOrLocked(SQLiteException ex)
        {
            if (ex == null)
            {
                return false;
            }

            if (ex.ResultCode == SQLiteErrorCode.Busy || ex.ResultCode == SQLiteErrorCode.Locked)
            {
                return true;
            }

            string message = ex.Message;
            if (string.IsNullOrEmpty(message))
            {
                return false;
            }

            // The bare "busy" match catches any message that contains that word, not only the
            // standard busy text.
            return message.IndexOf("database is locked", StringComparison.OrdinalIgnoreCase) >= 0
                   || message.IndexOf("database table is locked", StringComparison.OrdinalIgnoreCase) >= 0
                   || message.IndexOf("busy", StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>
        /// Returns the first table in priority order that still has rows to upload, or null when
        /// none does, and prunes stale entries from the list on the way.
        /// </summary>
        public string GetNextPendingTable(int maxFail)
        {
            if (maxFail < 0)
            {
                maxFail = 0;
            }
            // Recorded before the lookup so that later refreshes after updates use the same
            // failure limit.
            UpdateCurrentMaxFail(maxFail);

            using (var conn = new SQLiteConnection(_connectionString))
            {
                conn.Open();
                // Builds the pending list from the database on the first call only; later calls
                // use the in-memory list kept current by writes and updates.
                EnsurePendingTablesInitialized(conn, maxFail);

                // The loop body always returns, so the snapshot is walked exactly once per call.
                while (true)
                {
                    List<string> snapshot = GetPendingTableSnapshot();
                    if (snapshot.Count == 0)
                    {
                        return null;
                    }

                    for (int i = 0; i < snapshot.Count; i++)
                    {
                        string tableName = snapshot[i];
                        if (string.IsNullOrWhiteSpace(tableName))
                        {
                            continue;
                        }

                        // A table dropped by cleanup or by other means is removed from the list
                        // rather than queried.
                        if (!TableExists(conn, tableName))
                        {
                            RemovePendingTable(tableName);
                            continue;
                        }

                        // Tables are checked in list order, so today's table wins over older ones
                        // whenever it has rows, and legacy is reached only when no day table has
                        // rows.
                        if (HasUploadableRows(conn, tableName, maxFail))
                        {
                            return tableName;
                        }

                        // Today's table stays in the list even when it is empty, because new
                        // writes are expected to land there.
                        if (!IsTodayTable(tableName))
                        {
                            RemovePendingTable(tableName);
                        }
                    }

                    return null;
                }
            }
        }

        /// <summary>
        /// Reads up to batchSize rows that are not uploaded, not forbidden and have FailCount at
        /// most maxFail, with the fewest failures first and then the oldest first.
        /// </summary>
        public List<TraceLogEntry> QueryPending(string tableName, int batchSize, int maxFail)
        {
            var results = new List<TraceLogEntry>();
            var invalidIds = new List<long>();
            // A non-positive batch size or a blank table name returns an empty list without
            // touching the database.
            if (batchSize <= 0 || string.IsNullOrWhiteSpace(tableName))
            {
                return results;
            }

            if (maxFail < 0)
            {
                maxFail = 0;
            }
            UpdateCurrentMaxFail(maxFail);

            using (var conn = new SQLiteConnection(_connectionString))
            {
                conn.Open();

                if (!TableExists(conn, tableName))
                {
                    if (!IsTodayTable(tableName))
                    {
                        RemovePendingTable(tableName);
                    }
                    return results;
                }

                // Tables without a Version column yield NULL for it, so the same SELECT works on
                // older table layouts.
                string versionColumnSelect = HasColumn(conn, tableName, "Version")
                    ? "Version"
                    : "NULL AS Version";

                using (var cmd = conn.CreateCommand())
                {
                    // batchSize is written directly into the SQL; it is an int and has already
                    // been checked as positive.
                    cmd.CommandText = $@"SELECT UId, Account, UserId, DeviceId, DeviceName, TraceId, Event, SubEvent, EventTime, Message, {versionColumnSelect}, Uploaded, CreatedAt, BizFields, LocalFields, FailCount, UploadForbidden
                                                     FROM {tableName}
                                                     WHERE Uploaded = 0 AND UploadForbidden = 0 AND FailCount <= @maxFail
                                                     ORDER BY FailCount ASC, CreatedAt ASC
                                                     LIMIT {batchSize};";
                    // Uses the same filter as HasUploadableRows, so a table reported by
                    // GetNextPendingTable yields at least one row here.
                    cmd.Parameters.AddWithValue("@maxFail", maxFail);

                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            try
                            {
                                results.Add(ReadEntry(reader));
                            }
                            catch (Exception ex)
                            {
                                // Only JSON errors, found anywhere in the inner exception chain,
                                // make a row be skipped; any other read error ends the whole
                                // query.
                                if (!IsJsonParseException(ex))
                                {
                                    throw;
                                }

                                // UId is read again here because ReadEntry failed part way and its
                                // partial entry is discarded.
                                long uid = reader.GetValue("UId", 0L);
                                if (uid > 0)
                                {
                                    invalidIds.Add(uid);
                                }

                                Console.WriteLine($"[TraceLogRepository] 读取待上传日志 JSON 失败，已作废该记录。Table={tableName}, UId={uid}, Error={ex.Message}");
                            }
                        }
                    }
                }
            }

            // Bad rows are marked forbidden after the reader and its connection are closed, so
            // they stop being returned by later queries.
            if (invalidIds.Count > 0)
            {
                MarkUploadForbidden(tableName, invalidIds);
            }

            return results;
        }

        /// <summary>
        /// Sets Uploaded to 1 for the given UIds in one transaction, then drops the table from the
        /// pending list if nothing uploadable remains.
        /// </summary>
        public void MarkUploaded(string tableName, IEnumerable<long> ids)
        {
            ExecuteTableUpdate(tableName, ids, (cmd, placeholders) =>
            {
                cmd.CommandText = $"UPDATE {tableName} SET Uploaded = 1 WHERE UId IN ({placeholders});";
            });
        }

        /// <summary>
        /// Deletes the given UIds in one transaction, followed by the same pending list refresh as
        /// the other updates.
        /// </summary>
        public void DeleteByIds(string tableName, IEnumerable<long> ids)
        {
            ExecuteTableUpdate(tableName, ids, (cmd, placeholders) =>
            {
                cmd.CommandText = $"DELETE FROM {tableName} WHERE UId IN ({placeholders});";
            });
        }

        /// <summary>
        /// Adds all seventeen parameters used by both the INSERT and the UPDATE texts; both
        /// commands need every name bound.
        /// </summary>
        private static void BindParameters(SQLiteCommand cmd, TraceLogEntry entry)
        {
            cmd.Parameters.AddWithValue("@UId", entry.UId);
            cmd.Parameters.AddWithValue("@Account", entry.Account);
            cmd.Parameters.AddWithValue("@UserId", entry.UserId);
            cmd.Parameters.AddWithValue("@DeviceId", entry.DeviceId);
            cmd.Parameters.AddWithValue("@DeviceName", entry.DeviceName);
            cmd.Parameters.AddWithValue("@TraceId", entry.TraceId);
            cmd.Parameters.AddWithValue("@Event", entry.Event.ToString());
            // A missing SubEvent is stored as NULL, not as the column's empty-string default.
            cmd.Parameters.AddWithValue("@SubEvent", entry.SubEvent.HasValue ? entry.SubEvent.Value.ToString() : (object)DBNull.Value);
            // Times are stored as round-trip "o" strings including the offset, which ReadEntry
            // parses back with DateTimeOffset.Parse.
            cmd.Parameters.AddWithValue("@EventTime", entry.EventTime.ToString("o"));
            cmd.Parameters.AddWithValue("@Message", entry.Message);
            // Blank or whitespace-only versions are stored as NULL.
            cmd.Parameters.AddWithValue("@Version", string.IsNullOrWhiteSpace(entry.Version) ? (object)DBNull.Value : entry.Version);
            cmd.Parameters.AddWithValue("@Uploaded", entry.Uploaded ? 1 : 0);
            cmd.Parameters.AddWithValue("@CreatedAt", entry.CreatedAt.ToString("o"));
            cmd.Parameters.AddWithValue("@FailCount", entry.FailCount);
            // Both field dictionaries are stored as JSON text; ReadEntry reads them back with the
            // dictionary converter.
            var bizFieldsJson = JsonHelper.ToJson(entry.BizFields);
            var localFieldsJson = JsonHelper.ToJson(entry.LocalFields);
            cmd.Parameters.AddWithValue("@BizFields", bizFieldsJson);
            cmd.Parameters.AddWithValue("@LocalFields", localFieldsJson);
            cmd.Parameters.AddWithValue("@UploadForbidden", entry.UploadForbidden ? 1 : 0);
        }

        /// <summary>
        /// Opens its own connection and hands a one-table definition to SchemaEnsurer, which
        /// creates or adjusts the table.
        /// </summary>
        private static void EnsureSchema(string connString, string tableName)
        {
            using (var conn = new SQLiteConnection(connString))
            {
                conn.Open();

                SchemaEnsurer.Ensure(conn, new[] { BuildTableDefinition(tableName) });
            }
        }

        /// <summary>
        /// Adds one to FailCount for each given UId without touching UploadForbidden, so rows stay
        /// eligible until they pass maxFail in QueryPending.
        /// </summary>
        public void IncrementFailCount(string tableName, IEnumerable<long> ids)
        {
            ExecuteTableUpdate(tableName, ids, (cmd, placeholders) =>
            {
                cmd.CommandText = $"UPDATE {tableName} SET FailCount = FailCount + 1 WHERE UId IN ({placeholders});";
            });
        }

        /// <summary>
        /// Adds one failure and forbids the row once the new count exceeds maxFail. With maxFail 3,
        /// a row at FailCount 3 is still queried; after one more failure it reaches 4, 4 &gt; 3, so
        /// it is forbidden.
        /// </summary>
        public void IncrementFailCountAndMarkIfExceeded(string tableName, IEnumerable<long> ids, int maxFail)
        {
            if (maxFail < 0)
            {
                maxFail = 0;
            }
            UpdateCurrentMaxFail(maxFail);

            ExecuteTableUpdate(tableName, ids, (cmd, placeholders) =>
            {
                cmd.Parameters.AddWithValue("@maxFail", maxFail);
                // The CASE reads the old FailCount, so FailCount + 1 in it equals the value being
                // written in the same statement.
                cmd.CommandText = $"UPDATE {tableName} SET FailCount = FailCount + 1, UploadForbidden = CASE WHEN FailCount + 1 > @maxFail THEN 1 ELSE UploadForbidden END WHERE UId IN ({placeholders});";
            });
        }

        /// <summary>
        /// Forbidden rows stay in their table but are excluded from every pending query and count.
        /// </summary>
        public void MarkUploadForbidden(string tableName, IEnumerable<long> ids)
        {
            ExecuteTableUpdate(tableName, ids, (cmd, placeholders) =>
            {
                cmd.CommandText = $"UPDATE {tableName} SET UploadForbidden = 1 WHERE UId IN ({placeholders});";
            });
        }

        /// <summary>
        /// Retention below one day is raised to one, which keeps only today's table.
        /// </summary>
        public void CleanupExpiredTables(int retentionDays)
        {
            if (retentionDays < 1)
            {
                retentionDays = 1;
            }

            // The drop pass is wrapped in the busy retry; the lambda always returns true, so the
            // retry's result carries no meaning here.
            ExecuteWithBusyRetry(delegate
            {
                CleanupExpiredTablesCore(retentionDays);
                return true;
            });
        }

        /// <summary>
        /// Shared path for all bulk row updates: it skips blank tables, null or empty id lists and
        /// missing tables, runs the caller-built SQL in one transaction, then refreshes the pending
        /// list.
        /// </summary>
        private static void ExecuteTableUpdate(string tableName, IEnumerable<long> ids, Action<SQLiteCommand, string> buildSql)
        {
            if (string.IsNullOrWhiteSpace(tableName) || ids == null || buildSql == null)
            {
                return;
            }

            // The ids are enumerated exactly once here, so a lazy sequence is not read again when
            // parameters are bound.
            var idList = new List<long>(ids);
            if (idList.Count == 0)
            {
                return;
            }

            using (var conn = new SQLiteConnection(_connectionString))
            {
                conn.Open();
                // A missing table removes its name from the pending list, unless it is today's,
                // which may simply not be written yet.
                if (!TableExists(conn, tableName))
                {
                    if (!IsTodayTable(tableName))
                    {
                        RemovePendingTable(tableName);
                    }
                    return;
                }
                // All matching rows change together or not at all.
                using (var tx = conn.BeginTransaction())
                {
                    using (var cmd = conn.CreateCommand())
                    {
                        cmd.Transaction = tx;
                        // Parameters must be on the command before buildSql runs, because the
                        // lambda receives the placeholder text built from them.
                        string placeholders = BuildIdParameters(cmd, idList);
                        buildSql(cmd, placeholders);
                        cmd.ExecuteNonQuery();
                    }

                    tx.Commit();
                }

                // Runs after the commit so that the count sees the new row states.
                RefreshPendingTable(conn, tableName);
            }
        }

        /// <summary>
        /// Drops every day table dated before the cutoff in one transaction, then clears those
        /// names from both in-memory caches.
        /// </summary>
        private static void CleanupExpiredTablesCore(int retentionDays)
        {
            // With retentionDays 7 the cutoff is six days before today, so today plus the six
            // previous days, seven tables, survive; with 1 the cutoff is today.
            DateTime cutoffDate = DateTime.Today.AddDays(1 - retentionDays);

            using (var conn = new SQLiteConnection(_connectionString))
            {
                conn.Open();

                // The legacy table never parses as a dated name, so it is never dropped here.
                List<string> expiredTables = LoadExpiredDayTables(conn, cutoffDate);
                if (expiredTables.Count == 0)
                {
                    return;
                }

                // Either every expired table is dropped or none is.
                using (var tx = conn.BeginTransaction())
                {
                    for (int i = 0; i < expiredTables.Count; i++)
                    {
                        string tableName = expiredTables[i];
                        using (var cmd = conn.CreateCommand())
                        {
                            cmd.Transaction = tx;
                            cmd.CommandText = $"DROP TABLE IF EXISTS {tableName};";
                            cmd.ExecuteNonQuery();
                        }
                    }

                    tx.Commit();
                }

                // Cache cleanup happens only after the commit, so a failed drop leaves the caches
                // unchanged.
                for (int i = 0; i < expiredTables.Count; i++)
                {
                    UnregisterDroppedTable(expiredTables[i]);
                }
            }
        }

        /// <summary>
        /// Maps one row to an entry; bad SubEvent or time text is ignored and leaves the entry's
        /// default, while JSON errors in the field columns propagate to QueryPending.
        /// </summary>
        private static TraceLogEntry ReadEntry(SQLiteDataReader reader)
        {
            var entry = new TraceLogEntry();

            entry.UId = reader.GetValue("UId", 0L);
            entry.Account = reader.GetValue<string>("Account", null);
            entry.UserId = reader.GetValue<string>("UserId", null);
            entry.DeviceId = reader.GetValue<string>("DeviceId", null);
            entry.DeviceName = reader.GetValue<string>("DeviceName", null);
            entry.TraceId = reader.GetValue<string>("TraceId", null);

            // A missing value falls back to TraceLink.
            entry.Event = reader.GetValue("Event", TraceEvent.TraceLink);

            var subEventStr = reader.GetValue<string>("SubEvent", null);
            if (!string.IsNullOrWhiteSpace(subEventStr))
            {
                // Parsing ignores case; an unknown name leaves SubEvent unset.
                try { entry.SubEvent = (TraceSubEvent)Enum.Parse(typeof(TraceSubEvent), subEventStr, true); }
                catch { }
            }

            entry.Message = reader.GetValue<string>("Message", null);
            entry.Version = reader.GetValue<string>("Version", null);

            string eventTimeStr = reader.GetValue<string>("EventTime", null);
            string createdAtStr = reader.GetValue<string>("CreatedAt", null);

            // Empty strings and parse failures both leave the entry's default time.
            if (!string.IsNullOrEmpty(eventTimeStr))
            {
                try { entry.EventTime = DateTimeOffset.Parse(eventTimeStr); }
                catch { }
            }
            if (!string.IsNullOrEmpty(createdAtStr))
            {
                try { entry.CreatedAt = DateTimeOffset.Parse(createdAtStr); }
                catch { }
            }

            entry.Uploaded = reader.GetValue("Uploaded", 0) != 0;

            // Parsed values are copied key by key into the entry's own dictionaries, overwriting
            // any keys with the same name.
            var bizFieldsStr = reader.GetJsonValue<Dictionary<string, string>>("BizFields", null, _jsonSerializerSettings);
            if (bizFieldsStr != null)
            {
                foreach (var kv in bizFieldsStr)
                {
                    entry.BizFields[kv.Key] = kv.Value;
                }
            }

            var localFieldsStr = reader.GetJsonValue<Dictionary<string, string>>("LocalFields", null, _jsonSerializerSettings);
            if (localFieldsStr != null)
            {
                foreach (var kv in localFieldsStr)
                {
                    entry.LocalFields[kv.Key] = kv.Value;
                }
            }
            
            // Uploaded and UploadForbidden are stored as 0 or 1 and any nonzero value reads as
            // true.
            entry.FailCount = reader.GetValue("FailCount", 0);
            entry.UploadForbidden = reader.GetValue("UploadForbidden", 0) != 0;

            return entry;
        }

        /// <summary>
        /// Walks the exception and all its inner exceptions, so a JSON error wrapped by another
        /// layer is still found.
        /// </summary>
        private static bool IsJsonParseException(Exception ex)
        {
            while (ex != null)
            {
                if (ex is JsonReaderException || ex is JsonSerializationException)
                {
                    return true;
                }

                ex = ex.InnerException;
            }

            return false;
        }

        /// <summary>
        /// Ensures a table's schema at most once per process per name, ignoring case.
        /// </summary>
        private static void EnsureTableSchema(string tableName)
        {
            if (string.IsNullOrWhiteSpace(tableName))
            {
                return;
            }

            lock (_schemaLock)
            {
                // The check and the creation both run under the lock, so two threads writing a new
                // day's first entries do not both run the schema step.
                if (_ensuredTables.Contains(tableName))
                {
                    return;
                }

                // The name is added only after the schema step succeeds, so a failure is tried
                // again on the next write.
                EnsureSchema(_connectionString, tableName);
                _ensuredTables.Add(tableName);
            }
        }

        /// <summary>
        /// Describes the schema for one table, which is the same for every day table.
        /// </summary>
        private static TableDefinition BuildTableDefinition(string tableName)
        {
            return new TableDefinition
            {
                Name = tableName,
                Columns = new List<ColumnDefinition>
                {
                    new ColumnDefinition
                    {
                        // UId is the integer primary key, so Add's INSERT OR IGNORE skips an
                        // existing UId and SaveOrUpdate's lookup finds at most one row.
                        Name = "UId",
                        Type = "INTEGER",
                        PrimaryKey = true,
                        NotNull = true,
                        DefaultValue = "0"
                    },
                    new ColumnDefinition { Name = "Account", Type = "TEXT", DefaultValue = "''"},
                    new ColumnDefinition { Name = "UserId", Type = "TEXT", DefaultValue = "''"},
                    new ColumnDefinition { Name = "DeviceId", Type = "TEXT", DefaultValue = "''"},
                    new ColumnDefinition { Name = "DeviceName", Type = "TEXT", DefaultValue = "''"},
                    new ColumnDefinition { Name = "TraceId", Type = "TEXT", DefaultValue = "''"},
                    new ColumnDefinition { Name = "Event", Type = "TEXT", DefaultValue = "''"},
                    new ColumnDefinition { Name = "SubEvent", Type = "TEXT", DefaultValue = "''"},
                    new ColumnDefinition { Name = "EventTime", Type = "TEXT", DefaultValue = "'1970-01-01T00:00:00Z'"},
                    new ColumnDefinition { Name = "Message", Type = "TEXT", DefaultValue = "''"},
                    new ColumnDefinition { Name = "Version", Type = "TEXT", DefaultValue = "''"},
                    new ColumnDefinition { Name = "Uploaded", Type = "INTEGER", DefaultValue = "0"},
                    new ColumnDefinition { Name = "CreatedAt", Type = "TEXT", DefaultValue = "'1970-01-01T00:00:00Z'"},
                    new ColumnDefinition { Name = "BizFields", Type = "TEXT", DefaultValue = "'{}'"},
                    new ColumnDefinition { Name = "LocalFields", Type = "TEXT", DefaultValue = "'{}'"},
                    new ColumnDefinition { Name = "FailCount", Type = "INTEGER", DefaultValue = "0"},
                    new ColumnDefinition { Name = "UploadForbidden", Type = "INTEGER", DefaultValue = "0"}
                },
                Indexes = new List<IndexDefinition>
                {
                    new IndexDefinition { Unique = false, Columns = new List<string> { "CreatedAt" } },
                    new IndexDefinition { Unique = false, Columns = new List<string> { "Uploaded" } },
                    new IndexDefinition { Unique = false, Columns = new List<string> { "UploadForbidden" } }
                }
            };
        }

        /// <summary>
        /// Fills the pending list from the database once, under the lock, so concurrent first
        /// callers wait and then see the finished list.
        /// </summary>
        private static void EnsurePendingTablesInitialized(SQLiteConnection conn, int maxFail)
        {
            lock (_pendingTableLock)
            {
                if (_pendingTablesInitialized)
                {
                    return;
                }

                _pendingTables.Clear();
                // Day tables are taken by name alone, without checking for pending rows; empty
                // ones are removed later by GetNextPendingTable.
                _pendingTables.AddRange(LoadLatestDayTables(conn));
                // Unlike day tables, legacy is added only when it has uploadable rows at this
                // point.
                AppendLegacyTableIfNeeded(conn, _pendingTables, maxFail);
                // After sorting, today's table comes first, then newer days, then legacy last.
                SortPendingTables(_pendingTables);
                // Set together with the list, so a refresh uses the same limit the list was built
                // with.
                _currentMaxFail = maxFail;
                _pendingTablesInitialized = true;
            }
        }

        /// <summary>
        /// Returns up to three names with the day prefix, sorted by name in descending order;
        /// because the date part is yyyyMMdd, this gives the newest days first.
        /// </summary>
        private static List<string> LoadLatestDayTables(SQLiteConnection conn)
        {
            var tableNames = new List<string>();
            using (var cmd = conn.CreateCommand())
            {
                // The LIMIT takes its value from a constant, not from input.
                cmd.CommandText = $@"SELECT name
                                    FROM sqlite_master
                                    WHERE type='table' AND name LIKE @tablePrefix
                                    ORDER BY name DESC
                                    LIMIT {MaxPendingTableCount};";
                cmd.Parameters.AddWithValue("@tablePrefix", TableNamePrefix + "%");

                using (var reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        string tableName = reader.IsDBNull(0) ? null : Convert.ToString(reader.GetValue(0));
                        if (!string.IsNullOrWhiteSpace(tableName))
                        {
                            tableNames.Add(tableName);
                        }
                    }
                }
            }

            return tableNames;
        }

        /// <summary>
        /// Returns every day table whose parsed date is before cutoffDate, oldest first.
        /// </summary>
        private static List<string> LoadExpiredDayTables(SQLiteConnection conn, DateTime cutoffDate)
        {
            var expiredTables = new List<string>();

            using (var cmd = conn.CreateCommand())
            {
                cmd.CommandText = @"SELECT name
                                    FROM sqlite_master
                                    WHERE type='table' AND name LIKE @tablePrefix
                                    ORDER BY name ASC;";
                cmd.Parameters.AddWithValue("@tablePrefix", TableNamePrefix + "%");

                using (var reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        string tableName = reader.IsDBNull(0) ? null : Convert.ToString(reader.GetValue(0));
                        DateTime tableDate;
                        // In LIKE the underscore matches any single character, so names are
                        // checked again here; anything that is not the prefix plus a valid
                        // eight-digit date is skipped.
                        if (!TryParseDayTableDate(tableName, out tableDate))
                        {
                            continue;
                        }

                        if (tableDate < cutoffDate)
                        {
                            expiredTables.Add(tableName);
                        }
                    }
                }
            }

            return expiredTables;
        }

        /// <summary>
        /// Appends the legacy table to the list when it exists, has uploadable rows and is not
        /// already present.
        /// </summary>
        private static void AppendLegacyTableIfNeeded(SQLiteConnection conn, List<string> tableNames, int maxFail)
        {
            if (tableNames == null)
            {
                return;
            }

            if (!TableExists(conn, LegacyTableName))
            {
                return;
            }

            // An existing but drained legacy table stays out of the list.
            if (!HasUploadableRows(conn, LegacyTableName, maxFail))
            {
                return;
            }

            // Guards against adding the legacy name twice; the comparison ignores case.
            for (int i = 0; i < tableNames.Count; i++)
            {
                if (string.Equals(tableNames[i], LegacyTableName, StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }
            }

            tableNames.Add(LegacyTableName);
        }

        /// <summary>
        /// Returns a copy so callers can iterate and call RemovePendingTable without changing the
        /// list they are reading.
        /// </summary>
        private static List<string> GetPendingTableSnapshot()
        {
            lock (_pendingTableLock)
            {
                return new List<string>(_pendingTables);
            }
        }

        /// <summary>
        /// Adds a freshly written table to the pending list when the written row is still
        /// uploadable.
        /// </summary>
        private static void RegisterPendingTableAfterWrite(string tableName, TraceLogEntry entry)
        {
            // Rows written as already uploaded or forbidden never make a table pending.
            if (entry == null || entry.Uploaded || entry.UploadForbidden)
            {
                return;
            }

            lock (_pendingTableLock)
            {
                // Before the first GetNextPendingTable call, nothing is recorded here; the initial
                // load reads sqlite_master and picks up the table then.
                if (!_pendingTablesInitialized)
                {
                    return;
                }

                // The sort runs again even when the name is already listed, because a day change
                // can move a table into or out of first place.
                if (ContainsPendingTable(tableName))
                {
                    SortPendingTables(_pendingTables);
                    return;
                }

                _pendingTables.Add(tableName);
                SortPendingTables(_pendingTables);
                // After adding, the oldest day table beyond the cap of three is dropped from the
                // list; its rows stay in the database.
                TrimPendingTables();
            }
        }

        /// <summary>
        /// Removes a table from the pending list once it is gone or has no uploadable rows left.
        /// </summary>
        private static void RefreshPendingTable(SQLiteConnection conn, string tableName)
        {
            // Today's table is never removed by a refresh, even when it has been fully drained.
            if (string.IsNullOrWhiteSpace(tableName) || IsTodayTable(tableName))
            {
                return;
            }

            // Uses the last limit stored by a public call, because ExecuteTableUpdate has no
            // maxFail parameter.
            int maxFail = GetCurrentMaxFail();
            if (!TableExists(conn, tableName) || !HasUploadableRows(conn, tableName, maxFail))
            {
                RemovePendingTable(tableName);
            }
        }

        /// <summary>
        /// Removes every case-insensitive match of the name.
        /// </summary>
        private static void RemovePendingTable(string tableName)
        {
            if (string.IsNullOrWhiteSpace(tableName))
            {
                return;
            }

            lock (_pendingTableLock)
            {
                // Iterates backward so that RemoveAt does not shift entries that have not been
                // checked yet.
                for (int i = _pendingTables.Count - 1; i >= 0; i--)
                {
                    if (string.Equals(_pendingTables[i], tableName, StringComparison.OrdinalIgnoreCase))
                    {
                        _pendingTables.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// After a drop, clears the name from both caches so that a later write for that date
        /// recreates the table's schema.
        /// </summary>
        private static void UnregisterDroppedTable(string tableName)
        {
            RemovePendingTable(tableName);

            lock (_schemaLock)
            {
                // Each cache is changed under its own lock; the two locks are never held at the
                // same time here.
                _ensuredTables.Remove(tableName);
            }
        }

        /// <summary>
        /// Counts rows with the same filter as QueryPending; a blank name or missing table counts
        /// as none.
        /// </summary>
        private static bool HasUploadableRows(SQLiteConnection conn, string tableName, int maxFail)
        {
            if (string.IsNullOrWhiteSpace(tableName) || !TableExists(conn, tableName))
            {
                return false;
            }

            using (var cmd = conn.CreateCommand())
            {
                cmd.CommandText = $"SELECT COUNT(1) FROM {tableName} WHERE Uploaded = 0 AND UploadForbidden = 0 AND FailCount <= @maxFail;";
                cmd.Parameters.AddWithValue("@maxFail", maxFail);
                return Convert.ToInt32(cmd.ExecuteScalar()) > 0;
            }
        }

        /// <summary>
        /// Looks the name up in sqlite_master, the SQLite catalog of schema objects.
        /// </summary>
        private static bool TableExists(SQLiteConnection conn, string tableName)
        {
            using (var cmd = conn.CreateCommand())
            {
                cmd.CommandText = "SELECT COUNT(1) FROM sqlite_master WHERE type='table' AND name=@tableName;";
                cmd.Parameters.AddWithValue("@tableName", tableName);
                return Convert.ToInt32(cmd.ExecuteScalar()) > 0;
            }
        }

        private static bool HasColumn(SQLiteConnection conn, string tableName, string columnName)
        {
            if (conn == null || string.IsNullOrWhiteSpace(tableName) || string.IsNullOrWhiteSpace(columnName))
            {
                return false;
            }

            using (var cmd = conn.CreateCommand())
            {
                cmd.CommandText = $"PRAGMA table_info({tableName});";
                using (var reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        string name = reader.GetValue<string>("name", null);
                        if (string.Equals(name, columnName, StringComparison.OrdinalIgnoreCase))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Succeeds only for the prefix followed by exactly eight characters that parse as
        /// yyyyMMdd; the legacy name and other variants fail.
        /// </summary>
        private static bool TryParseDayTableDate(string tableName, out DateTime tableDate)
        {
            tableDate = DateTime.MinValue;

            if (string.IsNullOrWhiteSpace(tableName))
            {
                return false;
            }

            // The prefix is 10 characters, so only 18-character names get further checks.
            if (tableName.Length != TableNamePrefix.Length + 8)
            {
                return false;
            }

            if (!tableName.StartsWith(TableNamePrefix, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            // The eight characters after the prefix must parse exactly with the yyyyMMdd format.
            string datePart = tableName.Substring(TableNamePrefix.Length, 8);
            return DateTime.TryParseExact(datePart, "yyyyMMdd", null, DateTimeStyles.None, out tableDate);
        }

        private static string BuildIdParameters(SQLiteCommand cmd, List<long> idList)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < idList.Count; i++)
            {
                if (i > 0)
                {
                    sb.Append(",");
                }

                sb.Append("@p");
                sb.Append(i);
                cmd.Parameters.AddWithValue("@p" + i, idList[i]);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Converts to local time before formatting, matching GetTodayTableName, which also uses
        /// the local date.
        /// </summary>
        private static string GetTableName(DateTimeOffset createdAt)
        {
            return TableNamePrefix + createdAt.ToLocalTime().ToString("yyyyMMdd");
        }

        /// <summary>
        /// Based on the local clock, so the result changes at local midnight and today's table
        /// changes with it.
        /// </summary>
        private static string GetTodayTableName()
        {
            return TableNamePrefix + DateTime.Now.ToString("yyyyMMdd");
        }

        /// <summary>
        /// The check is made at call time, so a table counted as today's before midnight stops
        /// counting as today's after it.
        /// </summary>
        private static bool IsTodayTable(string tableName)
        {
            return string.Equals(tableName, GetTodayTableName(), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The sort order depends on the current date because ComparePendingTable checks for
        /// today's table.
        /// </summary>
        private static void SortPendingTables(List<string> tableNames)
        {
            tableNames.Sort((x, y) => ComparePendingTable(x, y));
        }

        /// <summary>
        /// Removes day tables from the end of the sorted list until at most three remain, never
        /// touching the legacy table.
        /// </summary>
        private static void TrimPendingTables()
        {
            while (CountDayTables(_pendingTables) > MaxPendingTableCount)
            {
                // The list must already be sorted, so the removed entry is the oldest day table
                // that is not today's.
                RemoveLowestPriorityDayTable(_pendingTables);
            }
        }

        /// <summary>
        /// Reads _pendingTables without taking a lock, so callers must already hold
        /// _pendingTableLock.
        /// </summary>
        private static bool ContainsPendingTable(string tableName)
        {
            for (int i = 0; i < _pendingTables.Count; i++)
            {
                if (string.Equals(_pendingTables[i], tableName, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Orders by three rules: legacy last, today first, then by name in descending order so
        /// that newer dates come first. For example, today, yesterday and legacy sort as today,
        /// yesterday, legacy.
        /// </summary>
        private static int ComparePendingTable(string x, string y)
        {
            bool xIsLegacy = IsLegacyTable(x);
            bool yIsLegacy = IsLegacyTable(y);
            if (xIsLegacy && !yIsLegacy)
            {
                return 1;
            }
            if (!xIsLegacy && yIsLegacy)
            {
                return -1;
            }

            // Reached only when neither name, or both names, are legacy.
            bool xIsToday = IsTodayTable(x);
            bool yIsToday = IsTodayTable(y);
            if (xIsToday && !yIsToday)
            {
                return -1;
            }
            if (!xIsToday && yIsToday)
            {
                return 1;
            }

            // The arguments are swapped to sort in descending order; for yyyyMMdd names this puts
            // later dates first.
            return string.Compare(y, x, StringComparison.OrdinalIgnoreCase);
        }

        private static bool IsLegacyTable(string tableName)
        {
            return string.Equals(tableName, LegacyTableName, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Counts the entries that are not the legacy name, which is what the cap of three applies
        /// to.
        /// </summary>
        private static int CountDayTables(List<string> tableNames)
        {
            if (tableNames == null)
            {
                return 0;
            }

            int count = 0;
            for (int i = 0; i < tableNames.Count; i++)
            {
                if (!IsLegacyTable(tableNames[i]))
                {
                    count++;
                }
            }

            return count;
        }

        /// <summary>
        /// Removes the last entry that is not legacy; with the list sorted, that is the oldest day
        /// table.
        /// </summary>
        private static void RemoveLowestPriorityDayTable(List<string> tableNames)
        {
            if (tableNames == null || tableNames.Count <= 0)
            {
                return;
            }

            // The scan from the end skips over the legacy entry, which always sorts last.
            for (int i = tableNames.Count - 1; i >= 0; i--)
            {
                if (!IsLegacyTable(tableNames[i]))
                {
                    tableNames.RemoveAt(i);
                    return;
                }
            }
        }

        /// <summary>
        /// Written under the pending-list lock so that refreshes on other threads read the latest
        /// value.
        /// </summary>
        private static void UpdateCurrentMaxFail(int maxFail)
        {
            lock (_pendingTableLock)
            {
                _currentMaxFail = maxFail;
            }
        }

        /// <summary>
        /// Returns the limit most recently stored by a public call.
        /// </summary>
        private static int GetCurrentMaxFail()
        {
            lock (_pendingTableLock)
            {
                return _currentMaxFail;
            }
        }
    }
}
