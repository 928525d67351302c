/*
 * Stores HTTP log records in a local SQLite database in the application's PosDB folder. The static
 * constructor runs once per process before the first instance is used. It creates the folder, the
 * database file and the http_log table with its timestamp index, and fixes the connection string.
 * Insert then opens a fresh connection per record and writes every HttpLogRecord property as a
 * named parameter, so values never become part of the SQL text. HttpLogRecord is the plain row
 * shape filled by the logging helper.
 */
using System;
using System.Data.Common;
using System.Data.SQLite;
using System.IO;

namespace PeltaLin.Infrastructure.Net.Http.Logging
{
    internal sealed class HttpLogRepository
    {
        private const string DbFolderName = "PosDB";
        private const string DbFileName = "httplog.db";
        private const string TableName = "http_log";

        private static readonly string _dbPath;
        private static readonly string _connectionString;

        static HttpLogRepository()
        {
            var baseDir = AppDomain.CurrentDomain.BaseDirectory;
            var dbDir = Path.Combine(baseDir, DbFolderName);
            _dbPath = Path.Combine(dbDir, DbFileName);
            // CreateDirectory returns without error when the folder already exists, so repeated
            // starts reuse it.
            Directory.CreateDirectory(dbDir);

            if (!File.Exists(_dbPath))
            {
                // The file is created only when absent, so an existing database and its rows are
                // kept.
                SQLiteConnection.CreateFile(_dbPath);
            }

            var builder = new SQLiteConnectionStringBuilder
            {
                DataSource = _dbPath,
                ForeignKeys = false
            };
            _connectionString = builder.ToString();

            // An exception anywhere in this constructor surfaces as TypeInitializationException
            // and leaves the type unusable for the rest of the process, so every later Insert
            // fails as well.
            EnsureSchema();
        }

        private static void EnsureSchema()
        {
            using (var conn = new SQLiteConnection(_connectionString))
            {
                conn.Open();
                using (var cmd = conn.CreateCommand())
                {
                    // IF NOT EXISTS leaves an existing table as it is, so a column added here does
                    // not appear in a database file that already has the table, and Insert would
                    // then fail on it.
                    cmd.CommandText = string.Format(@"
CREATE TABLE IF NOT EXISTS {0} (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    ts TEXT,
    method TEXT,
    schemeHost TEXT,
    path TEXT,
    url TEXT,
    requestEncoding TEXT,
    proxy TEXT,
    reqHeaders TEXT,
    reqBody TEXT,
    reqLen INTEGER,
    statusCode INTEGER,
    statusDesc TEXT,
    contentEncoding TEXT,
    respHeaders TEXT,
    respBody TEXT,
    respLen INTEGER,
    durationMs INTEGER,
    exceptionType TEXT,
    exceptionMessage TEXT,
    webStatus TEXT,
    retryIndex INTEGER,
    domainIdx INTEGER
);", TableName);
                    cmd.ExecuteNonQuery();
                }

                // optional: index on ts
                using (var cmd = conn.CreateCommand())
                {
                    // The index name is built from the table name, giving idx_http_log_ts, and a
                    // failure to create it is ignored because inserts work without it.
                    cmd.CommandText = string.Format("CREATE INDEX IF NOT EXISTS idx_{0}_ts ON {0}(ts);", TableName);
                    try { cmd.ExecuteNonQuery(); } catch { /* ignore */ }
                }
            }
        }

        internal void Insert(HttpLogRecord rec)
        {
            using (var conn = new SQLiteConnection(_connectionString))
            {
                conn.Open();
                using (var cmd = conn.CreateCommand())
                {
                    // The column list and the VALUES list pair up by position, while each value is
                    // bound by name below. Adding a field therefore means adding it to both lists,
                    // to the schema and as an AddWithValue call.
                    cmd.CommandText = string.Format(@"
INSERT INTO {0} 
(ts,  method, schemeHost, path, url, requestEncoding, proxy, reqHeaders, reqBody, reqLen, statusCode, statusDesc, contentEncoding, respHeaders, respBody, respLen, durationMs, exceptionType, exceptionMessage, webStatus, retryIndex, domainIdx)
VALUES
(@ts, @method, @schemeHost, @path, @url, @requestEncoding, @proxy, @reqHeaders, @reqBody, @reqLen, @statusCode, @statusDesc, @contentEncoding, @respHeaders, @respBody, @respLen, @durationMs, @exceptionType, @exceptionMessage, @webStatus, @retryIndex, @domainIdx);", TableName);

                    // The round-trip "o" format gives ISO 8601 text. Because Timestamp comes from
                    // UtcNow, every row carries the same +00:00 offset, so the ts text sorts in
                    // time order.
                    cmd.Parameters.AddWithValue("@ts", rec.Timestamp.ToString("o"));
                    cmd.Parameters.AddWithValue("@method", rec.Method ?? string.Empty);
                    cmd.Parameters.AddWithValue("@schemeHost", rec.SchemeHost ?? string.Empty);
                    cmd.Parameters.AddWithValue("@path", rec.Path ?? string.Empty);
                    cmd.Parameters.AddWithValue("@url", rec.Url ?? string.Empty);
                    cmd.Parameters.AddWithValue("@requestEncoding", rec.RequestEncoding ?? string.Empty);
                    cmd.Parameters.AddWithValue("@proxy", rec.Proxy ?? string.Empty);
                    cmd.Parameters.AddWithValue("@reqHeaders", rec.RequestHeadersJson ?? string.Empty);
                    cmd.Parameters.AddWithValue("@reqBody", rec.RequestBody ?? string.Empty);
                    // Integer fields are bound as they are, and every string field swaps null for
                    // an empty string, so this method never writes NULL into a text column.
                    cmd.Parameters.AddWithValue("@reqLen", rec.RequestLength);
                    cmd.Parameters.AddWithValue("@statusCode", rec.StatusCode);
                    cmd.Parameters.AddWithValue("@statusDesc", rec.StatusDescription ?? string.Empty);
                    cmd.Parameters.AddWithValue("@contentEncoding", rec.ContentEncoding ?? string.Empty);
                    cmd.Parameters.AddWithValue("@respHeaders", rec.ResponseHeadersJson ?? string.Empty);
                    cmd.Parameters.AddWithValue("@respBody", rec.ResponseBody ?? string.Empty);
                    cmd.Parameters.AddWithValue("@respLen", rec.ResponseLength);
                    cmd.Parameters.AddWithValue("@durationMs", rec.DurationMs);
                    cmd.Parameters.AddWithValue("@exceptionType", rec.ExceptionType ?? string.Empty);
                    cmd.Parameters.AddWithValue("@exceptionMessage", rec.ExceptionMessage ?? string.Empty);
                    cmd.Parameters.AddWithValue("@webStatus", rec.WebStatus ?? string.Empty);
                    cmd.Parameters.AddWithValue("@retryIndex", rec.RetryIndex);
                    cmd.Parameters.AddWithValue("@domainIdx", rec.DomainIdx);

                    cmd.ExecuteNonQuery();
                }
            }
        }
    }

    /// <summary>
    /// Row shape for http_log, where each property maps to one column and the header maps are kept
    /// as JSON text.
    /// </summary>
    internal sealed class HttpLogRecord
    {
        public DateTimeOffset Timestamp { get; set; }
        public string Method { get; set; }
        public string SchemeHost { get; set; }
        public string Path { get; set; }
        public string Url { get; set; }
        public string RequestEncoding { get; set; }
        public string Proxy { get; set; }
        public string RequestHeadersJson { get; set; }
        public string RequestBody { get; set; }
        public int RequestLength { get; set; }
        public int StatusCode { get; set; }
        public string StatusDescription { get; set; }
        public string ContentEncoding { get; set; }
        public string ResponseHeadersJson { get; set; }
        public string ResponseBody { get; set; }
        public int ResponseLength { get; set; }
        public int DurationMs { get; set; }
        public string ExceptionType { get; set; }
        public string ExceptionMessage { get; set; }
        public string WebStatus { get; set; }
        public int RetryIndex { get; set; }
        public int DomainIdx { get; set; }
    }
}
