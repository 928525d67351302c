/*
 * Checks that an entry added to TraceLogRepository comes back as pending with its event,
 * sub-event, business fields and trace id intact.
 */
using System.Linq;
using PeltaLin.Infrastructure.TraceLog.Models;
using PeltaLin.Infrastructure.TraceLog.Storage;
using Xunit;

namespace PeltaLin.Tests.Infrastructure
{
    public class TraceLogRepositoryTests
    {
        [Fact]
        public void AddedEntryComesBackAsPending()
        {
            var repo = new TraceLogRepository();
            var entry = new TraceLogEntry { TraceId = "t-1", Event = TraceEvent.MenuClick, SubEvent = TraceSubEvent.WebOrderReceiveStarted, Message = "m" };
            entry.BizFields["shop"] = "s1";

            Assert.True(repo.Add(entry));
            string table = repo.GetNextPendingTable(3);
            // Other pending entries may share the table, so the added one is picked out by the UId
            // it holds after Add. Here 3 is the maximum fail count and 100 the batch size.
            var back = repo.QueryPending(table, 100, 3).Single(e => e.UId == entry.UId);

            Assert.Equal(TraceEvent.MenuClick, back.Event);
            Assert.Equal(TraceSubEvent.WebOrderReceiveStarted, back.SubEvent);
            Assert.Equal("s1", back.BizFields["shop"]);
            Assert.Equal("t-1", back.TraceId);
        }
    }
}
