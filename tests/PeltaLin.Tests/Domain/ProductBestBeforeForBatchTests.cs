/*
 * Checks how a catering till's sale product list marks products whose batches have passed their
 * best-before dates. The constructor builds a fresh domain database and switches the static
 * industry version to Catering, which Dispose sets back to All. The test seeds three products in
 * category 2, five batches and their before and after dates. It then reads the list back ordered
 * by uid and compares each product's BatchStockState and BatchStock.
 */
using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using Xunit;

namespace PeltaLin.Tests.Domain
{
    using global::PosTouch.DAL;
    using PeltaLin.Core;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Repositories;

    /// <summary>A catering till's product page (GetProductsWithCategoryForSale) marking products whose batches near
    /// their best-before date, through the IProductBestBeforeForBatchRepository ObjectInitializer maps, over a posDB.</summary>
    [Collection("Domain database")]
    public class ProductBestBeforeForBatchTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "best-before-" + Guid.NewGuid().ToString("N"));

        public ProductBestBeforeForBatchTests()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb); // the connections earlier tests left
            global::PosTouch.Program.InitializeDomain(Path.Combine(dir, "PosDB", "posDB.db"));
            PosClientContext.IndustryVersion = IndustryVersion.Catering;
        }

        public void Dispose()
        {
            PosClientContext.IndustryVersion = IndustryVersion.All;
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            SQLiteConnection.ClearAllPools();
        }

        [Fact]
        public void PastAfterDateBatchesMarkState2_PastBeforeDateOnlyState1_EmptyOrDisabledBatchesNothing()
        {
            var now = DateTime.Now;
            foreach (var uid in new long[] { 1, 2, 3 })
            {
                // The barcodes 6901 to 6903 are bound as parameters, so each product row gets its
                // own value from the loop.
                DBHelper.ExecuteCommand("INSERT INTO product(uId, name, barcode, categoryUId, enable) VALUES(@uid, 'p', @barcode, 2, 1)",
                    new SQLiteParameter("@uid", uid), new SQLiteParameter("@barcode", "690" + uid));
            }
            // Batch 30 is disabled and batch 31 has no stock, so product 3's two expired batches
            // are expected to count for nothing.
            DBHelper.ExecuteCommand("INSERT INTO ProductBatch(uid, enabled, currentStock) VALUES(10, 1, 3), (11, 1, 5), (20, 1, 4), (30, 0, 6), (31, 1, 0)");
            var repository = InstanceFactory.Current.GetInstance<IProductBestBeforeForBatchRepository>();
            // For product 1, batch 10 is past both dates and batch 11 is past only its before
            // date. Product 2's batch 20 is past only its before date.
            Assert.True(repository.AddOrUpdateProductBestBeforeForBatch(new[]
            {
                new ProductBestBeforeForBatch { productBatchUid = 10, productUid = 1, beforeDateTime = now.AddDays(-2), afterDateTime = now.AddDays(-1) },
                new ProductBestBeforeForBatch { productBatchUid = 11, productUid = 1, beforeDateTime = now.AddDays(-1), afterDateTime = now.AddDays(1) },
                new ProductBestBeforeForBatch { productBatchUid = 20, productUid = 2, beforeDateTime = now.AddDays(-1), afterDateTime = now.AddDays(1) },
                new ProductBestBeforeForBatch { productBatchUid = 30, productUid = 3, beforeDateTime = now.AddDays(-2), afterDateTime = now.AddDays(-1) },
                new ProductBestBeforeForBatch { productBatchUid = 31, productUid = 3, beforeDateTime = now.AddDays(-2), afterDateTime = now.AddDays(-1) },
            }));

            // Ordering by uId lines the results up as products 1, 2 and 3 for the array
            // comparisons.
            var products = InstanceFactory.Current.GetInstance<IProductRepository>().GetProductsWithCategoryForSale(2, true, 1, 10, out int count, "").OrderBy(p => p.uId).ToList();

            // Product 1 gets state 2 with stock 3, which is batch 10's stock alone, not 3 + 5 with
            // batch 11. Product 2 gets state 1 with batch 20's 4. Product 3 gets 0 and 0.
            Assert.Equal(new[] { 2, 1, 0 }, products.Select(p => p.BatchStockState).ToArray());
            Assert.Equal(new[] { 3M, 4M, 0M }, products.Select(p => p.BatchStock).ToArray());
        }
    }
}
