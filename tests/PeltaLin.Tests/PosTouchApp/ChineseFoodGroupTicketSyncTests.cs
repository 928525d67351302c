/*
 * This test checks the helper that compares the host's table statuses with the tickets held on
 * this till. It finds pending orders that are missing locally and the ones that should be cleared.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;
using PosTouch.ViewModels.ChineseFoodPage;
using Xunit;

namespace PeltaLin.Tests.PosTouchApp
{
    public class ChineseFoodGroupTicketSyncTests
    {
        [Fact]
        public void MissingPendingOrdersAreOrderedTablesNotHeldLocally()
        {
            // Trace: 11 is ordered and held locally. 12 is ordered and appears twice. 13 is paid.
            // The last table is ordered but has uid 0.
            var statuses = new[]
            {
                new TableStatus { Status = TableInStatus.Ordered, PendingOrderUid = 11 },
                new TableStatus { Status = TableInStatus.Ordered, PendingOrderUid = 12 },
                new TableStatus { Status = TableInStatus.Ordered, PendingOrderUid = 12 },
                new TableStatus { Status = TableInStatus.Paid, PendingOrderUid = 13 },
                new TableStatus { Status = TableInStatus.Ordered, PendingOrderUid = 0 },
            };
            var local = new[] { new Ticket { hangOrderTempUids = new List<long> { 11 } } };

            // Only 12 is missing locally. Its duplicate gives one entry, and paid tables and uid 0
            // are skipped.
            Assert.Equal(new long[] { 12 }, ChineseFoodGroupTicketSyncHelper.GetMissingPendingOrderUids(statuses, local));
            // Every ordered table with a non-zero uid is cleared, whether it is held locally or
            // not, and each uid is listed once.
            Assert.Equal(new long[] { 11, 12 }, ChineseFoodGroupTicketSyncHelper.GetToBeClearedPendingOrderUids(statuses));
        }
    }
}
