using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using Xunit;

namespace PeltaLin.Tests.PosTouch.Pages
{
    using PeltaLin.Core;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Infrastructure;
    using PeltaLin.Infrastructure.Data.Log;

    /// <summary>
    /// The retail grid's header dialog (CustomizeHeaderPage's RetailVersionGridViewModel) over the
    /// till's posDB: it shows the signed-in cashier's own setting of a column before another
    /// cashier's, and a column hidden and saved stays hidden when the dialog opens again.
    /// </summary>
    [Collection("Domain database")]
    public class RetailGridHeaderTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "pages-grid-" + Guid.NewGuid().ToString("N"));
        private readonly Cashier previousCashier = Cashier.Current;

        public RetailGridHeaderTests()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb); // the connections earlier tests left
            global::PosTouch.Program.InitializeDomain(Path.Combine(dir, "PosDB", "posDB.db"));
            using (var connection = DBConnectionFactory.CreateByPath(dir, Databases.PosDb))
            {
                // cashier 7 shows both columns; cashier 99 hid the price later
                connection.ExecuteNonQuery("INSERT INTO RetailVersionGridColumn(ColumnName, ColumnCaption, IsShow, UpdateTime, CashierUId, \"index\") VALUES" +
                    "('Name', '名称', 1, '2024-01-01 09:00:00', 7, 1), ('Price', '单价', 1, '2024-01-01 09:00:00', 7, 2), ('Price', '单价', 0, '2024-02-01 09:00:00', 99, 2)");
            }
            Cashier.Current = new Cashier { UId = 7 };
        }

        public void Dispose()
        {
            Cashier.Current = previousCashier;
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            SQLiteConnection.ClearAllPools();
            Directory.Delete(dir, true);
        }

        [Fact]
        public void The_dialog_shows_the_cashiers_own_columns_and_keeps_a_hidden_one_hidden()
        {
            var dialog = new global::PosTouch.RetailVersionGridViewModel();
            Assert.Equal(new[] { "名称", "单价" }, dialog.ShownColumns.ToArray());

            dialog.SetShow(dialog.Columns.Single(o => o.ColumnName == "Price"), false);
            Assert.True(dialog.Save());

            Assert.Equal(new[] { "名称" }, new global::PosTouch.RetailVersionGridViewModel().ShownColumns.ToArray());
        }
    }
}
