/*
 * This test checks that editing a sold ticket's guest count and remark writes ticket 501's row in
 * posDB. It also checks that the Ticket object changes only when that write succeeds. The
 * constructor builds the database and seeds the row. The helper Execute opens a new connection for
 * each statement, so every read sees what the model committed.
 */
using System;
using System.Data.SQLite;
using System.IO;
using Xunit;

namespace PeltaLin.Tests.PosTouch.Tickets
{
    using PeltaLin.Domain.Objects;
    using global::PosTouch;
    using global::PosTouch.ViewModels;

    /// <summary>
    /// Editing a sold ticket's guest count and remark (SalesTicketInfoUpdate) writes the till's ticket row in posDB
    /// through the ticket repository the till's start maps.
    /// </summary>
    [Collection("Domain database")]
    public class SalesTicketInfoUpdateTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "ptt-ticketinfo-" + Guid.NewGuid().ToString("N"));

        public SalesTicketInfoUpdateTests()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            Program.InitializeDomain(Path.Combine(dir, "PosDB", "posDB.db"));
            // The seeded values match the Ticket built in the test, so any change can only come
            // from Confirm.
            Execute("INSERT INTO ticket (uid, sn, peoples, remark) VALUES (501, 'T501', 2, '靠窗')");
        }

        public void Dispose()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            SQLiteConnection.ClearAllPools();
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }

        /// <summary>
        /// Statements starting with SELECT return their first column's value. Any other statement
        /// returns the number of rows it changed.
        /// </summary>
        private object Execute(string sql)
        {
            using (var connection = DBConnectionFactory.CreateByPath(dir, Databases.PosDb))
            using (var command = connection.CreateCommand())
            {
                command.CommandText = sql;
                return sql.StartsWith("SELECT") ? command.ExecuteScalar() : command.ExecuteNonQuery();
            }
        }

        [Fact]
        public void Confirm_writes_the_guest_count_and_remark_and_keeps_the_ticket_when_the_write_fails()
        {
            var ticket = new Ticket { UId = 501, Peoples = 2, Remark = "靠窗" };
            var model = new SalesTicketInfoUpdateViewModel(ticket) { Peoples = 4, Remark = "加两位" };

            Assert.True(model.Confirm());
            // SQLite hands integers back as long, so 4L is expected here and not an int.
            Assert.Equal(4L, Execute("SELECT peoples FROM ticket WHERE uid = 501"));
            Assert.Equal("加两位", Execute("SELECT remark FROM ticket WHERE uid = 501"));
            Assert.Equal(4, ticket.Peoples);

            // Pooled connections are closed first. Then the ticket table is dropped, so the
            // model's next write has nowhere to go.
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            Execute("DROP TABLE ticket");
            model.Peoples = 6;
            model.Remark = "再加两位";

            // The failed write returns false and leaves the Ticket object with its last saved
            // guest count and remark.
            Assert.False(model.Confirm());
            Assert.Equal(4, ticket.Peoples);
            Assert.Equal("加两位", ticket.Remark);
        }
    }
}
