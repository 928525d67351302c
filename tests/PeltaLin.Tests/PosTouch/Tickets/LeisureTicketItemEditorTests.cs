/*
 * Seeds four guiders and one product rule into a fresh posDB, then edits a leisure ticket line
 * through TicketItemEditorViewModel. The model reads the guiders that may serve the line's
 * product, marks those already on the line, and writes quantity, amount and guiders back only when
 * Apply succeeds. A failed Apply leaves the line as it was.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using Xunit;

namespace PeltaLin.Tests.PosTouch.Tickets
{
    using PeltaLin.Domain.Objects;
    using global::PosTouch;
    using global::PosTouch.ViewModels.TicketViewModels;

    /// <summary>
    /// The leisure ticket item editor (TicketItemEditorViewModel with its guider panel) over posDB's guiders as the
    /// till's start maps them: the guiders who may serve the line's product, those on the line chosen; confirming
    /// gives the line its quantity, a changed amount as its manual amount and the chosen guiders.
    /// </summary>
    [Collection("Domain database")]
    public class LeisureTicketItemEditorTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "ptt-leisure-" + Guid.NewGuid().ToString("N"));

        public LeisureTicketItemEditorTests()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            Program.InitializeDomain(Path.Combine(dir, "PosDB", "posDB.db"));
            using (var connection = DBConnectionFactory.CreateByPath(dir, Databases.PosDb))
            {
                // Guider 1 has no product limit, guider 2 is limited but a rule gives it product
                // 88, guider 3 is limited with no rule, and guider 4 has enable 0.
                Execute(connection, "INSERT INTO guider (uId, name, jobNumber, enable, showInClient, limitGuideProduct) VALUES (1, '小王', '001', 1, 1, 0), (2, '小李', '002', 1, 1, 1), (3, '小张', '003', 1, 1, 1), (4, '老赵', '004', 0, 1, 0)");
                // entitykey is stored as the text '88' and still matches the line's ProductUId of
                // 88.
                Execute(connection, "INSERT INTO guiderproductselectionruleitem (guiderUid, entitytype, entitykey, includetype) VALUES (2, 'product', '88', 1)");
            }
        }

        public void Dispose()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            SQLiteConnection.ClearAllPools();
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }

        private static void Execute(SQLiteConnection connection, string sql)
        {
            using (var command = connection.CreateCommand())
            {
                command.CommandText = sql;
                command.ExecuteNonQuery();
            }
        }

        [Fact]
        public void Confirming_gives_the_line_its_quantity_a_changed_amount_and_the_chosen_guiders()
        {
            // The line starts with guider 1 on it and a promotional price of 118.
            var line = new V_TicketItem
            {
                ProductUId = 88, Name = "足疗60分钟", Quantity = 1, Price = 128m, PromotionalPrice = 118m,
                GuiderList = new List<SaleGuider> { new SaleGuider { GuiderUid = 1, GuiderName = "小王" } }
            };
            var model = new TicketItemEditorViewModel(line);
            var guiders = model.TicketItemGuiderViewModel;

            Assert.Equal(new[] { "小王", "小李" }, guiders.Guiders.Select(o => o.Guider.Name).ToArray()); // 小张 may not serve it, 老赵 is off
            Assert.True(guiders.Guiders[0].IsSelected);
            // The amount starts at 1 × 118, the promotional price.
            Assert.Equal(118m, model.DiscountedAmount);

            model.Quantity = 0;
            // A quantity of 0 is refused, and the line keeps its quantity of 1.
            Assert.False(model.Apply());
            Assert.Equal(1m, line.Quantity);

            model.Quantity = 2;
            // 200 differs from the 2 × 118 = 236 the prices would give, so it is written as the
            // line's manual amount.
            model.DiscountedAmount = 200m;
            // Selecting guider 2 adds it beside the already chosen guider 1.
            guiders.GuiderSelectCommand.Execute(guiders.Guiders[1]);
            Assert.True(model.Apply());

            Assert.Equal(2m, line.Quantity);
            Assert.Equal(200m, line.ManualAmount);
            // The line's guiders come back in list order, 1 then 2.
            Assert.Equal(new long[] { 1, 2 }, line.GuiderList.Select(o => o.GuiderUid).ToArray());
        }
    }
}
