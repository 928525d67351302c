/*
 * Checks the stock-taking parts of a till's posDB directly. These are ProductUnitManager's choice
 * of counting units and its conversion of stock into them, StockTakingGroupService finding,
 * inserting and deleting groups, and StockRepository listing templates with their selection rules.
 * Each test starts from a fresh database built by Program.InitializeDomain and fills the tables it
 * needs with SQL through DBHelper.
 */
using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using Xunit;

namespace PeltaLin.Tests.Modules.BackOffice
{
    using global::PosTouch;
    using global::PosTouch.DAL;
    using PeltaLin.Core;
    using PeltaLin.Domain.Objects;
    using DBConnectionFactory = PeltaLin.Domain.Objects.DBConnectionFactory;

    /// <summary>
    /// A stock-taking on a till's posDB: the units a product is counted in and the till's stock
    /// shown in them (ProductUnitManager), the open stock-taking group (StockTakingGroupService) and
    /// the stock-taking templates (Domain StockRepository).
    /// </summary>
    [Collection("Domain database")]
    public class StockTakingTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "stocktaking-" + Guid.NewGuid().ToString("N"));

        public StockTakingTests()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb); // the connections earlier tests left
            global::PosTouch.Program.InitializeDomain(Path.Combine(dir, "PosDB", "posDB.db"));
            // Otherwise rates read from an earlier test's database would be reused here.
            ProductUnitManager.ProductUnitExchange = null;   // drop the cached rates
        }

        public void Dispose()
        {
            ProductUnitManager.ProductUnitExchange = null;
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            SQLiteConnection.ClearAllPools();
        }

        /// <summary>
        /// Adds a unit row and its binding to a product. rate is how many base units one of this
        /// unit holds, isBase and isStockTaking are 0/1 flags, and enable -1 marks a removed
        /// binding.
        /// </summary>
        private static void Unit(long productUid, long uid, string name, decimal rate, int isBase, int isStockTaking, int enable = 1)
        {
            DBHelper.ExecuteCommand("INSERT INTO productUnit(uid, userId, name, enable) VALUES(@uid, 0, @name, 1)", new SQLiteParameter("@uid", uid), new SQLiteParameter("@name", name));
            DBHelper.ExecuteCommand("INSERT INTO productUnitExchange(productUid, productUnitUid, exchangeQuantity, isBase, isStockTaking, enable) VALUES(@p, @uid, @rate, @base, @taking, @enable)",
                new SQLiteParameter("@p", productUid), new SQLiteParameter("@uid", uid), new SQLiteParameter("@rate", rate),
                new SQLiteParameter("@base", isBase), new SQLiteParameter("@taking", isStockTaking), new SQLiteParameter("@enable", enable));
        }

        [Fact]
        public void A_product_is_counted_in_its_stock_taking_units_and_the_tills_stock_is_shown_in_them()
        {
            Unit(5, 1, "bottle", 1, 1, 0);
            Unit(5, 7, "case", 12, 0, 1);
            Unit(5, 8, "pack", 6, 0, 1, -1);   // binding removed
            Unit(6, 2, "kg", 1, 1, 0);
            Unit(6, 9, "bag", 5, 0, 0);

            // Product 5 has a stock-taking unit: only that one is offered; the till's 30 bottles read as 2.5 cases.
            Assert.Equal(new[] { "case" }, ProductUnitManager.GetStockTakingProductUnitByProductUId(5).Select(u => u.Name));
            // 30 base units at 12 per case: 30 / 12 = 2.5.
            Assert.Equal(2.5m, ProductUnitManager.GetQtyByProductUnitExchange(5, 7, 30m));
            // Product 6 has none flagged: all its units, base unit first.
            Assert.Equal(new[] { "kg", "bag" }, ProductUnitManager.GetStockTakingProductUnitByProductUId(6).Select(u => u.Name));
        }

        [Fact]
        public void The_open_stock_taking_group_is_the_one_without_an_end_time()
        {
            var service = new StockTakingGroupService();
            // An empty group has uid 0, which is how these tests read "no open group".
            Assert.Equal(0L, service.GetLatelyStockTakingGroup().uid);   // none open: an empty group

            var start = new DateTime(2026, 3, 1, 9, 0, 0);
            Assert.True(service.Insert(new StockTakingGroup { uid = 11, startTime = start, endTime = start.AddHours(2) }));
            // This group has no endTime, so it is the open one; group 11 is closed by its end
            // time.
            Assert.True(service.Insert(new StockTakingGroup { uid = 12, startTime = start.AddDays(1) }));
            var open = service.GetLatelyStockTakingGroup();
            Assert.Equal(12L, open.uid);
            Assert.Equal(start.AddDays(1), open.startTime);
            Assert.Null(open.endTime);

            Assert.True(service.Delete(12));
            // The group is already gone, so the second delete removes nothing and returns false.
            Assert.False(service.Delete(12));
            // Group 11 is still stored but closed, so again no group is open.
            Assert.Equal(0L, service.GetLatelyStockTakingGroup().uid);
        }

        [Fact]
        public void A_database_error_in_the_group_service_is_logged_and_reported_as_failure()
        {
            DBHelper.ExecuteCommand("DROP TABLE stockTakingGroup");   // a till's posDB from before the stock-taking groups
            var service = new StockTakingGroupService();   // no stockTakingGroup table on this till
            // With the table gone, each call fails inside the service, which answers false or an
            // empty group instead of throwing.
            Assert.False(service.Insert(new StockTakingGroup(3)));
            Assert.False(service.Delete(3));
            Assert.Equal(0L, service.GetLatelyStockTakingGroup().uid);
        }

        [Fact]
        public void Only_enabled_stock_taking_templates_are_listed_with_their_product_ranges()
        {
            DBHelper.ExecuteCommand("INSERT INTO stocktakingtemplate(id, uid, userId, name, enable, calProfitOrLoss, createdDatetime) VALUES(1, 21, 0, 'Drinks', 1, 1, '2026-03-01 09:00:00'), (2, 22, 0, 'Old', 0, 0, '2026-03-01 09:00:00')");
            DBHelper.ExecuteCommand("INSERT INTO stocktakingtemplateselectionruleitem(uid, templateUid, entityType, entityKey, includeType, productUnitUid) VALUES(1, 21, 'category', 31, 1, NULL), (2, 21, 'product', 5, 1, 7), (3, 22, 'product', 6, 1, NULL)");
            var repository = new PeltaLin.Domain.Repositories.Implementations.StockRepository();   // as HostService maps IStockRepository

            // Template 22 is disabled, so only template 21 is listed.
            var template = Assert.Single(repository.GetStocktakingTemplates());
            Assert.Equal("Drinks", template.Name);
            Assert.Equal(1, template.calProfitOrLoss);
            var rules = repository.GetStocktakingTemplateSelectionRules(21);
            // Only template 21's two rules are returned, the category rule before the product
            // rule.
            Assert.Equal(new[] { "category", "product" }, rules.Select(r => r.EntityType));
            // The product rule keeps unit 7, the case unit bound to product 5, while the category
            // rule has no unit.
            Assert.Equal(7L, rules[1].productUnitUid);
            Assert.Null(rules[0].productUnitUid);
        }
    }
}
