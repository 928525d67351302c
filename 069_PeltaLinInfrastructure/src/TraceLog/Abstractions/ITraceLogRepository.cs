/*
 * Declares storage for trace log entries, read back per named table in batches and then marked,
 * deleted or fail-counted by long id.
 */
using System.Collections.Generic;
using PeltaLin.Infrastructure.TraceLog.Models;

namespace PeltaLin.Infrastructure.TraceLog.Abstractions
{
    public interface ITraceLogRepository
    {
        bool Add(TraceLogEntry entry);
        bool SaveOrUpdate(TraceLogEntry entry);
        /// <summary>
        /// Returns a table name, which callers pass to QueryPending and the id-based update methods
        /// below.
        /// </summary>
        string GetNextPendingTable(int maxFail);
        List<TraceLogEntry> QueryPending(string tableName, int batchSize, int maxFail);
        void MarkUploaded(string tableName, IEnumerable<long> ids);
        void DeleteByIds(string tableName, IEnumerable<long> ids);
        void IncrementFailCount(string tableName, IEnumerable<long> ids);
        void MarkUploadForbidden(string tableName, IEnumerable<long> ids);
        void IncrementFailCountAndMarkIfExceeded(string tableName, IEnumerable<long> ids, int maxFail);
        void CleanupExpiredTables(int retentionDays);
    }
}
