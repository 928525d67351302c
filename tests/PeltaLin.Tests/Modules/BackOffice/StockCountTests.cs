/*
 * Loads a StockTakingSheet from a fresh till database holding three products and counts two of
 * them. The test checks the differences in units and at the selling price, then saves the sheet to
 * the business cache and loads it back. The stock-taking cache entry is deleted before and after
 * each test, so LoadCache sees only what the test itself saved.
 */
using System;
using System.IO;
using Xunit;

namespace PeltaLin.Tests.Modules.BackOffice
{
    using PeltaLin.Core;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Repositories;
    using PeltaLin.Domain.Repositories.Implementations;
    using PeltaLin.Infrastructure;
    using PeltaLin.StockTakingModule;
    using DBConnectionFactory = PeltaLin.Domain.Objects.DBConnectionFactory;

    /// <summary>
    /// A stock count of two products against the till's stock: the differences in units and at the selling
    /// price, and the count saved as the stock-taking business cache the module reads back on its next start.
    /// </summary>
    [Collection("Domain database")]
    public class StockCountTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "stockcount-" + Guid.NewGuid().ToString("N"));

        public StockCountTests()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb); // the connections earlier tests left
            global::PosTouch.Program.InitializeDomain(Path.Combine(dir, "PosDB", "posDB.db"));
            using (var conn = DBConnectionFactory.Create(Databases.PosDb))
            {
                // Cola sells at 3.5 with 10 in stock and chips at 6 with 5; the third product is
                // disabled.
                conn.ExecuteNonQuery("INSERT INTO product (uId, name, barcode, sellPrice, stock, enable) VALUES (1, 'cola', '6901', 3.5, 10, 1), (2, 'chips', '6902', 6, 5, 1), (3, 'old', '6903', 1, 4, 0)");
            }
            ObjectsContainer.GetObject<IBusinessCacheRepository>(false).DeleteCacheByUid(BusinessDataCacheType.StockTaking, 0L);
        }

        public void Dispose()
        {
            ObjectsContainer.GetObject<IBusinessCacheRepository>(false).DeleteCacheByUid(BusinessDataCacheType.StockTaking, 0L);
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            System.Data.SQLite.SQLiteConnection.ClearAllPools();
        }

        [Fact]
        public void TwoProductsCountedAgainstTheirStockGiveTheirDifferencesWhichAreSavedAndReadBack()
        {
            var sheet = StockTakingSheet.Load();
            Assert.Equal(2, sheet.UncountedNumber);   // the disabled product is not counted

            Assert.True(sheet.Count(1, 8));
            Assert.True(sheet.Count(2, 7));
            Assert.Equal(-2m, sheet.GetDifferenceStock(1));
            Assert.Equal(2m, sheet.GetDifferenceStock(2));
            // Counting 8 against a stock of 10 gives -2 units, which at 3.5 each is -7.
            Assert.Equal(-7m, sheet.GetDifferenceAmount(1));
            // Counting 7 against a stock of 5 gives +2 units, which at 6 each is 12; the total is
            // -7 + 12 = 5.
            Assert.Equal(12m, sheet.GetDifferenceAmount(2));
            Assert.Equal(5m, sheet.TotalDifferenceAmount);
            Assert.True(sheet.SaveCache());

            var resumed = StockTakingSheet.LoadCache();
            Assert.Equal(2, resumed.CountedNumber);
            Assert.Equal(new[] { 8m, 7m }, new[] { resumed.GetNewStock(1), resumed.GetNewStock(2) });
            Assert.Equal(new[] { -2m, 2m }, new[] { resumed.GetDifferenceStock(1), resumed.GetDifferenceStock(2) });
            // Compared in the sortable format, to the second.
            Assert.Equal(sheet.TakingStartDateTime.ToString("s"), resumed.TakingStartDateTime.ToString("s"));
        }

        [Fact]
        public void ANegativeCountOrAProductNotOnTheSheetIsRefusedAndNothingIsSavedUntilCounted()
        {
            var sheet = StockTakingSheet.Load();
            Assert.False(sheet.Count(1, -1));
            // Product 3 is disabled, so it is not on the sheet.
            Assert.False(sheet.Count(3, 2));
            Assert.Equal(0, sheet.CountedNumber);
            // The constructor cleared the cache and nothing was saved, so there is no sheet to
            // resume.
            Assert.Null(StockTakingSheet.LoadCache());
        }
    }
}
