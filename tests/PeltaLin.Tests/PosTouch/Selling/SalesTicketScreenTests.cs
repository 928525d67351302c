/*
 * Seeds five completed tickets into a fresh posDB and opens frmSalesTicket on the plate area's
 * terms to check which tickets it lists and in what order. The constructor points the domain at
 * the new file before seeding. Dispose closes the connections, clears the pools and disposes the
 * display before deleting the folder.
 */
using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using Xunit;

namespace PeltaLin.Tests.PosTouch.Selling
{
    using PeltaLin.Domain.Objects;
    using PeltaLin.Tests.PosTouchApp;
    using global::PosTouch;

    /// <summary>
    /// The sales tickets screen (frmSalesTicket) as the plate area opens it (LorroDorViewModel: OldTableStatus,
    /// IsFromLorroDorArea): it lists today's completed tickets of the table's plate from the till's posDB through
    /// the ticket repository the start maps. Windows Forms runs on an X display.
    /// </summary>
    [Collection("Domain database")]
    public class SalesTicketScreenTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "ptsell-salestickets-" + Guid.NewGuid().ToString("N"));
        private readonly XDisplay display = XDisplay.Ensure();

        public SalesTicketScreenTests()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            Program.InitializeDomain(Path.Combine(dir, "PosDB", "posDB.db"));
            // Only S001 and S002 should show: S003 is reversed, S004 is on plate B2, and S005 is
            // from yesterday.
            Ticket(1, "S001", "A8", DateTime.Today.AddHours(9), 30M, 0);
            Ticket(2, "S002", "A8", DateTime.Today.AddHours(11), 45M, 0);
            Ticket(3, "S003", "A8", DateTime.Today.AddHours(10), 18M, 1);
            Ticket(4, "S004", "B2", DateTime.Today.AddHours(10), 12M, 0);
            Ticket(5, "S005", "A8", DateTime.Today.AddDays(-1).AddHours(10), 20M, 0);
        }

        public void Dispose()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            SQLiteConnection.ClearAllPools();
            display.Dispose();
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }

        /// <summary>
        /// Opens a connection per insert; every row has userId 3001 and isComplete 1, so only the
        /// plate, time and reversed flag decide what the screen lists.
        /// </summary>
        private void Ticket(long uid, string sn, string plate, DateTime time, decimal amount, int reversed)
        {
            using (var connection = DBConnectionFactory.CreateByPath(dir, Databases.PosDb))
            using (var command = connection.CreateCommand())
            {
                command.CommandText = "INSERT INTO ticket (uId, userId, sn, tabletNO, datetime, totalAmount, reversed, isComplete) VALUES (@uid, 3001, @sn, @plate, @time, @amount, @reversed, 1)";
                command.Parameters.AddWithValue("@uid", uid);
                command.Parameters.AddWithValue("@sn", sn);
                command.Parameters.AddWithValue("@plate", plate);
                command.Parameters.AddWithValue("@time", time);
                command.Parameters.AddWithValue("@amount", amount);
                command.Parameters.AddWithValue("@reversed", reversed);
                command.ExecuteNonQuery();
            }
        }

        [Fact]
        public void Opened_from_the_plate_area_it_lists_todays_unreversed_tickets_of_the_plate_newest_first()
        {
            using (var form = new frmSalesTicket())
            {
                // Both properties are set before Show, and Tickets is read right after Show, so
                // the list is in place once the form is shown.
                form.OldTableStatus = new TableStatus { MarkNo = "A8" };
                form.IsFromLorroDorArea = true;
                form.Show();

                // S002 at 11:00 comes before S001 at 9:00.
                Assert.Equal(new[] { "S002", "S001" }, form.Tickets.Select(t => t.Sn).ToArray());
                Assert.Equal(45M, form.Tickets[0].TotalAmount);
                form.Close();
            }
        }
    }
}
