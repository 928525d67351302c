/*
 * Checks two reads from a fresh posDB: the batch repository's list of one product's stored
 * batches, and the arrival repository's batches on one arrival document together with the unit
 * exchange rate for that product. Each test builds its own database file in the constructor, then
 * seeds supplier 3 and a batch price for product 5's batch 'B-old'. Dispose closes the posDB
 * connections and clears the SQLite pools so the next test can open its own file.
 */
using System;
using System.IO;
using System.Data.SQLite;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories.Implementations;
using PosTouch.DAL;
using Xunit;

namespace PeltaLin.Tests.Modules.Products
{
    using DBConnectionFactory = PeltaLin.Domain.Objects.DBConnectionFactory;

    // Batches recorded on an arrival document with the unit rate the arrival screen shows them in
    // (ProductBatchArrivalViewModel), and the stored batches the batch module sells from.
    [Collection("Domain database")]
    public class ProductBatchArrivalTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for every test, so each test gets a new folder named with a
        /// dash-free GUID and starts from an empty posDB.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "product-batch-" + Guid.NewGuid().ToString("N"));

        public ProductBatchArrivalTests()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb); // the connections earlier tests left
            global::PosTouch.Program.InitializeDomain(Path.Combine(dir, "PosDB", "posDB.db"));
            // Supplier 3 is the supplierUid the Batch helper gives every batch, so each listed
            // batch can be expected to carry the name 'Acme'.
            DBHelper.ExecuteCommand("INSERT INTO supplier(uId, name) VALUES(3, 'Acme')");
            // Only 'B-old' of product 5 has a price row, so the first test can expect 2.5 on B-old
            // and no price on B-new.
            DBHelper.ExecuteCommand("INSERT INTO productbatchprice(productUid, batchNO, batchPrice) VALUES(5, 'B-old', 2.5)");
        }

        public void Dispose()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            // Releases pooled SQLite handles so the temp database file is not held open after the
            // test.
            SQLiteConnection.ClearAllPools();
        }

        /// <summary>
        /// Every batch gets stock 10 and supplier 3. The day sets how old the batch is, current is
        /// the stock left, and enabled defaults to 1.
        /// </summary>
        private static ProductBatch Batch(long uid, long productUid, string no, int day, decimal current, int enabled = 1)
        {
            return new ProductBatch { uid = uid, productUid = productUid, batchNO = no, stock = 10, currentStock = current, datetime = new DateTime(2026, 3, day), enabled = enabled, supplierUid = 3 };
        }

        [Fact]
        public void ArrivedBatches_ComeBackOldestFirst_OnlyEnabledWithStockLeft()
        {
            var repository = new ProductBatchRepository();
            // Product 5 gets B-new (day 9, 4 left), B-old (day 2, 6 left), B-empty (0 left) and
            // the disabled B-off. Product 6 gets B-other.
            Assert.True(repository.AddOrUpdateRange(new[]
            {
                Batch(1, 5, "B-new", 9, 4),
                Batch(2, 5, "B-old", 2, 6),
                Batch(3, 5, "B-empty", 1, 0),
                Batch(4, 5, "B-off", 1, 8, enabled: 0),
                Batch(5, 6, "B-other", 1, 8),
            }));
            // Uid 1 is written again with 3 left, so the second write is expected to update the
            // row, not to add a second B-new.
            Assert.True(repository.AddOrUpdateRange(new[] { Batch(1, 5, "B-new", 9, 3) }));   // the same batch again

            var batches = repository.GetByProductUid(5).ToList();

            // B-empty is dropped for zero stock, B-off because it is disabled and B-other because
            // it belongs to product 6. B-old (day 2) comes before B-new (day 9).
            Assert.Equal(new[] { "B-old", "B-new" }, batches.Select(b => b.batchNO));
            Assert.Equal(3m, batches[1].currentStock);
            Assert.Equal("Acme", batches[0].supplierName);
            Assert.Equal(2.5m, batches[0].batchPrice);
            // B-new has no productbatchprice row, so its price stays null rather than falling back
            // to zero.
            Assert.Null(batches[1].batchPrice);
        }

        [Fact]
        public void ArrivalDocument_GivesItsBatchesOfTheProduct_AndTheRateOfTheChosenUnit()
        {
            // Document 70 holds B1 for product 5 and B2 for product 6, and document 71 holds B3
            // for product 5. Asking for document 70 and product 5 should therefore give B1 alone.
            DBHelper.ExecuteCommand("INSERT INTO stockFlowItemBatch(stockFlowId, productUid, batchNO, updateStock, giftQuantity) VALUES(70, 5, 'B1', 24, 12), (70, 6, 'B2', 5, 0), (71, 5, 'B3', 1, 0)");
            DBHelper.ExecuteCommand("INSERT INTO productUnit(uid, name, enable) VALUES(7, 'case', 1), (8, 'pack', 1)");
            // Unit 7 is bound to product 5 at 12 per unit. Unit 8 is bound at 6, but its exchange
            // row has enable -1.
            DBHelper.ExecuteCommand("INSERT INTO productUnitExchange(productUid, productUnitUid, exchangeQuantity, isBase, enable) VALUES(5, 7, 12, 0, 1), (5, 8, 6, 0, -1)");

            var batch = Assert.Single(new ProductArrivalRepository().GetStockFlowItemBatchs(70, new long[] { 5 }));
            var units = new ProductUnitExchangeRepository();

            Assert.Equal("B1", batch.batchNO);
            Assert.Equal(24m, batch.updateStock);
            Assert.Equal(12m, batch.giftQuantity);
            Assert.Equal(12m, units.GetProductUnitExchange(5, 7).ExchangeQuantity);   // 24 arrive as 2 cases
            Assert.Null(units.GetProductUnitExchange(5, 8));                           // unit removed
        }
    }
}
