/*
 * Stores message records and their display options as rows of one SQLite table and reads them back
 * as MessageItem objects. The static constructor builds the connection string from a database file
 * under the application's base directory and creates the table and indexes before any instance
 * method can run. Each public method hands a private Core method to
 * SQLitePersistenceHelper.ExecuteWithBusyRetry, and each Core method opens its own connection
 * inside that lambda. Writes go through AddParams, which flattens a MessageItem into named
 * parameters, and every read goes through Map, which rebuilds a MessageItem from a row by column
 * position. Timestamps are stored as UTC round-trip strings, so range filters and ordering compare
 * text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using PeltaLin.MsgFramework.Core.Models;
using PeltaLin.MsgFramework.Core.Interfaces;

namespace PeltaLin.MsgFramework.Infrastructure.Persistence
{
    /// <summary>
    /// SQLite implementation of message persistence (PosDB/msg.db).
    /// </summary>
    public class SQLiteMessageRepository : IMessageRepository
    {
        /// <summary>
        /// Set once by the static constructor and shared by every query; every connection in this
        /// class is opened with it.
        /// </summary>
        private static readonly string _connectionString;

        /// <summary>
        /// Runs once, before the first use of the class. The order matters: EnsureSchema reads
        /// _connectionString, so the field must be assigned first. If either step throws, the
        /// runtime reports a TypeInitializationException on this and every later use of the type.
        /// </summary>
        static SQLiteMessageRepository()
        {
            _connectionString = SQLitePersistenceHelper.InitializeDatabase(GetDefaultPath());
            EnsureSchema();
        }

        #region IMessageRepository Implementation

        public void Save(MessageItem item)
        {
            // SaveCore runs inside the helper's lambda, so any repeated call of that lambda opens
            // a fresh connection and rebuilds the command.
            SQLitePersistenceHelper.ExecuteWithBusyRetry(() => SaveCore(item));
        }

        private void SaveCore(MessageItem item)
        {
            using (var conn = SQLitePersistenceHelper.OpenConnection(_connectionString))
            using (var cmd = conn.CreateCommand())
            {
                // INSERT OR REPLACE keys on the Id primary key. A new Id adds a row. An existing
                // Id has its old row replaced wholesale by the new values, so Save also acts as an
                // upsert.
                cmd.CommandText = "INSERT OR REPLACE INTO MessageItems (Id, Type, SubType, Title, Body, CreatedAt, Priority, DelayUntil, State, TtsText, ShowToast, ShowPopup, PlayTts, SnoozeDelayMs, TtsPlayTimes, ToastDurationMs, ToastStyleName, NotificationViewStyleName, NotificationIcon, BusinessKey) VALUES (@Id,@Type,@SubType,@Title,@Body,@CreatedAt,@Priority,@DelayUntil,@State,@TtsText,@ShowToast,@ShowPopup,@PlayTts,@SnoozeDelayMs,@TtsPlayTimes,@ToastDurationMs,@ToastStyleName,@NotificationViewStyleName,@NotificationIcon,@BusinessKey)";
                AddParams(cmd, item);
                cmd.ExecuteNonQuery();
            }
        }

        public void Update(MessageItem item)
        {
            // Unlike Save, this never creates a row. An Id that is not in the table affects zero
            // rows, and since the ExecuteNonQuery result is ignored, that case passes silently.
            SQLitePersistenceHelper.ExecuteWithBusyRetry(() => UpdateCore(item));
        }

        private void UpdateCore(MessageItem item)
        {
            using (var conn = SQLitePersistenceHelper.OpenConnection(_connectionString))
            using (var cmd = conn.CreateCommand())
            {
                // Every column but Id is overwritten from the item, so a partly filled item clears
                // fields rather than leaving them as they were. AddParams supplies @Id for the
                // WHERE clause along with the SET values.
                cmd.CommandText = "UPDATE MessageItems SET Type=@Type, SubType=@SubType, Title=@Title, Body=@Body, CreatedAt=@CreatedAt, Priority=@Priority, DelayUntil=@DelayUntil, State=@State, TtsText=@TtsText, ShowToast=@ShowToast, ShowPopup=@ShowPopup, PlayTts=@PlayTts, SnoozeDelayMs=@SnoozeDelayMs, TtsPlayTimes=@TtsPlayTimes, ToastDurationMs=@ToastDurationMs, ToastStyleName=@ToastStyleName, NotificationViewStyleName=@NotificationViewStyleName, NotificationIcon=@NotificationIcon, BusinessKey=@BusinessKey WHERE Id=@Id";
                AddParams(cmd, item);
                cmd.ExecuteNonQuery();
            }
        }

        public MessageItem GetById(Guid id)
        {
            // Returns null when no row has the given Id.
            return SQLitePersistenceHelper.ExecuteWithBusyRetry(() => GetByIdCore(id));
        }

        private MessageItem GetByIdCore(Guid id)
        {
            using (var conn = SQLitePersistenceHelper.OpenConnection(_connectionString))
            using (var cmd = conn.CreateCommand())
            {
                cmd.CommandText = "SELECT Id, Type, SubType, Title, Body, CreatedAt, Priority, DelayUntil, State, TtsText, ShowToast, ShowPopup, PlayTts, SnoozeDelayMs, TtsPlayTimes, ToastDurationMs, ToastStyleName, NotificationViewStyleName, NotificationIcon, BusinessKey FROM MessageItems WHERE Id=@Id LIMIT 1";
                // The Id is matched as text, the same ToString form that AddParams writes, so
                // lookups depend on both sides using Guid's default format.
                cmd.Parameters.Add(new SQLiteParameter("@Id", id.ToString()));
                using (var r = cmd.ExecuteReader())
                {
                    // The column order in this SELECT must stay in step with the fixed indexes
                    // that Map reads.
                    if (r.Read()) return Map(r);
                    return null;
                }
            }
        }

        public IList<MessageItem> GetRecent(int limit)
        {
            // Returns the newest rows first, up to the given limit.
            return SQLitePersistenceHelper.ExecuteWithBusyRetry(() => GetRecentCore(limit));
        }

        private IList<MessageItem> GetRecentCore(int limit)
        {
            var list = new List<MessageItem>();
            using (var conn = SQLitePersistenceHelper.OpenConnection(_connectionString))
            using (var cmd = conn.CreateCommand())
            {
                cmd.CommandText = "SELECT Id, Type, SubType, Title, Body, CreatedAt, Priority, DelayUntil, State, TtsText, ShowToast, ShowPopup, PlayTts, SnoozeDelayMs, TtsPlayTimes, ToastDurationMs, ToastStyleName, NotificationViewStyleName, NotificationIcon, BusinessKey FROM MessageItems ORDER BY CreatedAt DESC LIMIT @Limit";
                // The limit goes straight to SQLite. A limit of 0 returns no rows, and a negative
                // limit means no upper bound in SQLite, so every row is returned.
                cmd.Parameters.Add(new SQLiteParameter("@Limit", limit));
                using (var r = cmd.ExecuteReader())
                { while (r.Read()) list.Add(Map(r)); }
            }
            return list;
        }

        public IList<MessageItem> GetByState(MessageState state)
        {
            return SQLitePersistenceHelper.ExecuteWithBusyRetry(() => GetByStateCore(state));
        }

        private IList<MessageItem> GetByStateCore(MessageState state)
        {
            var list = new List<MessageItem>();
            using (var conn = SQLitePersistenceHelper.OpenConnection(_connectionString))
            using (var cmd = conn.CreateCommand())
            {
                cmd.CommandText = "SELECT Id, Type, SubType, Title, Body, CreatedAt, Priority, DelayUntil, State, TtsText, ShowToast, ShowPopup, PlayTts, SnoozeDelayMs, TtsPlayTimes, ToastDurationMs, ToastStyleName, NotificationViewStyleName, NotificationIcon, BusinessKey FROM MessageItems WHERE State=@State ORDER BY CreatedAt DESC";
                // The enum is stored and compared as its integer value, matching the cast in
                // AddParams.
                cmd.Parameters.Add(new SQLiteParameter("@State", (int)state));
                using (var r = cmd.ExecuteReader())
                { while (r.Read()) list.Add(Map(r)); }
            }
            return list;
        }

        /// <summary>
        /// Any filter left null or empty is dropped, so passing all nulls and a limit of 0 returns
        /// the whole table, newest first.
        /// </summary>
        public IList<MessageItem> GetByFilters(DateTimeOffset? begin, DateTimeOffset? end, string type, string subType, MessageState? state, int limit)
        {
            return SQLitePersistenceHelper.ExecuteWithBusyRetry(() => GetByFiltersCore(begin, end, type, subType, state, limit));
        }

        private IList<MessageItem> GetByFiltersCore(DateTimeOffset? begin, DateTimeOffset? end, string type, string subType, MessageState? state, int limit)
        {
            var list = new List<MessageItem>();
            using (var conn = SQLitePersistenceHelper.OpenConnection(_connectionString))
            using (var cmd = conn.CreateCommand())
            {
                var sb = new System.Text.StringBuilder();
                // WHERE 1=1 lets each optional condition be appended with a leading AND, whatever
                // conditions come before it.
                sb.Append("SELECT Id, Type, SubType, Title, Body, CreatedAt, Priority, DelayUntil, State, TtsText, ShowToast, ShowPopup, PlayTts, SnoozeDelayMs, TtsPlayTimes, ToastDurationMs, ToastStyleName, NotificationViewStyleName, NotificationIcon, BusinessKey FROM MessageItems WHERE 1=1");
                if (begin.HasValue) sb.Append(" AND CreatedAt >= @Begin");
                // The range is half-open. Begin is inclusive and End is exclusive, so back-to-back
                // ranges never return the same row twice.
                if (end.HasValue) sb.Append(" AND CreatedAt < @End");
                if (!string.IsNullOrEmpty(type)) sb.Append(" AND Type = @Type");
                if (!string.IsNullOrEmpty(subType)) sb.Append(" AND SubType = @SubType");
                if (state.HasValue && state.Value != MessageState.All)
                {
                    if (state.Value == MessageState.Todo) sb.Append(" AND State IN (@S1,@S2,@S3)"); else sb.Append(" AND State = @State");
                }
                // A limit of 0 or less leaves out the LIMIT clause and returns every matching row,
                // which differs from GetRecent, where 0 returns nothing.
                sb.Append(" ORDER BY CreatedAt DESC"); if (limit > 0) sb.Append(" LIMIT @Limit");
                cmd.CommandText = sb.ToString();
                // Bounds are turned into UTC round-trip strings, the same shape AddParams stores.
                // That shape keeps a fixed width, so the text comparison in SQL follows time
                // order.
                if (begin.HasValue) cmd.Parameters.Add(new SQLiteParameter("@Begin", begin.Value.ToUniversalTime().ToString("o")));
                if (end.HasValue) cmd.Parameters.Add(new SQLiteParameter("@End", end.Value.ToUniversalTime().ToString("o")));
                if (!string.IsNullOrEmpty(type)) cmd.Parameters.Add(new SQLiteParameter("@Type", type));
                if (!string.IsNullOrEmpty(subType)) cmd.Parameters.Add(new SQLiteParameter("@SubType", subType));
                // The parameters added here must match the placeholders appended above, checked
                // under the same conditions. A placeholder with no bound value would be sent as
                // NULL and match nothing.
                if (state.HasValue && state.Value != MessageState.All)
                {
                    if (state.Value == MessageState.Todo)
                    { cmd.Parameters.Add(new SQLiteParameter("@S1", 2)); cmd.Parameters.Add(new SQLiteParameter("@S2", 3)); cmd.Parameters.Add(new SQLiteParameter("@S3", 5)); }
                    else cmd.Parameters.Add(new SQLiteParameter("@State", (int)state.Value));
                }
                if (limit > 0) cmd.Parameters.Add(new SQLiteParameter("@Limit", limit));
                using (var r = cmd.ExecuteReader())
                { while (r.Read()) list.Add(Map(r)); }
            }
            return list;
        }

        public IList<MessageItem> GetByFiltersPaged(DateTimeOffset? begin, DateTimeOffset? end, string type, string subType, MessageState? state, int pageNum, int pageSize, out int totalCount)
        {
            // Out parameters cannot be used inside a lambda, so the count and the page travel out
            // of the retry wrapper together in a PagedQueryResult and are unpacked afterwards.
            var result = SQLitePersistenceHelper.ExecuteWithBusyRetry(() =>
            {
                int count;
                var items = GetByFiltersPagedCore(begin, end, type, subType, state, pageNum, pageSize, out count);
                return new PagedQueryResult { Items = items, TotalCount = count };
            });

            totalCount = result.TotalCount;
            return result.Items;
        }

        /// <summary>
        /// Runs a COUNT and then a page query on one connection, using one shared WHERE clause. The
        /// total therefore covers every matching row, not just the page returned.
        /// </summary>
        private IList<MessageItem> GetByFiltersPagedCore(DateTimeOffset? begin, DateTimeOffset? end, string type, string subType, MessageState? state, int pageNum, int pageSize, out int totalCount)
        {
            totalCount = 0;
            var list = new List<MessageItem>();
            using (var conn = SQLitePersistenceHelper.OpenConnection(_connectionString))
            {
                // Built once and appended to both statements, so the count and the page always
                // filter on the same conditions.
                var where = new System.Text.StringBuilder();
                where.Append(" WHERE 1=1");
                if (begin.HasValue) where.Append(" AND CreatedAt >= @Begin");
                if (end.HasValue) where.Append(" AND CreatedAt < @End");
                if (!string.IsNullOrEmpty(type)) where.Append(" AND Type = @Type");
                if (!string.IsNullOrEmpty(subType)) where.Append(" AND SubType = @SubType");
                // MessageState.None => no filter
                // MessageState.Todo => unprocessed states (2 / 3 / 5)
                // specific state requires exact match
                int stateMode = 0; // 0 none, 1 exact, 2 todo-3 states
                // A null state behaves like All: stateMode stays 0 and no state condition is
                // added.
                if (state.HasValue)
                {
                    if (state.Value == MessageState.All)
                    {
                        stateMode = 0;
                    }
                    else if (state.Value == MessageState.Todo)
                    {
                        where.Append(" AND State IN (@S1,@S2,@S3)");
                        stateMode = 2;
                    }
                    else
                    {
                        where.Append(" AND State = @State");
                        stateMode = 1;
                    }
                }

                // COUNT
                using (var cmdc = conn.CreateCommand())
                {
                    // Each command has its own parameter collection, so the same values must be
                    // bound again here and on the page command below.
                    cmdc.CommandText = "SELECT COUNT(1) FROM MessageItems" + where.ToString();
                    if (begin.HasValue) cmdc.Parameters.Add(new SQLiteParameter("@Begin", begin.Value.ToUniversalTime().ToString("o")));
                    if (end.HasValue) cmdc.Parameters.Add(new SQLiteParameter("@End", end.Value.ToUniversalTime().ToString("o")));
                    if (!string.IsNullOrEmpty(type)) cmdc.Parameters.Add(new SQLiteParameter("@Type", type));
                    if (!string.IsNullOrEmpty(subType)) cmdc.Parameters.Add(new SQLiteParameter("@SubType", subType));
                    if (stateMode == 2)
                    {
                        cmdc.Parameters.Add(new SQLiteParameter("@S1", 2));
                        cmdc.Parameters.Add(new SQLiteParameter("@S2", 3));
                        cmdc.Parameters.Add(new SQLiteParameter("@S3", 5));
                    }
                    else if (stateMode == 1)
                    {
                        cmdc.Parameters.Add(new SQLiteParameter("@State", (int)state.Value));
                    }
                    object scalar = cmdc.ExecuteScalar();
                    // COUNT always yields one row, so the scalar is never null here.
                    totalCount = Convert.ToInt32(scalar);
                }

                // Pages start at 1. For example, pageNum 3 with pageSize 20 skips 40 rows. A
                // pageNum of 1, 0 or less skips nothing. A pageSize of 0 or less counts as 1 in
                // this product, so the outer Max only guards against a negative result.
                int skip = Math.Max(0, (pageNum <= 1) ? 0 : (pageNum - 1) * Math.Max(1, pageSize));
                // At least one row is always requested. A pageSize of 0 or less returns a page of
                // one row, not an empty page.
                int take = Math.Max(1, pageSize);

                using (var cmd = conn.CreateCommand())
                {
                    // The ORDER BY is needed for LIMIT and OFFSET to give stable, non-overlapping
                    // pages. Rows with equal CreatedAt have no tie-breaker, so their order across
                    // pages is not fixed.
                    cmd.CommandText = "SELECT Id, Type, SubType, Title, Body, CreatedAt, Priority, DelayUntil, State, TtsText, ShowToast, ShowPopup, PlayTts, SnoozeDelayMs, TtsPlayTimes, ToastDurationMs, ToastStyleName, NotificationViewStyleName, NotificationIcon, BusinessKey FROM MessageItems" + where.ToString() + " ORDER BY CreatedAt DESC LIMIT @Limit OFFSET @Offset";
                    if (begin.HasValue) cmd.Parameters.Add(new SQLiteParameter("@Begin", begin.Value.ToUniversalTime().ToString("o")));
                    if (end.HasValue) cmd.Parameters.Add(new SQLiteParameter("@End", end.Value.ToUniversalTime().ToString("o")));
                    if (!string.IsNullOrEmpty(type)) cmd.Parameters.Add(new SQLiteParameter("@Type", type));
                    if (!string.IsNullOrEmpty(subType)) cmd.Parameters.Add(new SQLiteParameter("@SubType", subType));
                    if (stateMode == 2)
                    {
                        cmd.Parameters.Add(new SQLiteParameter("@S1", 2));
                        cmd.Parameters.Add(new SQLiteParameter("@S2", 3));
                        cmd.Parameters.Add(new SQLiteParameter("@S3", 5));
                    }
                    else if (stateMode == 1)
                    {
                        cmd.Parameters.Add(new SQLiteParameter("@State", (int)state.Value));
                    }
                    cmd.Parameters.Add(new SQLiteParameter("@Limit", take));
                    cmd.Parameters.Add(new SQLiteParameter("@Offset", skip));
                    using (var r = cmd.ExecuteReader())
                    { while (r.Read()) list.Add(Map(r)); }
                }
            }
            return list;
        }

        #endregion

        private static void EnsureSchema()
        {
            // Every statement uses IF NOT EXISTS, so running this against an existing database
            // leaves its table, data and indexes alone.
            SQLitePersistenceHelper.ExecuteSchemaWithBusyRetry(delegate
            {
                using (var conn = SQLitePersistenceHelper.OpenConnection(_connectionString))
                using (var cmd = conn.CreateCommand())
                {
                    // Dates are TEXT columns holding round-trip strings, and booleans are INTEGER
                    // 0/1. Map and AddParams depend on these storage types.
                    cmd.CommandText = "CREATE TABLE IF NOT EXISTS MessageItems (Id TEXT PRIMARY KEY, Type TEXT, SubType TEXT, Title TEXT, Body TEXT, CreatedAt TEXT, Priority INTEGER, DelayUntil TEXT, State INTEGER, TtsText TEXT, ShowToast INTEGER, ShowPopup INTEGER, PlayTts INTEGER, SnoozeDelayMs INTEGER, TtsPlayTimes INTEGER, ToastDurationMs INTEGER, ToastStyleName TEXT, NotificationViewStyleName TEXT, NotificationIcon TEXT, BusinessKey TEXT)";
                    cmd.ExecuteNonQuery();
                    cmd.CommandText = "CREATE INDEX IF NOT EXISTS IX_MessageItems_CreatedAt ON MessageItems(CreatedAt)";
                    cmd.ExecuteNonQuery();
                    cmd.CommandText = "CREATE INDEX IF NOT EXISTS IX_MessageItems_State ON MessageItems(State)";
                    cmd.ExecuteNonQuery();
                    cmd.CommandText = "CREATE INDEX IF NOT EXISTS IX_MessageItems_StateCreatedAt ON MessageItems(State, CreatedAt)";
                    cmd.ExecuteNonQuery();
                    // This composite index leads with Type, SubType and State, matching the
                    // equality filters in GetByFilters, and ends with CreatedAt for the range and
                    // the ordering.
                    cmd.CommandText = "CREATE INDEX IF NOT EXISTS IX_MessageItems_TypeSubTypeStateCreatedAt ON MessageItems(Type, SubType, State, CreatedAt)";
                    cmd.ExecuteNonQuery();
                }
            });
        }

        private static string GetDefaultPath()
        {
            // The path is tied to the running application's base directory, not the working
            // directory, so it does not change with how the process is launched.
            var baseDir = AppDomain.CurrentDomain.BaseDirectory;
            var dbDir = Path.Combine(baseDir, "PosDB");
            return Path.Combine(dbDir, "msg.db");
        }

        private static void AddParams(SQLiteCommand cmd, MessageItem item)
        {
            var m = item.Message;
            // An item without options is stored with the defaults of a new PublishOptions, so
            // reading it back returns an options object, not null.
            var o = item.Options ?? new PublishOptions();
            cmd.Parameters.Add(new SQLiteParameter("@Id", m.Id.ToString()));
            // Null strings are stored as empty strings, and Map reads them back as empty strings,
            // so a null does not survive a round trip.
            cmd.Parameters.Add(new SQLiteParameter("@Type", m.Type ?? string.Empty));
            cmd.Parameters.Add(new SQLiteParameter("@SubType", m.SubType ?? string.Empty));
            cmd.Parameters.Add(new SQLiteParameter("@Title", m.Title ?? string.Empty));
            cmd.Parameters.Add(new SQLiteParameter("@Body", m.Body ?? string.Empty));
            // An unset (default) CreatedAt is replaced with the current UTC time at write time.
            // Calling Save twice on such an item therefore stores two different timestamps.
            var createdAt = (m.CreatedAt == default(DateTimeOffset) ? DateTimeOffset.UtcNow : m.CreatedAt).ToUniversalTime().ToString("o");
            cmd.Parameters.Add(new SQLiteParameter("@CreatedAt", createdAt));
            cmd.Parameters.Add(new SQLiteParameter("@Priority", m.Priority));
            string delayUntilStr = m.DelayUntil.HasValue ? m.DelayUntil.Value.ToUniversalTime().ToString("o") : null;
            // The cast to object lets the null-coalescing operator fall back to DBNull, so a
            // missing DelayUntil becomes SQL NULL rather than an empty string. Map checks for that
            // NULL.
            cmd.Parameters.Add(new SQLiteParameter("@DelayUntil", (object)delayUntilStr ?? DBNull.Value));
            cmd.Parameters.Add(new SQLiteParameter("@State", (int)m.State));
            cmd.Parameters.Add(new SQLiteParameter("@TtsText", m.TtsText ?? string.Empty));
            // Booleans are written as 1 or 0. Map treats any nonzero value as true.
            cmd.Parameters.Add(new SQLiteParameter("@ShowToast", o.ShowToast ? 1 : 0));
            cmd.Parameters.Add(new SQLiteParameter("@ShowPopup", o.ShowPopup ? 1 : 0));
            cmd.Parameters.Add(new SQLiteParameter("@PlayTts", o.PlayTts ? 1 : 0));
            cmd.Parameters.Add(new SQLiteParameter("@SnoozeDelayMs", o.SnoozeDelayMs));
            // Nullable options go in as SQL NULL when unset, and ReadNullableInt turns them back
            // into null on read.
            cmd.Parameters.Add(new SQLiteParameter("@TtsPlayTimes", o.TtsPlayTimes.HasValue ? (object)o.TtsPlayTimes.Value : DBNull.Value));
            cmd.Parameters.Add(new SQLiteParameter("@ToastDurationMs", o.ToastDurationMs.HasValue ? (object)o.ToastDurationMs.Value : DBNull.Value));
            cmd.Parameters.Add(new SQLiteParameter("@ToastStyleName", o.ToastStyleName ?? string.Empty));
            cmd.Parameters.Add(new SQLiteParameter("@NotificationViewStyleName", o.NotificationViewStyleName ?? string.Empty));
            cmd.Parameters.Add(new SQLiteParameter("@NotificationIcon", o.NotificationIcon ?? string.Empty));
            cmd.Parameters.Add(new SQLiteParameter("@BusinessKey", m.BusinessKey ?? string.Empty));
        }

        /// <summary>
        /// Reads by column index, not by name, so it depends on every SELECT in this class listing
        /// the columns in the same order.
        /// </summary>
        private static MessageItem Map(IDataRecord r)
        {
            var msg = new Message
            {
                Id = new Guid(Convert.ToString(r[0])),
                Type = Convert.ToString(r[1]),
                SubType = Convert.ToString(r[2]),
                Title = Convert.ToString(r[3]),
                Body = Convert.ToString(r[4]),
                CreatedAt = ParseDateTimeOffset(r[5]),
                Priority = Convert.ToInt32(r[6]),
                DelayUntil = r[7] == DBNull.Value ? (DateTimeOffset?)null : ParseDateTimeOffset(r[7]),
                State = (MessageState)Convert.ToInt32(r[8]),
                TtsText = Convert.ToString(r[9])
            };

            var opt = new PublishOptions
            {
                ShowToast = Convert.ToInt32(r[10]) != 0,
                ShowPopup = Convert.ToInt32(r[11]) != 0,
                PlayTts = Convert.ToInt32(r[12]) != 0,
                SnoozeDelayMs = ReadNullableInt(r, 13),
                TtsPlayTimes = ReadNullableInt(r, 14),
                ToastDurationMs = ReadNullableInt(r, 15),
                ToastStyleName = Convert.ToString(r[16]),
                NotificationViewStyleName = Convert.ToString(r[17]),
                NotificationIcon = Convert.ToString(r[18])
            };

            msg.BusinessKey = Convert.ToString(r[19]);
            return new MessageItem { Message = msg, Options = opt };
        }

        private static int? ReadNullableInt(IDataRecord r, int index)
        {
            var v = r[index];
            // DBNull is checked first because Convert.ToInt32 would throw on it.
            if (v == DBNull.Value) return null;
            return Convert.ToInt32(v);
        }

        private static DateTimeOffset ParseDateTimeOffset(object field)
        {
            var s = Convert.ToString(field);
            // A null or empty stored value gives default(DateTimeOffset), the same value AddParams
            // treats as unset.
            if (!string.IsNullOrEmpty(s))
            {
                // Parse accepts the stored round-trip strings and keeps their offset. The result
                // is then moved to UTC so callers always get a zero offset.
                var parsed = DateTimeOffset.Parse(s);
                return parsed.ToUniversalTime();
            }
            return default(DateTimeOffset);
        }

        /// <summary>
        /// Only carries the page and its total out of the retry lambda in GetByFiltersPaged.
        /// </summary>
        private sealed class PagedQueryResult
        {
            public IList<MessageItem> Items;
            public int TotalCount;
        }
    }
}
