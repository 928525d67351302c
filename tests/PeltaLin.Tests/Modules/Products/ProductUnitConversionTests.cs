/*
 * Checks ProductUnitManager's conversion of a quantity by a unit's exchange rate and its listing
 * of a product's units, all against product 5's four units seeded in the constructor. The manager
 * keeps the rates in the static ProductUnitExchange, so the constructor and Dispose both null it
 * to make it reload from this test's database. Bottle is the base unit at rate 1, case converts at
 * 12 and is the request unit, pack's binding is disabled and tray has rate 0.
 */
using System;
using System.IO;
using System.Data.SQLite;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PosTouch;
using PosTouch.DAL;
using Xunit;

namespace PeltaLin.Tests.Modules.Products
{
    using DBConnectionFactory = PeltaLin.Domain.Objects.DBConnectionFactory;

    // A product's units and their exchange rates to the base unit, as the product screens (stock
    // entry, batch arrival) read them from a till's posDB.
    [Collection("Domain database")]
    public class ProductUnitConversionTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "product-unit-" + Guid.NewGuid().ToString("N"));

        public ProductUnitConversionTests()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb); // the connections earlier tests left
            global::PosTouch.Program.InitializeDomain(Path.Combine(dir, "PosDB", "posDB.db"));
            Unit(1, "bottle", 1, 1, 0, 1);
            Unit(7, "case", 12, 0, 1, 1);
            Unit(8, "pack", 6, 0, 0, -1);   // binding removed
            Unit(9, "tray", 0, 0, 0, 1);    // no rate entered
            ProductUnitManager.ProductUnitExchange = null;   // drop the cached rates
        }

        public void Dispose()
        {
            ProductUnitManager.ProductUnitExchange = null;
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            SQLiteConnection.ClearAllPools();
        }

        /// <summary>
        /// The productUnit row is always enabled. Only the exchange row's enable, rate, isBase and
        /// isRequest differ, and every exchange row belongs to product 5.
        /// </summary>
        private static void Unit(long uid, string name, decimal rate, int isBase, int isRequest, int enable)
        {
            DBHelper.ExecuteCommand("INSERT INTO productUnit(uid, userId, name, enable) VALUES(@uid, 0, @name, 1)", new SQLiteParameter("@uid", uid), new SQLiteParameter("@name", name));
            DBHelper.ExecuteCommand("INSERT INTO productUnitExchange(productUid, productUnitUid, exchangeQuantity, isBase, isRequest, enable) VALUES(5, @uid, @rate, @base, @request, @enable)",
                new SQLiteParameter("@uid", uid), new SQLiteParameter("@rate", rate), new SQLiteParameter("@base", isBase),
                new SQLiteParameter("@request", isRequest), new SQLiteParameter("@enable", enable));
        }

        [Fact]
        public void Quantity_IsDividedByTheUnitsRate_UnlessTheRateIsMissingOrZero()
        {
            // 6 bottles in cases at rate 12: 6 / 12 = 0.5.
            Assert.Equal(0.5m, ProductUnitManager.GetQtyByProductUnitExchange(5, 7, 6m));
            // Pack is disabled, tray's rate 0 is not divided by, and product 6 has no rates, so
            // each of the three returns the 6 it was given.
            Assert.Equal(6m, ProductUnitManager.GetQtyByProductUnitExchange(5, 8, 6m));
            Assert.Equal(6m, ProductUnitManager.GetQtyByProductUnitExchange(5, 9, 6m));
            Assert.Equal(6m, ProductUnitManager.GetQtyByProductUnitExchange(6, 7, 6m));
            Assert.True(ProductUnitManager.IsExistsProductUnit);
        }

        [Fact]
        public void Units_ListBaseFirst_AndARequestOnlyAsksForTheRequestUnit()
        {
            // Bottle comes first because it is the base unit. The order of the others is not
            // checked, so they are sorted, and pack is absent because its binding is disabled.
            var units = ProductUnitManager.GetProductUnitByProductUId(5).Select(u => u.Name).ToList();
            Assert.Equal("bottle", units[0]);
            Assert.Equal(new[] { "case", "tray" }, units.Skip(1).OrderBy(n => n));
            // With the request flag set, only the unit marked isRequest is listed, so the case
            // alone comes back.
            Assert.Equal("case", ProductUnitManager.GetProductUnitByProductUId(5, true).Single().Name);
        }
    }
}
