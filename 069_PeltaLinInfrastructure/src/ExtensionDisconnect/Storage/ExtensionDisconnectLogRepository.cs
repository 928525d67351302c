/*
 * Stores disconnect log rows in one SQLite table and opens a new connection for every call. The
 * static constructor and each instance constructor create the folder, the file, the table and
 * three indexes when they are missing, so every later call can assume the schema exists. Times are
 * written as round-trip text and compared as strings in range filters, so ordering follows time
 * only while the stored values share one DateTime kind and offset. Page and count queries build
 * their filters through one helper that adds its parameters to the command it is given.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using System.Text;
using PeltaLin.Infrastructure.ExtensionDisconnect.Models;

namespace PeltaLin.Infrastructure.ExtensionDisconnect.Storage
{
    // SQLite access layer for extension disconnect logs.
    // Business rules stay outside; this layer only owns persistence.
    public sealed class ExtensionDisconnectLogRepository
    {
        /// <summary>
        /// TableName is used only when creating indexes; every other SQL statement spells the table
        /// name out itself.
        /// </summary>
        private const string DbFolderName = "PosDB";
        private const string DbFileName = "extensiondisconnectlog.db";
        private const string TableName = "extension_disconnect_log";
        private static readonly string DefaultDbPath = BuildDefaultDbPath();
        /// <summary>
        /// Declared after DefaultDbPath on purpose: static fields initialize in text order, and
        /// this one reads that path.
        /// </summary>
        private static readonly string DefaultConnectionString = BuildConnectionString(DefaultDbPath);
        private readonly string _dbPath;
        private readonly string _connectionString;

        /// <summary>
        /// Runs once per AppDomain before first use; if schema creation throws, the type cannot be
        /// used afterwards.
        /// </summary>
        static ExtensionDisconnectLogRepository()
        {
            EnsureSchema(DefaultDbPath, DefaultConnectionString);
        }

        public ExtensionDisconnectLogRepository()
            : this(DefaultDbPath)
        {
        }

        public ExtensionDisconnectLogRepository(string dbPath)
        {
            // A null or blank path falls back to the default; the case-insensitive match reuses
            // the cached connection string.
            _dbPath = string.IsNullOrWhiteSpace(dbPath) ? DefaultDbPath : dbPath;
            _connectionString = string.Equals(_dbPath, DefaultDbPath, StringComparison.OrdinalIgnoreCase)
                ? DefaultConnectionString
                : BuildConnectionString(_dbPath);
            // Runs even for the default path, where the static constructor already did it; every
            // statement is IF NOT EXISTS, so the repeat is harmless.
            EnsureSchema(_dbPath, _connectionString);
        }

        public void Insert(ExtensionDisconnectLogRecord record)
        {
            if (record == null)
            {
                throw new ArgumentNullException("record");
            }

            using (var connection = new SQLiteConnection(_connectionString))
            {
                connection.Open();
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = @"
INSERT INTO extension_disconnect_log
(session_id, user_id, device_id, device_name, host_address, host_port, platform, client_version, connected_at, disconnected_at, last_heartbeat_at, duration_seconds, disconnect_type, disconnect_reason, is_abnormal, created_at, extra_json)
VALUES
(@session_id, @user_id, @device_id, @device_name, @host_address, @host_port, @platform, @client_version, @connected_at, @disconnected_at, @last_heartbeat_at, @duration_seconds, @disconnect_type, @disconnect_reason, @is_abnormal, @created_at, @extra_json);";
                    command.Parameters.AddWithValue("@session_id", record.SessionId ?? string.Empty);
                    command.Parameters.AddWithValue("@user_id", record.UserId);
                    command.Parameters.AddWithValue("@device_id", record.DeviceId ?? string.Empty);
                    command.Parameters.AddWithValue("@device_name", record.DeviceName ?? string.Empty);
                    command.Parameters.AddWithValue("@host_address", record.HostAddress ?? string.Empty);
                    command.Parameters.AddWithValue("@host_port", record.HostPort);
                    command.Parameters.AddWithValue("@platform", record.Platform);
                    command.Parameters.AddWithValue("@client_version", record.ClientVersion ?? string.Empty);
                    command.Parameters.AddWithValue("@connected_at", ToDbTime(record.ConnectedAt));
                    command.Parameters.AddWithValue("@disconnected_at", ToDbTime(record.DisconnectedAt));
                    // A missing heartbeat is bound as DBNull so the column holds NULL.
                    command.Parameters.AddWithValue("@last_heartbeat_at", record.LastHeartbeatAt.HasValue ? (object)ToDbTime(record.LastHeartbeatAt.Value) : DBNull.Value);
                    command.Parameters.AddWithValue("@duration_seconds", record.DurationSeconds);
                    command.Parameters.AddWithValue("@disconnect_type", (int)record.DisconnectType);
                    command.Parameters.AddWithValue("@disconnect_reason", record.DisconnectReason ?? string.Empty);
                    command.Parameters.AddWithValue("@is_abnormal", record.IsAbnormal ? 1 : 0);
                    command.Parameters.AddWithValue("@created_at", ToDbTime(record.CreatedAt));
                    // A null value is stored as empty text here, although the service has already
                    // replaced blanks with an empty JSON object.
                    command.Parameters.AddWithValue("@extra_json", record.ExtraJson ?? string.Empty);
                    command.ExecuteNonQuery();

                    // last_insert_rowid is tracked per connection, so it must run on this
                    // connection before it is disposed; the parameters bound earlier stay attached
                    // but are not referenced.
                    command.CommandText = "SELECT last_insert_rowid();";
                    record.Id = Convert.ToInt64(command.ExecuteScalar(), CultureInfo.InvariantCulture);
                }
            }
        }

        /// <summary>
        /// The window is half-open: rows at begin are counted, rows at end are not.
        /// </summary>
        public ExtensionDisconnectSummary GetSummary(int userId, DateTime begin, DateTime end)
        {
            var summary = new ExtensionDisconnectSummary();

            using (var connection = new SQLiteConnection(_connectionString))
            {
                connection.Open();
                using (var command = connection.CreateCommand())
                {
                    // With no matching rows COUNT gives 0, SUM gives NULL and is turned into 0 by
                    // COALESCE, and MAX gives NULL.
                    command.CommandText = @"
SELECT
    COUNT(1),
    COALESCE(SUM(CASE WHEN is_abnormal = 1 THEN 1 ELSE 0 END), 0),
    MAX(disconnected_at)
FROM extension_disconnect_log
WHERE user_id = @user_id
  AND disconnected_at >= @begin
  AND disconnected_at < @end;";
                    command.Parameters.AddWithValue("@user_id", userId);
                    command.Parameters.AddWithValue("@begin", ToDbTime(begin));
                    command.Parameters.AddWithValue("@end", ToDbTime(end));

                    using (var reader = command.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            summary.TodayDisconnectCount = Convert.ToInt32(reader.GetValue(0), CultureInfo.InvariantCulture);
                            summary.TodayAbnormalCount = Convert.ToInt32(reader.GetValue(1), CultureInfo.InvariantCulture);
                            // A NULL maximum leaves LatestDisconnectAt null; the text is otherwise
                            // parsed back into a DateTime.
                            summary.LatestDisconnectAt = ParseNullableTime(reader.IsDBNull(2) ? null : reader.GetString(2));
                        }
                    }
                }

                using (var command = connection.CreateCommand())
                {
                    // A second query finds the device of the latest row; when several rows share
                    // that time, which one is returned is not defined.
                    command.CommandText = @"
SELECT device_name
FROM extension_disconnect_log
WHERE user_id = @user_id
  AND disconnected_at >= @begin
  AND disconnected_at < @end
ORDER BY disconnected_at DESC
LIMIT 1;";
                    command.Parameters.AddWithValue("@user_id", userId);
                    command.Parameters.AddWithValue("@begin", ToDbTime(begin));
                    command.Parameters.AddWithValue("@end", ToDbTime(end));

                    var value = command.ExecuteScalar();
                    // No row yields null and a NULL column yields DBNull; both become an empty
                    // string.
                    summary.LatestDeviceName = value == null || value == DBNull.Value ? string.Empty : Convert.ToString(value, CultureInfo.InvariantCulture);
                }
            }

            return summary;
        }

        public IList<ExtensionDisconnectLogRecord> GetPage(ExtensionDisconnectQuery query, out int totalCount)
        {
            // Normalizes the query in place, so the caller's object may have its paging changed.
            query = NormalizeQuery(query);
            var records = new List<ExtensionDisconnectLogRecord>();

            using (var connection = new SQLiteConnection(_connectionString))
            {
                connection.Open();

                using (var command = connection.CreateCommand())
                {
                    // BuildWhereClause binds parameters to the command passed in, so each command
                    // must call it for itself, as the second command does below.
                    command.CommandText = "SELECT COUNT(1) FROM extension_disconnect_log" + BuildWhereClause(command, query) + ";";

                    // Counts every matching row regardless of paging, so callers can compute the
                    // number of pages.
                    totalCount = Convert.ToInt32(command.ExecuteScalar(), CultureInfo.InvariantCulture);
                }

                using (var command = connection.CreateCommand())
                {
                    var whereClause = BuildWhereClause(command, query);
                    command.CommandText = @"
SELECT
    id,
    session_id,
    user_id,
    device_id,
    device_name,
    host_address,
    host_port,
    platform,
    client_version,
    connected_at,
    disconnected_at,
    last_heartbeat_at,
    duration_seconds,
    disconnect_type,
    disconnect_reason,
    is_abnormal,
    created_at,
    extra_json
FROM extension_disconnect_log" + whereClause + @"
ORDER BY disconnected_at DESC
LIMIT @page_size OFFSET @offset;";

                    command.Parameters.AddWithValue("@page_size", query.PageSize);
                    // PageNum 3 with PageSize 20 skips 40 rows and returns rows 41 to 60 in
                    // newest-first order.
                    command.Parameters.AddWithValue("@offset", (query.PageNum - 1) * query.PageSize);

                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            records.Add(MapRecord(reader));
                        }
                    }
                }
            }

            return records;
        }

        public int GetAbnormalCountForToday(int userId)
        {
            // Local midnight to the next local midnight, filtered with the same half-open rule as
            // GetSummary.
            var begin = DateTime.Today;
            var end = begin.AddDays(1);

            using (var connection = new SQLiteConnection(_connectionString))
            {
                connection.Open();

                using (var command = connection.CreateCommand())
                {
                    command.CommandText = @"
SELECT COUNT(1)
FROM extension_disconnect_log
WHERE user_id = @user_id
  AND is_abnormal = 1
  AND disconnected_at >= @begin
  AND disconnected_at < @end;";
                    command.Parameters.AddWithValue("@user_id", userId);
                    command.Parameters.AddWithValue("@begin", ToDbTime(begin));
                    command.Parameters.AddWithValue("@end", ToDbTime(end));
                    return Convert.ToInt32(command.ExecuteScalar(), CultureInfo.InvariantCulture);
                }
            }
        }

        private static string BuildDefaultDbPath()
        {
            // The database sits in a PosDB folder under the application's base directory.
            var baseDir = AppDomain.CurrentDomain.BaseDirectory;
            return Path.Combine(baseDir, DbFolderName, DbFileName);
        }

        private static string BuildConnectionString(string dbPath)
        {
            // Foreign key enforcement is switched off for every connection built from this string.
            var builder = new SQLiteConnectionStringBuilder
            {
                DataSource = dbPath,
                ForeignKeys = false
            };

            return builder.ToString();
        }

        private static void EnsureSchema(string dbPath, string connectionString)
        {
            // A bare file name has no directory part, so nothing is created and the file lands in
            // the process working directory.
            var dirPath = Path.GetDirectoryName(dbPath);
            if (!string.IsNullOrWhiteSpace(dirPath))
            {
                Directory.CreateDirectory(dirPath);
            }

            if (!File.Exists(dbPath))
            {
                // Creates an empty file; the table is added by the statement below.
                SQLiteConnection.CreateFile(dbPath);
            }

            using (var connection = new SQLiteConnection(connectionString))
            {
                connection.Open();

                using (var command = connection.CreateCommand())
                {
                    // AUTOINCREMENT stops SQLite from reusing ids of deleted rows; times are kept
                    // as TEXT in the round-trip format.
                    command.CommandText = @"
CREATE TABLE IF NOT EXISTS extension_disconnect_log (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    session_id TEXT,
    user_id INTEGER,
    device_id TEXT,
    device_name TEXT,
    host_address TEXT,
    host_port INTEGER,
    platform INTEGER,
    client_version TEXT,
    connected_at TEXT,
    disconnected_at TEXT,
    last_heartbeat_at TEXT,
    duration_seconds INTEGER,
    disconnect_type INTEGER,
    disconnect_reason TEXT,
    is_abnormal INTEGER,
    created_at TEXT,
    extra_json TEXT
);";
                    command.ExecuteNonQuery();
                }

                // The indexes cover the columns used for filtering and for the newest-first
                // ordering.
                CreateIndex(connection, "idx_extension_disconnect_disconnected_at", "disconnected_at");
                CreateIndex(connection, "idx_extension_disconnect_user_id", "user_id");
                CreateIndex(connection, "idx_extension_disconnect_device_id", "device_id");
            }
        }

        private static void CreateIndex(SQLiteConnection connection, string indexName, string columnName)
        {
            using (var command = connection.CreateCommand())
            {
                // Identifiers cannot be bound as SQL parameters, so they are formatted in; callers
                // pass only fixed names.
                command.CommandText = string.Format(
                    CultureInfo.InvariantCulture,
                    "CREATE INDEX IF NOT EXISTS {0} ON {1}({2});",
                    indexName,
                    TableName,
                    columnName);
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// A null query becomes one with no filters, which returns the first 20 rows across all
        /// users.
        /// </summary>
        private static ExtensionDisconnectQuery NormalizeQuery(ExtensionDisconnectQuery query)
        {
            if (query == null)
            {
                query = new ExtensionDisconnectQuery();
            }

            if (query.PageNum <= 0)
            {
                query.PageNum = 1;
            }

            if (query.PageSize <= 0)
            {
                query.PageSize = 20;
            }

            return query;
        }

        private static string BuildWhereClause(SQLiteCommand command, ExtensionDisconnectQuery query)
        {
            var whereClause = new StringBuilder();
            // The always-true start lets every filter append " AND ..." without tracking whether
            // it is the first condition.
            whereClause.Append(" WHERE 1 = 1");

            // A UserId of zero or less means the query covers all users.
            if (query.UserId > 0)
            {
                whereClause.Append(" AND user_id = @user_id");
                command.Parameters.AddWithValue("@user_id", query.UserId);
            }

            if (query.BeginTime.HasValue)
            {
                whereClause.Append(" AND disconnected_at >= @begin");
                command.Parameters.AddWithValue("@begin", ToDbTime(query.BeginTime.Value));
            }

            // The end bound is exclusive, matching the half-open windows used elsewhere in this
            // class.
            if (query.EndTime.HasValue)
            {
                whereClause.Append(" AND disconnected_at < @end");
                command.Parameters.AddWithValue("@end", ToDbTime(query.EndTime.Value));
            }

            if (query.DisconnectType.HasValue)
            {
                whereClause.Append(" AND disconnect_type = @disconnect_type");
                command.Parameters.AddWithValue("@disconnect_type", (int)query.DisconnectType.Value);
            }

            if (query.IsAbnormal.HasValue)
            {
                whereClause.Append(" AND is_abnormal = @is_abnormal");
                command.Parameters.AddWithValue("@is_abnormal", query.IsAbnormal.Value ? 1 : 0);
            }

            return whereClause.ToString();
        }

        /// <summary>
        /// Reads columns by name; a NULL in an integer column would make Convert throw, and rows
        /// written by Insert always supply those columns.
        /// </summary>
        private static ExtensionDisconnectLogRecord MapRecord(SQLiteDataReader reader)
        {
            return new ExtensionDisconnectLogRecord
            {
                Id = Convert.ToInt64(reader["id"], CultureInfo.InvariantCulture),
                SessionId = ConvertToString(reader["session_id"]),
                UserId = Convert.ToInt32(reader["user_id"], CultureInfo.InvariantCulture),
                DeviceId = ConvertToString(reader["device_id"]),
                DeviceName = ConvertToString(reader["device_name"]),
                HostAddress = ConvertToString(reader["host_address"]),
                HostPort = Convert.ToInt32(reader["host_port"], CultureInfo.InvariantCulture),
                Platform = Convert.ToInt32(reader["platform"], CultureInfo.InvariantCulture),
                ClientVersion = ConvertToString(reader["client_version"]),
                ConnectedAt = ParseTime(ConvertToString(reader["connected_at"])),
                DisconnectedAt = ParseTime(ConvertToString(reader["disconnected_at"])),
                LastHeartbeatAt = ParseNullableTime(ConvertToString(reader["last_heartbeat_at"])),
                DurationSeconds = Convert.ToInt32(reader["duration_seconds"], CultureInfo.InvariantCulture),
                DisconnectType = (ExtensionDisconnectType)Convert.ToInt32(reader["disconnect_type"], CultureInfo.InvariantCulture),
                DisconnectReason = ConvertToString(reader["disconnect_reason"]),
                IsAbnormal = Convert.ToInt32(reader["is_abnormal"], CultureInfo.InvariantCulture) == 1,
                CreatedAt = ParseTime(ConvertToString(reader["created_at"])),
                ExtraJson = ConvertToString(reader["extra_json"])
            };
        }

        private static string ToDbTime(DateTime value)
        {
            // The "o" format keeps the kind: UTC ends in Z, Local carries its offset, and
            // Unspecified has no suffix.
            return value.ToString("o", CultureInfo.InvariantCulture);
        }

        private static DateTime ParseTime(string value)
        {
            return ParseNullableTime(value) ?? DateTime.MinValue;
        }

        private static DateTime? ParseNullableTime(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return null;
            }

            DateTime parsed;
            // RoundtripKind restores the DateTime kind from that suffix, so a value read back has
            // the kind it was written with.
            if (DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out parsed))
            {
                return parsed;
            }

            return null;
        }

        private static string ConvertToString(object value)
        {
            // Null and DBNull both become an empty string, so mapped text fields are never null.
            return value == null || value == DBNull.Value ? string.Empty : Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
