/*
 * Stores batch inventory notification records in a SQLite table and drives their retry lifecycle.
 * Each public method first calls EnsureTable, which creates the table, adds two retry columns to
 * older tables, and builds indexes once per process. LoadRetryable returns pending rows, due
 * failed rows and stale processing rows. MarkProcessing claims one row under the same condition,
 * so only a caller whose update hits the row should go on. MarkSuccess and MarkFailed record the
 * outcome, and DeleteSuccessBefore removes old successes. Query errors are logged and become false
 * or an empty list, but table setup errors propagate.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.Persistence;

namespace PeltaLin.Domain.Repositories.Implementations
{
    /// <summary>
    /// 批量操作商品库存通知SQLite 同步记录仓储实现
    /// </summary>
    public class BatchOperateInventoryNotifyRepository : IBatchOperateInventoryNotifyRepository
    {
        /// <summary>
        /// Static, so every instance shares the lock and the flag. The flag is checked once before
        /// locking and again inside, so the setup runs once after it succeeds. A failed attempt
        /// leaves the flag false, and the next call tries again.
        /// </summary>
        private static readonly object EnsureTableLock = new object();
        private static bool ensuredTable;

        public void EnsureTable()
        {
            if (ensuredTable)
                return;

            lock (EnsureTableLock)
            {
                if (ensuredTable)
                    return;

                // The UNIQUE constraint on batchOperateId, startRow and endRow, combined with
                // INSERT OR IGNORE in AddRange, makes re-adding the same range do nothing.
                const string createTableSql = @"
CREATE TABLE IF NOT EXISTS BatchOperateInventoryNotify (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    batchOperateId INTEGER NOT NULL,
    partition INTEGER NOT NULL,
    startRow INTEGER NOT NULL,
    endRow INTEGER NOT NULL,
    messageType INTEGER NOT NULL,
    messageContent TEXT,
    state INTEGER NOT NULL DEFAULT 0,
    retryCount INTEGER NOT NULL DEFAULT 0,
    maxRetryCount INTEGER NOT NULL DEFAULT 10,
    nextRetryTime DATETIME,
    lastMessage TEXT,
    createdTime DATETIME NOT NULL,
    updatedTime DATETIME NOT NULL,
    executeTime DATETIME,
    UNIQUE(batchOperateId, startRow, endRow)
);";

                try
                {
                    using (var conn = DBConnectionFactory.Create(Databases.PeltaLinDB))
                    {
                        conn.ExecuteNonQuery(createTableSql);
                        // CREATE TABLE IF NOT EXISTS leaves an existing table unchanged. These
                        // calls add maxRetryCount and nextRetryTime to a table created before
                        // those columns existed.
                        EnsureColumn(conn, "maxRetryCount", "INTEGER NOT NULL DEFAULT 10");
                        EnsureColumn(conn, "nextRetryTime", "DATETIME");
                        // IF NOT EXISTS lets each index statement run again on later starts
                        // without error.
                        conn.ExecuteNonQuery("CREATE INDEX IF NOT EXISTS IX_BatchOperateInventoryNotify_State ON BatchOperateInventoryNotify(state, retryCount, createdTime);");
                        conn.ExecuteNonQuery("CREATE INDEX IF NOT EXISTS IX_BatchOperateInventoryNotify_RetryTime ON BatchOperateInventoryNotify(state, nextRetryTime, updatedTime);");
                        conn.ExecuteNonQuery("CREATE INDEX IF NOT EXISTS IX_BatchOperateInventoryNotify_CreatedTime ON BatchOperateInventoryNotify(createdTime);");
                    }

                    // Set only after every statement above has succeeded.
                    ensuredTable = true;
                }
                catch (Exception ex)
                {
                    LoggerFactory.GetLogger().ErrorAsync("批量操作库存通知同步表初始化失败：" + ex.ToString());
                    // Rethrown, and because every public method calls EnsureTable outside its own
                    // try block, the setup failure reaches their callers.
                    throw;
                }
            }
        }

        public bool AddRange(IEnumerable<BatchOperateInventoryNotifyRecord> records)
        {
            EnsureTable();
            // A null sequence counts as success with nothing written. An empty sequence commits an
            // empty transaction and also returns true.
            if (records == null)
                return true;

            // lastMessage and executeTime stay null on insert. A duplicate range is skipped
            // silently, and the method still returns true.
            const string insertSql = @"
INSERT OR IGNORE INTO BatchOperateInventoryNotify (
    batchOperateId,
    partition,
    startRow,
    endRow,
    messageType,
    messageContent,
    state,
    retryCount,
    maxRetryCount,
    nextRetryTime,
    createdTime,
    updatedTime
)
VALUES (
    @batchOperateId,
    @partition,
    @startRow,
    @endRow,
    @messageType,
    @messageContent,
    @state,
    @retryCount,
    @maxRetryCount,
    @nextRetryTime,
    @createdTime,
    @updatedTime
);";

            try
            {
                using (var conn = DBConnectionFactory.Create(Databases.PeltaLinDB))
                using (var trans = conn.BeginTransaction())
                {
                    foreach (var record in records)
                    {
                        // Every insert runs on the same transaction, so Commit is not reached and
                        // nothing is committed when any insert throws.
                        trans.ExecuteNonQuery(insertSql, ToInsertParameters(record));
                    }
                    trans.Commit();
                }

                return true;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("插入批量操作库存通知同步记录失败：" + ex.ToString());
                return false;
            }
        }

        public IEnumerable<BatchOperateInventoryNotifyRecord> LoadRetryable(int maxCount, DateTime now, DateTime processingExpireTime)
        {
            EnsureTable();
            // A count of zero or below falls back to 100 rows.
            if (maxCount <= 0)
                maxCount = 100;

            // Pending rows always qualify. Failed rows qualify once nextRetryTime is null or
            // reached, and processing rows qualify once updatedTime is at or before the expiry
            // cutoff. Rows sort by nextRetryTime or, when it is null, createdTime, then by fewer
            // retries. For example, a failed row due at 10:05 comes after a pending row created at
            // 10:00.
            const string selectSql = @"
SELECT id,
       batchOperateId,
       partition,
       startRow,
       endRow,
       messageType,
       messageContent,
       state,
       retryCount,
       maxRetryCount,
       nextRetryTime,
       lastMessage,
       createdTime,
       updatedTime,
       executeTime
  FROM BatchOperateInventoryNotify
 WHERE (state = @pendingState
        OR (state = @failedState AND (nextRetryTime IS NULL OR nextRetryTime <= @now))
        OR (state = @processingState AND updatedTime <= @processingExpireTime))
   AND state <> @successState
   AND state <> @suspendedState
 ORDER BY ifnull(nextRetryTime, createdTime), retryCount, createdTime
 LIMIT @maxCount;";

            try
            {
                using (var conn = DBConnectionFactory.Create(Databases.PeltaLinDB))
                {
                    var table = conn.GetDataTable(selectSql, new DbParameter[]
                    {
                        CreateParameter("@pendingState", BatchOperateInventoryNotifyRecord.StatePending),
                        CreateParameter("@failedState", BatchOperateInventoryNotifyRecord.StateFailed),
                        CreateParameter("@processingState", BatchOperateInventoryNotifyRecord.StateProcessing),
                        CreateParameter("@successState", BatchOperateInventoryNotifyRecord.StateSuccess),
                        CreateParameter("@suspendedState", BatchOperateInventoryNotifyRecord.StateSuspended),
                        CreateParameter("@now", now),
                        CreateParameter("@processingExpireTime", processingExpireTime),
                        CreateParameter("@maxCount", maxCount)
                    });
                    // Each row goes through BatchOperateInventoryNotifyRecord.Create, so the
                    // selected column names must match the names it reads.
                    return table.ToObjects<BatchOperateInventoryNotifyRecord>(row => BatchOperateInventoryNotifyRecord.Create(row));
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("加载批量操作库存通知可重试记录失败：" + ex.ToString());
                // A failed query returns an empty list, which looks the same as having no due
                // rows.
                return new List<BatchOperateInventoryNotifyRecord>();
            }
        }

        public bool MarkProcessing(long id, DateTime now, DateTime processingExpireTime)
        {
            EnsureTable();
            // The WHERE clause repeats LoadRetryable's conditions, so a row another caller has
            // just claimed no longer matches, and this call returns false. retryCount rises on
            // each claim, so it counts attempts rather than failures.
            const string sql = @"
UPDATE BatchOperateInventoryNotify
   SET state = @state,
       retryCount = retryCount + 1,
       updatedTime = @updatedTime,
       executeTime = @executeTime,
       lastMessage = @lastMessage,
       nextRetryTime = NULL
 WHERE id = @id
   AND (state = @pendingState
        OR (state = @failedState AND (nextRetryTime IS NULL OR nextRetryTime <= @now))
        OR (state = @processingState AND updatedTime <= @processingExpireTime));";

            try
            {
                using (var conn = DBConnectionFactory.Create(Databases.PeltaLinDB))
                {
                    // The claim time comes from the clock here, not from now. For example, a row
                    // claimed at 10:00 gets updatedTime 10:00 and can be reclaimed by a call whose
                    // cutoff is 10:00 or later.
                    var executeTime = DateTime.Now;
                    return conn.ExecuteNonQuery(sql,
                        CreateParameter("@state", BatchOperateInventoryNotifyRecord.StateProcessing),
                        CreateParameter("@updatedTime", executeTime),
                        CreateParameter("@executeTime", executeTime),
                        CreateParameter("@lastMessage", "处理中"),
                        CreateParameter("@id", id),
                        CreateParameter("@pendingState", BatchOperateInventoryNotifyRecord.StatePending),
                        CreateParameter("@failedState", BatchOperateInventoryNotifyRecord.StateFailed),
                        CreateParameter("@processingState", BatchOperateInventoryNotifyRecord.StateProcessing),
                        CreateParameter("@now", now),
                        CreateParameter("@processingExpireTime", processingExpireTime)) > 0;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("标记批量操作库存通知同步记录处理中失败：" + ex.ToString());
                return false;
            }
        }

        public bool MarkSuccess(long id, string message)
        {
            EnsureTable();
            // This update has no state condition, so it overwrites any current state, including
            // suspended.
            const string sql = @"
UPDATE BatchOperateInventoryNotify
   SET state = @state,
       updatedTime = @updatedTime,
       executeTime = @executeTime,
       lastMessage = @lastMessage,
       nextRetryTime = NULL
 WHERE id = @id;";

            return ExecuteStateSql(sql, id, BatchOperateInventoryNotifyRecord.StateSuccess, message, DateTime.Now, null);
        }

        public bool MarkFailed(long id, int state, string message, DateTime? nextRetryTime)
        {
            EnsureTable();
            // The caller chooses the stored state, such as failed with a retry time, or suspended
            // to stop loading. Rows already successful or suspended are left unchanged, and the
            // method returns false for them. A null retry time makes a failed row due on the next
            // load.
            const string sql = @"
UPDATE BatchOperateInventoryNotify
   SET state = @state,
       updatedTime = @updatedTime,
       executeTime = @executeTime,
       lastMessage = @lastMessage,
       nextRetryTime = @nextRetryTime
 WHERE id = @id
   AND state <> @successState
   AND state <> @suspendedState;";

            return ExecuteStateSql(sql, id, state, message, DateTime.Now, nextRetryTime);
        }

        public bool DeleteSuccessBefore(DateTime beforeTime)
        {
            EnsureTable();
            // Only successful rows whose executeTime is earlier than the cutoff are deleted. The
            // method returns true even when no row matches.
            const string sql = @"
DELETE FROM BatchOperateInventoryNotify
 WHERE state = @successState
   AND executeTime < @beforeTime;";

            try
            {
                using (var conn = DBConnectionFactory.Create(Databases.PeltaLinDB))
                {
                    conn.ExecuteNonQuery(sql,
                        CreateParameter("@successState", BatchOperateInventoryNotifyRecord.StateSuccess),
                        CreateParameter("@beforeTime", beforeTime));
                }

                return true;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("清理批量操作库存通知同步记录失败：" + ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Returns true only when the update changes at least one row. The message is cut to at
        /// most 1000 characters before it is written.
        /// </summary>
        private bool ExecuteStateSql(string sql, long id, int state, string message, DateTime executeTime, DateTime? nextRetryTime)
        {
            try
            {
                using (var conn = DBConnectionFactory.Create(Databases.PeltaLinDB))
                {
                    return conn.ExecuteNonQuery(sql,
                        CreateParameter("@state", state),
                        CreateParameter("@updatedTime", executeTime),
                        CreateParameter("@executeTime", executeTime),
                        CreateParameter("@lastMessage", LimitMessage(message)),
                        CreateParameter("@nextRetryTime", ToDbValue(nextRetryTime)),
                        CreateParameter("@id", id),
                        CreateParameter("@successState", BatchOperateInventoryNotifyRecord.StateSuccess),
                        CreateParameter("@suspendedState", BatchOperateInventoryNotifyRecord.StateSuspended)) > 0;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("更新批量操作库存通知同步记录状态失败：" + ex.ToString());
                return false;
            }
        }

        private SQLiteParameter[] ToInsertParameters(BatchOperateInventoryNotifyRecord record)
        {
            var now = DateTime.Now;
            // DateTime.MinValue marks a time as unset. A record with neither time set gets the
            // current time for both, and one with only CreatedTime set copies it into updatedTime.
            var createdTime = record.CreatedTime == DateTime.MinValue ? now : record.CreatedTime;
            var updatedTime = record.UpdatedTime == DateTime.MinValue ? createdTime : record.UpdatedTime;

            return new SQLiteParameter[]
            {
                CreateParameter("@batchOperateId", record.BatchOperateId),
                CreateParameter("@partition", record.Partition),
                CreateParameter("@startRow", record.StartRow),
                CreateParameter("@endRow", record.EndRow),
                CreateParameter("@messageType", record.MessageType),
                CreateParameter("@messageContent", record.MessageContent ?? string.Empty),
                CreateParameter("@state", record.State),
                CreateParameter("@retryCount", record.RetryCount),
                CreateParameter("@maxRetryCount", record.MaxRetryCount),
                CreateParameter("@nextRetryTime", ToDbValue(record.NextRetryTime)),
                CreateParameter("@createdTime", createdTime),
                CreateParameter("@updatedTime", updatedTime)
            };
        }

        private SQLiteParameter CreateParameter(string name, object value)
        {
            // Null values become DBNull so that SQLite stores NULL.
            return new SQLiteParameter(name)
            {
                Value = value ?? DBNull.Value
            };
        }

        private void EnsureColumn(DBThreadConnection conn, string columnName, string definition)
        {
            if (ColumnExists(conn, columnName))
                return;

            // Only reached when the column is missing. The definition text is placed into the
            // statement as written.
            conn.ExecuteNonQuery(string.Format("ALTER TABLE BatchOperateInventoryNotify ADD COLUMN {0} {1};", columnName, definition));
        }

        private bool ColumnExists(DBThreadConnection conn, string columnName)
        {
            using (var table = conn.GetDataTable("PRAGMA table_info(BatchOperateInventoryNotify);"))
            {
                foreach (DataRow row in table.Rows)
                {
                    if (string.Equals(row.GetValue<string>("name"), columnName, StringComparison.CurrentCultureIgnoreCase))
                        return true;
                }
            }

            return false;
        }

        private object ToDbValue(DateTime? value)
        {
            // Boxes a set time, or gives DBNull so the column stores NULL.
            return value.HasValue ? (object)value.Value : DBNull.Value;
        }

        private string LimitMessage(string message)
        {
            if (string.IsNullOrEmpty(message))
                return string.Empty;

            // Null becomes an empty string, and a 1500-character message is stored as its first
            // 1000 characters.
            return message.Length <= 1000 ? message : message.Substring(0, 1000);
        }
    }
}
