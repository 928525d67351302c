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

    // The reads the common-product page (CommonProductModule) makes on a fresh posDB: its category
    // tree (CategoryViewModel.InitData) and one category's products a page at a time
    // (CategoryItemViewModel's paging).
    [Collection("Domain database")]
    public class CommonProductQueryTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "common-product-" + Guid.NewGuid().ToString("N"));

        public CommonProductQueryTests()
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
        public void Category_tree_leaves_out_disabled_and_combo_categories_and_products_come_a_page_at_a_time_with_the_total()
        {
            // 9527 is the promotion-combo category; 3 is disabled
            DBHelper.ExecuteCommand("INSERT INTO category(uId, parentId, name, enable) VALUES(1, 0, 'drinks', 1), (2, 1, 'tea', 1), (3, 0, 'old', 0), (9527, 0, 'combo', 1)");
            foreach (var (uid, enable) in new[] { (1L, 1), (2L, 1), (3L, 0), (4L, 1), (5L, 1) })
            {
                DBHelper.ExecuteCommand("INSERT INTO product(uId, name, barcode, categoryUId, enable) VALUES(@uid, @name, @barcode, 2, @enable)",
                    new SQLiteParameter("@uid", uid), new SQLiteParameter("@name", "p" + uid),
                    new SQLiteParameter("@barcode", "690" + uid), new SQLiteParameter("@enable", enable));
            }

            var categories = new CategoryRepository().GetALLCategorysForCommonProduct(null, true).ToDictionary(c => c.uid);
            Assert.Equal(new long[] { 1, 2 }, categories.Keys.OrderBy(u => u).ToArray());
            Assert.True(categories[1].IsParentNode);
            Assert.False(categories[2].IsParentNode);
            Assert.Equal(1, categories[2].parentId);

            // the page's call: 4 products on sale, 3 a page; page 2 holds the last one
            var products = InstanceFactory.Current.GetInstance<IProductRepository>().GetProductsWithCategoryForSale(2, true, 2, 3, out int count, "");
            Assert.Equal(4, count);
            Assert.Equal(new long[] { 5 }, products.Select(p => p.uId).ToArray());
        }
    }
}
