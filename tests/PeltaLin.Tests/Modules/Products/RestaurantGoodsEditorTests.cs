/*
 * Checks ProductOfficeEditManager.GetEditDomainViewModel building a stock-in editor for two chosen
 * products and two units. Prices on a product's row are multiplied by the exchange rate of that
 * product's unit, and the editor sums the quantities typed into its rows. The constructor seeds
 * one rate, product 7 at 12 per unit 3, and drops the cached rates. Dispose also removes the temp
 * folder and ignores an IOException if a file is still held.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace PeltaLin.Tests.Modules.Products
{
    using global::PosTouch;
    using global::PosTouch.DAL;
    using global::PosTouch.ViewModels.ProductOffice.EditDomain;
    using PeltaLin.Core;
    using PeltaLin.Domain.Objects;

    // The restaurant version's goods editor as 074's ProductOfficeEditManager builds it for chosen goods: one row
    // per product, its prices scaled by the unit's exchange rate read from the till's posDB.
    [Collection("Domain database")]
    public class RestaurantGoodsEditorTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "goods-editor-" + Guid.NewGuid().ToString("N"));

        public RestaurantGoodsEditorTests()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            Program.InitializeDomain(Path.Combine(dir, "PosDB", "posDB.db"));
            // a case of Cola holds 12 bottles
            DBHelper.ExecuteCommand("INSERT INTO productUnitExchange(productUid, productUnitUid, exchangeQuantity, isBase, enable) VALUES(7, 3, 12, 0, 1)");
            // The rates are cached statically, so clearing the cache makes the row inserted just
            // above the one that is read.
            ProductUnitManager.ProductUnitExchange = null;
        }

        public void Dispose()
        {
            ProductUnitManager.ProductUnitExchange = null;
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            System.Data.SQLite.SQLiteConnection.ClearAllPools();
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }

        [Fact]
        public void Rows_take_the_prices_of_the_chosen_unit_and_the_editor_totals_their_quantities()
        {
            var cola = new Product { uId = 7, name = "Cola", buyPrice = 2.5m, sellPrice = 4m, TransferPrice = 3m };
            var water = new Product { uId = 8, name = "Water", buyPrice = 1m, sellPrice = 2m };
            var units = new List<ProductUnit> { new ProductUnit { UId = 3, Name = "case" }, new ProductUnit { UId = 4, Name = "bottle" } };

            var editor = new ProductOfficeEditManager().GetEditDomainViewModel(new List<Product> { cola, water }, units, EditPageType.Stockin, "Stock in");

            Assert.Equal(EditPageType.Stockin, editor.PageType);
            // The expected title joins the given title and the name Water with a hyphen.
            Assert.Equal("Stock in-Water", editor.Title);
            var colaRow = editor.Items.Single(o => o.ProductUid == 7);
            // Each price is multiplied by the case rate of 12: buy 2.5 × 12 = 30, sell 4 × 12 = 48
            // and transfer 3 × 12 = 36.
            Assert.Equal(30m, colaRow.BuyPrice);   // 2.5 a bottle, 12 bottles a case
            Assert.Equal(48m, colaRow.SellPrice);
            Assert.Equal(36m, colaRow.TransferPrice);
            // The unit name is appended to the product name in full-width parentheses.
            Assert.Equal("Cola（case）", colaRow.Name);
            var waterRow = editor.Items.Single(o => o.ProductUid == 8);
            Assert.Equal(1m, waterRow.BuyPrice);    // no exchange rate for the bottle: the product's own price

            colaRow.Quantity = 2;
            waterRow.Quantity = 5;
            // The total count is 2 + 5 = 7 and is expected at the end of the info text.
            Assert.EndsWith("7", editor.TotalCountInfo);
            // TotalAmount is a string, so it is parsed with the invariant culture. 2 cases × 30 =
            // 60.
            Assert.Equal(60m, decimal.Parse(colaRow.TotalAmount, System.Globalization.CultureInfo.InvariantCulture));
        }
    }
}
