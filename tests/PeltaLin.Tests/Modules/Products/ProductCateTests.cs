/*
 * Checks that the per-product cate rows reach both the product search and the cate repository that
 * the weighing-barcode parser uses. The constructor opens a fresh posDB and sets the static
 * PosClientContext.NewSellOff, which Dispose clears again so no later test sees it on. One test
 * seeds three products under the barcode prefix 690 with cate rows for only two of them. The other
 * seeds two scale products and parses a barcode for each under the rule FFWWWWWNNNNNC.
 */
using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using Xunit;

namespace PeltaLin.Tests.Modules.Products
{
    using global::PosTouch.DAL;
    using PeltaLin.Core;
    using PeltaLin.Domain.Objects;

    // The per-product cate rows (CateRepository, mapped by ObjectInitializer as the till maps it) as
    // the product search (PosTouch.DAL.ProductService) and the scale-label parser read them.
    [Collection("Domain database")]
    public class ProductCateTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "product-cate-" + Guid.NewGuid().ToString("N"));

        public ProductCateTests()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb); // the connections earlier tests left
            global::PosTouch.Program.InitializeDomain(Path.Combine(dir, "PosDB", "posDB.db"));
            // The flag is static and shared across tests. It is set per test here and reset in
            // Dispose, and the collection keeps other database tests from running while it is on.
            PosClientContext.NewSellOff = true;
        }

        public void Dispose()
        {
            PosClientContext.NewSellOff = false;
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            SQLiteConnection.ClearAllPools();
        }

        [Fact]
        public void Search_takes_sell_off_state_and_estimate_stock_from_each_products_cate_row()
        {
            foreach (var uid in new[] { 1L, 2L, 3L })
            {
                // The barcodes are 6901, 6902 and 6903, all sharing the prefix 690, so the search
                // below returns all three.
                DBHelper.ExecuteCommand("INSERT INTO product(uId, name, barcode, FullBarcode, enable) VALUES(@uid, 'p', @barcode, @barcode, 1)",
                    new SQLiteParameter("@uid", uid), new SQLiteParameter("@barcode", "690" + uid));
            }
            // Product 1 is sold off with 4 estimated in stock. Product 2 is not sold off, has no
            // estimate and is counted. Product 3 has no cate row at all.
            DBHelper.ExecuteCommand("INSERT INTO cate(productUid, sellState, estimateStock, isCounting) VALUES(1, 1, 4, 0), (2, 0, NULL, 1)");

            // Keying by uId makes each assertion independent of result order. ToDictionary would
            // throw if a product came back twice.
            var found = ProductService.GetProductMatching("690", null, false, false, false, false, "", true, -1, false).ToDictionary(p => p.uId);

            Assert.True(found[1].IsSellOff);
            Assert.Equal(4m, found[1].EstimateStock);
            Assert.False(found[2].IsSellOff);
            Assert.Null(found[2].EstimateStock);
            // no cate row: the product keeps what it had
            Assert.False(found[3].IsSellOff);
            // the weighing-barcode parsers ask for one product's row
            var cates = PeltaLin.Infrastructure.ObjectsContainer.GetObject<PeltaLin.Domain.Repositories.ICateRepository>();
            // The repository asks for one product's row, so product 2's isCounting flag of 1 comes
            // back directly.
            Assert.Equal(1, cates.GetCateByProductUId(2).isCounting);
            Assert.Null(cates.GetCateByProductUId(3));
        }

        [Fact]
        public void Scale_label_weight_area_is_kilograms_for_a_weighed_product_and_pieces_for_a_counted_one()
        {
            foreach (var uid in new[] { 1L, 2L })
            {
                // The barcodes are 2000001 and 2000002, which are the first seven digits of the
                // scale barcodes parsed below.
                DBHelper.ExecuteCommand("INSERT INTO product(uId, name, barcode, FullBarcode, enable) VALUES(@uid, 'p', @barcode, @barcode, 1)",
                    new SQLiteParameter("@uid", uid), new SQLiteParameter("@barcode", "200000" + uid));
            }
            // Only product 2 is marked as counted; product 1 has no cate row and is expected to be
            // read as a weighed product.
            DBHelper.ExecuteCommand("INSERT INTO cate(productUid, isCounting) VALUES(2, 1)");
            var parser = new PeltaLin.Domain.Services.Implementations.ProductWeightBarcodeRuleParser();
            // The rule has thirteen letters, one for each digit of the thirteen-digit barcodes
            // below.
            parser.InitBarcodeRule(new BarcodeRule { BarcodeRuleText = "FFWWWWWNNNNNC" });

            Assert.True(parser.TryParse("2000001000050", null, out BarcodeInfo weighed));
            // The same digits 00005 give 0.005 for the weighed product, read as kilograms, and 5
            // for the counted product, read as whole pieces.
            Assert.Equal(0.005m, weighed.WeightOrQuantity);
            Assert.True(parser.TryParse("2000002000050", null, out BarcodeInfo counted));
            Assert.Equal(5m, counted.WeightOrQuantity);
        }
    }
}
