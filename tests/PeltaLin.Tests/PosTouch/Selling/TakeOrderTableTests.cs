/*
 * Seeds one held order on table 101 in a fresh posDB and checks that ucTakeOrderTable.ChangeTable
 * moves it to an empty table. Before and after the move, GetMarkNo is read for both tables and the
 * hangOrder row is queried. Setup and cleanup follow the other posDB tests: point the domain at a
 * new file, then close, clear pools and delete.
 */
using System;
using System.Data.SQLite;
using System.IO;
using Xunit;

namespace PeltaLin.Tests.PosTouch.Selling
{
    using PeltaLin.Domain.Objects;
    using PeltaLin.Tests.PosTouchApp;
    using global::PosTouch;

    /// <summary>
    /// The take-order tables (ucTakeOrderTable): 换桌 moves the held order of a table to an empty one in the
    /// till's posDB (hangOrder, through the held-order repository the start maps).
    /// </summary>
    [Collection("Domain database")]
    public class TakeOrderTableTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "ptsell-takeorder-" + Guid.NewGuid().ToString("N"));
        private readonly XDisplay display = XDisplay.Ensure();

        public TakeOrderTableTests()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            Program.InitializeDomain(Path.Combine(dir, "PosDB", "posDB.db"));
            // The held order sits on area 1, table 101, with markNo 7 and amount 36; areaUId and
            // tableUId are stored as text ending in ';'.
            Execute("INSERT INTO hangOrder (uId, cashierUId, datetime, areaUId, tableUId, markNo, totalAmount, byName) VALUES (9001, 11, '2026-12-13 12:00:00', '1;', '101;', 7, 36, 'T101')");
        }

        public void Dispose()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            SQLiteConnection.ClearAllPools();
            display.Dispose();
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }

        /// <summary>
        /// A statement starting with the exact text SELECT returns the first column of the first
        /// row through ExecuteScalar; any other returns the affected row count.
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
        public void Changing_the_table_moves_the_held_order_to_the_empty_table()
        {
            var from = new RestaurantTable { UId = 101, Name = "T101", RestaurantAreaUId = 1 };
            var to = new RestaurantTable { UId = 102, Name = "T102", RestaurantAreaUId = 2 };
            // GetMarkNo gives a table's held markNo, or 0 when no order is held there: 7 for table
            // 101 and 0 for table 102 before the move.
            Assert.Equal(7L, ucTakeOrderTable.GetMarkNo(from));
            Assert.Equal(0L, ucTakeOrderTable.GetMarkNo(to));

            using (var control = new ucTakeOrderTable())
            {
                // The move is written to posDB, so the control can be disposed at once and the
                // checks below read the database.
                Assert.True(control.ChangeTable(from, to));
            }

            Assert.Equal(0L, ucTakeOrderTable.GetMarkNo(from));
            Assert.Equal(7L, ucTakeOrderTable.GetMarkNo(to));
            // After the move the order takes the target table's name and area ("2;"), while its
            // amount of 36 is unchanged.
            Assert.Equal("T102", Execute("SELECT byName FROM hangOrder WHERE uId = 9001"));
            Assert.Equal("2;", Execute("SELECT areaUId FROM hangOrder WHERE uId = 9001"));
            Assert.Equal(36M, Convert.ToDecimal(Execute("SELECT totalAmount FROM hangOrder WHERE uId = 9001")));
        }
    }
}
