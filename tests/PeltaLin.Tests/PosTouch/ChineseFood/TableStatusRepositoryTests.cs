using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using Xunit;

namespace PeltaLin.Tests.PosTouch.ChineseFood
{
    using PeltaLin.Core;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Repositories.Implementations;
    using PeltaLin.Infrastructure;
    using PeltaLin.Infrastructure.Data.Log;

    /// <summary>
    /// The restaurant floor as the table screens read it from the till's posDB (TableStatus rows the host
    /// sync writes): the counts behind an area's status filters, the tables each filter lists, merged
    /// tables read as one group, and a group moved to another state.
    /// </summary>
    [Collection("Domain database")]
    public class TableStatusRepositoryTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "cf-status-" + Guid.NewGuid().ToString("N"));

        public TableStatusRepositoryTests()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb); // the connections earlier tests left
            global::PosTouch.Program.InitializeDomain(Path.Combine(dir, "PosDB", "posDB.db"));
            using (var connection = DBConnectionFactory.CreateByPath(dir, Databases.PosDb))
            {
                // hall (area 1): A1..A5, A6 switched off; terrace (area 2): T1
                connection.ExecuteNonQuery("INSERT INTO restaurantTable(uId, restaurantAreaUId, name, enable, tableType) VALUES(11, 1, 'A1', 1, 0), (12, 1, 'A2', 1, 0), (13, 1, 'A3', 1, 0), (14, 1, 'A4', 1, 0), (15, 1, 'A5', 1, 0), (16, 1, 'A6', 0, 0), (21, 2, 'T1', 1, 0)");
                // A1+A2 merged (group 101, A1 the main table; A2 opened later and printed the pre-order ticket),
                // A3 paid, A4 waiting to be cleared, A5 free; T1 ordered on the terrace
                connection.ExecuteNonQuery("INSERT INTO TableStatus(uid, groupUid, regionUid, tableUid, status, pendingOrderUid, createdDateTime, additionalInfo) VALUES" +
                    "(101, 101, 1, 11, 2, 501, '2024-05-01 18:00:00', NULL)," +
                    "(102, 101, 1, 12, 2, 502, '2024-05-01 18:10:00', '{\"IsPrintPreOrderTicket\":true}')," +
                    "(103, 103, 1, 13, 3, 503, '2024-05-01 17:00:00', NULL)," +
                    "(104, 104, 1, 14, 5, 504, '2024-05-01 16:00:00', NULL)," +
                    "(201, 201, 2, 21, 2, 601, '2024-05-01 18:30:00', NULL)");
            }
        }

        public void Dispose()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            SQLiteConnection.ClearAllPools();
            Directory.Delete(dir, true);
        }

        [Fact]
        public void An_areas_filters_count_a_merged_group_once_free_tables_and_the_groups_waiting_to_pay()
        {
            var counts = new TableStatusRepository().GetStatusCount(1);

            Assert.Equal(1, counts[(short)TableInStatus.Ordered]);     // A1+A2: one group
            Assert.Equal(1, counts[(short)TableInStatus.Paid]);        // A3
            Assert.Equal(1, counts[(short)TableInStatus.ToBeCleared]); // A4
            Assert.Equal(2, counts[(short)TableInStatus.Normal]);      // A5, and A2: a merged member has no main row of its own (A6 is off)
            Assert.Equal(5, counts[(short)TableInStatus.AllStatus]);   // the hall's switched-on tables
            Assert.Equal(1, counts[(short)TableInStatus.WaitingConsumption]); // the group whose newest table printed the pre-order ticket

            var wholeShop = new TableStatusRepository().GetStatusCount(null);
            Assert.Equal(2, wholeShop[(short)TableInStatus.Ordered]);
            Assert.Equal(6, wholeShop[(short)TableInStatus.AllStatus]);
        }

        [Fact]
        public void A_filter_lists_the_main_table_of_each_group_and_waiting_to_pay_lists_the_printed_groups()
        {
            var repository = new TableStatusRepository();

            Assert.Equal(new long[] { 101, 103, 104 }, repository.GetRanges(1, TableInStatus.AllStatus).Select(o => o.Uid).OrderBy(o => o));
            Assert.Equal(new long[] { 101, 201 }, repository.GetRanges(null, TableInStatus.Ordered).Select(o => o.Uid).OrderBy(o => o));
            Assert.Equal(new long[] { 101 }, repository.GetRanges(1, TableInStatus.WaitingConsumption).Select(o => o.Uid));
            Assert.Empty(repository.GetRanges(2, TableInStatus.WaitingConsumption));
        }

        [Fact]
        public void Waiting_to_pay_lists_and_counts_each_unmerged_table_without_a_group()
        {
            using (var connection = DBConnectionFactory.CreateByPath(dir, Databases.PosDb))
            {
                connection.ExecuteNonQuery("UPDATE TableStatus SET groupUid = NULL, status = 2, additionalInfo = '{\"IsPrintPreOrderTicket\":true}' WHERE uid IN (103, 104)");
            }

            var repository = new TableStatusRepository();
            Assert.Equal(new long[] { 101, 103, 104 }, repository.GetRanges(1, TableInStatus.WaitingConsumption).Select(o => o.Uid).OrderBy(o => o));
            Assert.Equal(3, repository.GetStatusCount(1)[(short)TableInStatus.WaitingConsumption]);
        }

        [Fact]
        public void Merged_tables_are_read_as_one_group_and_change_state_together()
        {
            var repository = new TableStatusRepository();
            var group = repository.GetTableStatusByGroupUid(101).ToList();
            Assert.Equal(new long[] { 11, 12 }, group.Select(o => o.TableUid).OrderBy(o => o));
            Assert.Equal(12, repository.GetTableStatusByPendingOrderUid(502).TableUid);

            // the whole group is paid at once
            Assert.True(repository.UpdateTableStatusState(group.Select(o => o.Uid).ToList(), TableInStatus.Paid));
            Assert.All(repository.GetTableStatusByGroupUid(101), o => Assert.Equal(TableInStatus.Paid, o.Status));
            var counts = repository.GetStatusCount(1);
            Assert.Equal(2, counts[(short)TableInStatus.Paid]);
            Assert.False(counts.ContainsKey((short)TableInStatus.Ordered));
        }

        [Fact]
        public void A_booked_table_without_an_order_reads_with_no_pending_order()
        {
            using (var connection = DBConnectionFactory.CreateByPath(dir, Databases.PosDb))
            {
                connection.ExecuteNonQuery("UPDATE TableStatus SET status = 1, pendingOrderUid = NULL WHERE uid = 104");
            }

            Assert.False(new TableStatusRepository().GetTableStatusByGroupUid(104).Single().PendingOrderUid.HasValue);
        }
    }
}
