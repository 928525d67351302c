/*
 * These tests check the text the pass product detail builds for a combo pass and for a pass of
 * items, and the pot list of an order line. The constructor seeds posDB with products, an option
 * package and combo group 900. The combo-pass test also sets the global combo list, and Dispose
 * puts back the list found at construction. They run in the shared "Domain database" collection
 * because they touch that global list and the posDB connections.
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
    using global::PosTouch.ViewModels.TicketViewModels.TicketDetail;

    /// <summary>
    /// The pass product detail of the ticket item editor (PassProductDetailViewModel) over the till's posDB as the
    /// till's start maps it: a combo pass lists the combo group's products read from the database, a pass of items
    /// lists its items; and the pot choices of an order line (TicketItemPocketViewModel).
    /// </summary>
    [Collection("Domain database")]
    public class PassProductDetailTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "ptt-pass-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The global combo list is saved when the test instance is created, so Dispose can restore
        /// it after a test replaces it.
        /// </summary>
        private readonly List<Product> combosBefore = GlobalProperty.CURRENTCOMBOGROPRODUCTLIST;

        public PassProductDetailTests()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            Program.InitializeDomain(Path.Combine(dir, "PosDB", "posDB.db"));
            using (var connection = DBConnectionFactory.CreateByPath(dir, Databases.PosDb))
            {
                // Product 13 has enable 0, which is why the combo text lists only products 11 and
                // 12.
                Execute(connection, "INSERT INTO product (uId, name, enable) VALUES (11, '洗剪吹', 1), (12, '护理', 1), (13, '烫发', 0)");
                // This package's optionQuantity of 2 is where the "任选2个" in the combo text comes
                // from.
                Execute(connection, "INSERT INTO promotionOptionPackage (uid, packageName, optionQuantity) VALUES (5, '任选', 2)");
                // All three products join combo group 900 under package 5, so the disabled product
                // is filtered out when the text is built, not when these rows are stored.
                Execute(connection, "INSERT INTO promotionCombo (promotionComboGroupUId, productUId, productQuantity, promotionOptionPackageUid) VALUES (900, 11, 1, 5), (900, 12, 1, 5), (900, 13, 1, 5)");
            }
        }

        public void Dispose()
        {
            // The global list is restored before the connections close, so the next test sees the
            // list it started with.
            GlobalProperty.CURRENTCOMBOGROPRODUCTLIST = combosBefore;
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            SQLiteConnection.ClearAllPools();
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }

        /// <summary>
        /// Each statement runs on its own command, which is disposed at once. The caller owns the
        /// connection and closes it.
        /// </summary>
        private static void Execute(SQLiteConnection connection, string sql)
        {
            using (var command = connection.CreateCommand())
            {
                command.CommandText = sql;
                command.ExecuteNonQuery();
            }
        }

        [Fact]
        public void A_combo_pass_lists_the_enabled_products_of_its_combo_group_and_how_many_are_picked()
        {
            // The pass's PromotionRuleUid of 77 matches this entry's supplierUId. The entry's uId
            // of 900 is the combo group seeded in posDB, and that link leads the model to the
            // group's rows.
            GlobalProperty.CURRENTCOMBOGROPRODUCTLIST = new List<Product> { new Product { uId = 900, supplierUId = 77, name = "套餐" } };
            // With UsageLimitType 2 and UsageLimitTimes 1, the usage text reads as a limit of once
            // per week. With timeLimitType 0, the validity text reads as permanent.
            var pass = new PassProduct { PassProductType = 1, PromotionRuleUid = 77, Price = 300m, UsageLimitType = 2, UsageLimitTimes = 1, timeLimitType = 0 };

            var model = new PassProductDetailViewModel(pass);

            // The item lines and the rule line are joined with Environment.NewLine, so the
            // expected text depends on the platform's line ending.
            Assert.Equal("· 洗剪吹、护理" + Environment.NewLine + "· 以上项目任选2个划卡一次，支持一单多选", model.ShowInfo);
            Assert.Equal("每周限制使用1次", model.UsageLimitiInfo);
            Assert.Equal("永久", model.limitDateTimeInfo);
        }

        [Fact]
        public void A_pass_of_items_lists_each_item_with_its_uses()
        {
            // PassProductType 0 lists the pass's own items instead of reading a combo group.
            // timeLimitType 2 shows the begin and end dates, each formatted as year/month/day and
            // joined by "至".
            var pass = new PassProduct
            {
                PassProductType = 0,
                passProductItems = new List<PassProductItem> { new PassProductItem { ProductName = "洗剪吹", Times = 3 }, new PassProductItem { ProductName = "护理", Times = 1 } },
                timeLimitType = 2, limitBeginDateTime = new DateTime(2024, 1, 1), limitEndDateTime = new DateTime(2024, 6, 30)
            };

            var model = new PassProductDetailViewModel(pass);

            // Each item is shown with "×" and its Times. Without an option package, the rule line
            // falls back to picking 1.
            Assert.Equal("· 洗剪吹×3、护理×1" + Environment.NewLine + "· 以上项目任选1个划卡一次，支持一单多选", model.ShowInfo);
            Assert.Equal("2024/01/01至2024/06/30", model.limitDateTimeInfo);
        }

        [Fact]
        public void An_order_line_without_pots_starts_with_one_selected_pot_and_adds_new_pots_before_the_add_entry()
        {
            // With no pots given, the list holds one real pot, already selected, and an add entry
            // at the end.
            var model = new TicketItemPocketViewModel(null, null);

            Assert.Equal(2, model.TicketItemPocketItemViewModels.Count);
            Assert.IsType<TicketItemPocketAddItemViewModel>(model.TicketItemPocketItemViewModels.Last());
            var first = model.TicketItemPocketItemViewModels[0];
            Assert.True(first.IsSelect);

            // The new pot goes in before the add entry, so the add entry always stays last.
            model.AddPocket();

            Assert.Equal(3, model.TicketItemPocketItemViewModels.Count);
            Assert.IsType<TicketItemPocketAddItemViewModel>(model.TicketItemPocketItemViewModels.Last());
            var added = model.TicketItemPocketItemViewModels[1];
            // Selecting by Uid clears the previous selection, so only one pot is ever selected.
            model.SelectPocketItem(added.Uid);
            Assert.False(first.IsSelect);
            Assert.Equal(added.PocketName, model.GetSelectPocket().PocketName);
        }
    }
}
