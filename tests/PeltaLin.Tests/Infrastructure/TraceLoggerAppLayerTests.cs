/*
 * Checks that TraceLogger records an application-layer call as a begin entry and an end entry that
 * share a trace id. The begin entry carries the arguments as JSON, and only the end entry carries
 * the result as JSON plus a cost. A collecting repository takes the place of storage and queues
 * whatever the logger saves.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using PeltaLin.Infrastructure.TraceLog.Abstractions;
using PeltaLin.Infrastructure.TraceLog.Models;
using PeltaLin.Infrastructure.TraceLog.Services;
using Xunit;

namespace PeltaLin.Tests.Infrastructure
{
    public class TraceLoggerAppLayerTests
    {
        [Fact]
        public void EndOfAppLayerCallSharesTraceIdOfBeginAndCarriesCost()
        {
            var repo = new CollectingRepository();
            var logger = new TraceLogger(repo);

            logger.TouchAppLayerBegin(this, "QueryCustomerByUuid", new { uid = 7 });
            logger.TouchAppLayerEnd(this, "QueryCustomerByUuid", "found");

            TraceLogEntry begin, end;
            // Entries are taken with a five-second wait, so the test also holds if the logger
            // saves them on another thread.
            Assert.True(repo.Saved.TryTake(out begin, 5000));
            Assert.True(repo.Saved.TryTake(out end, 5000));
            Assert.Equal(begin.TraceId, end.TraceId);
            // The anonymous argument object is serialized to JSON, and the result string is
            // serialized too, hence the quotes around found.
            Assert.Equal("{\"uid\":7}", begin.BizFields["args"]);
            Assert.Equal("\"found\"", end.LocalFields["result"]);
            Assert.True(end.BizFields.ContainsKey("cost"));
            Assert.False(begin.BizFields.ContainsKey("cost"));
        }

        /// <summary>
        /// Add and SaveOrUpdate both queue the entry, so the test holds whichever one the logger
        /// calls; the other members do nothing.
        /// </summary>
        private sealed class CollectingRepository : ITraceLogRepository
        {
            public readonly BlockingCollection<TraceLogEntry> Saved = new BlockingCollection<TraceLogEntry>();
            public bool Add(TraceLogEntry entry) { Saved.Add(entry); return true; }
            public bool SaveOrUpdate(TraceLogEntry entry) { Saved.Add(entry); return true; }
            public string GetNextPendingTable(int maxFail) => null;
            public List<TraceLogEntry> QueryPending(string tableName, int batchSize, int maxFail) => new List<TraceLogEntry>();
            public void MarkUploaded(string tableName, IEnumerable<long> ids) { }
            public void DeleteByIds(string tableName, IEnumerable<long> ids) { }
            public void IncrementFailCount(string tableName, IEnumerable<long> ids) { }
            public void MarkUploadForbidden(string tableName, IEnumerable<long> ids) { }
            public void IncrementFailCountAndMarkIfExceeded(string tableName, IEnumerable<long> ids, int maxFail) { }
            public void CleanupExpiredTables(int retentionDays) { }
        }
    }
}
