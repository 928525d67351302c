/*
 * Checks ProductService.GetProductMatching, the search the pack page runs, on a fresh posDB. An
 * exact barcode should return only its own product, a prefix should return every enabled product
 * it matches, and disabled products should never come back from the search. The constructor and
 * Dispose follow the other database tests: close the old connections, initialize a new file, then
 * close and clear the pools.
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
    using PeltaLin.Domain.Repositories;
    using PeltaLin.Domain.Repositories.Implementations;

    // The product search the pack page runs (PosTouch.DAL.ProductService) on a fresh posDB.
    [Collection("Domain database")]
    public class ProductMatchingTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "product-matching-" + Guid.NewGuid().ToString("N"));

        public ProductMatchingTests()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb); // the connections earlier tests left
            global::PosTouch.Program.InitializeDomain(Path.Combine(dir, "PosDB", "posDB.db"));
        }

        public void Dispose()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            SQLiteConnection.ClearAllPools();
        }

        [Fact]
        public void Exact_barcode_wins_over_partial_hits_and_disabled_products_are_never_found()
        {
            // Products 1 and 3 share the barcode 6901 but 3 is disabled. Product 2's barcode 69012
            // starts with 6901, so only the exact-match rule keeps it out of the first search.
            foreach (var (uid, barcode, enable) in new[] { (1L, "6901", 1), (2L, "69012", 1), (3L, "6901", 0) })
            {
                DBHelper.ExecuteCommand("INSERT INTO product(uId, name, barcode, FullBarcode, enable) VALUES(@uid, @name, @barcode, @barcode, @enable)",
                    new SQLiteParameter("@uid", uid), new SQLiteParameter("@name", "p" + uid),
                    new SQLiteParameter("@barcode", barcode), new SQLiteParameter("@enable", enable));
            }

            // the pack page's call: an exact barcode gives that product alone
            Assert.Equal(new long[] { 1 }, ProductService.GetProductMatching("6901", null, false, false, false, false, "", true, -1, false).Select(p => p.uId).ToArray());
            // no exact hit: the partial barcode matches, still without the disabled product
            Assert.Equal(new long[] { 1, 2 }, ProductService.GetProductMatching("690", null, false, false, false, false, "", true, -1, false).Select(p => p.uId).OrderBy(u => u).ToArray());
            // GetAllProducts is expected to count all three rows, the disabled product too, so the
            // enable filter belongs to the matching search only.
            Assert.Equal(3, ProductService.GetAllProducts().Count);
        }
    }
}
