/*
 * Builds a fresh posDB for each test in its own temp folder, seeds three tickets with sentState 0
 * or 1, and checks the static query frmNotSentTicketResult lists. The constructor closes the PosDb
 * connections before InitializeDomain, so the domain points at the new file, and Dispose releases
 * them again so the folder can be removed.
 */
using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using Xunit;

namespace PeltaLin.Tests.PosTouch.Retail
{
    using PeltaLin.Domain.Objects;
    using global::PosTouch;

    /// <summary>
    /// The retail home screen's list of sales not yet sent to the server (Ctrl+Shift+6, frmNotSentTicketResult)
    /// reads the till's ticket rows in posDB: only those still unsent, newest first.
    /// </summary>
    [Collection("Domain database")]
    public class NotSentTicketsTests : IDisposable
    {
        /// <summary>
        /// The Guid suffix keeps repeated or concurrent runs from sharing a database file.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "ptt-notsent-" + Guid.NewGuid().ToString("N"));

        public NotSentTicketsTests()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            Program.InitializeDomain(Path.Combine(dir, "PosDB", "posDB.db"));
            using (var connection = DBConnectionFactory.CreateByPath(dir, Databases.PosDb))
            using (var command = connection.CreateCommand())
            {
                // T1 and T3 have sentState 0, so they are the unsent ones; T3 has the later time,
                // so newest first gives T3 then T1, and T2 with 1 is left out.
                command.CommandText = "INSERT INTO ticket (uId, sn, datetime, totalAmount, sentState) VALUES (1, 'T1', '2026-12-01 10:00:00', 12.5, 0);"
                    + "INSERT INTO ticket (uId, sn, datetime, totalAmount, sentState) VALUES (2, 'T2', '2026-12-02 10:00:00', 8, 1);"
                    + "INSERT INTO ticket (uId, sn, datetime, totalAmount, sentState) VALUES (3, 'T3', '2026-12-03 10:00:00', 3, 0);";
                command.ExecuteNonQuery();
            }
        }

        public void Dispose()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            // Clearing the SQLite pools releases pooled file handles; without it Directory.Delete
            // can meet a locked file, and that IOException is ignored so cleanup never fails a
            // test.
            SQLiteConnection.ClearAllPools();
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }

        [Fact]
        public void Only_the_unsent_sales_are_listed_newest_first()
        {
            var table = frmNotSentTicketResult.GetNotSentTickets();

            // Column 0 of each row holds the ticket's sn.
            Assert.Equal(new[] { "T3", "T1" }, table.Rows.Cast<System.Data.DataRow>().Select(r => Convert.ToString(r[0])).ToArray());
        }
    }
}
