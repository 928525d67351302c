/*
 * Exercises the till's static data-access helpers against a fresh posDB: each test writes rows
 * through a service call or raw SQL via DBHelper and reads them back through the managers and
 * services the screens use. The constructor closes any connection left by an earlier test before
 * InitializeDomain, since the helpers work on the shared posDB connection rather than one the test
 * holds. Dispose closes the connections and clears the SQLite pools.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace PeltaLin.Tests.PosTouch
{
    using global::PosTouch;
    using global::PosTouch.DAL;
    using PeltaLin.Core;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Infrastructure.Data.Log;

    // The till's data-access services (PosTouch DAL through DBHelper) on a fresh keyed posDB in a
    // temp folder, laid out by DatabaseContext as on a till.
    [Collection("Domain database")]
    public class PosTouchDalTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "postouch-dal-" + Guid.NewGuid().ToString("N"));

        public PosTouchDalTests()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb); // the connections earlier tests left
            // Each instance's own GUID folder gives every test an empty database.
            Program.InitializeDomain(Path.Combine(dir, "PosDB", "posDB.db"));
        }

        public void Dispose()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            System.Data.SQLite.SQLiteConnection.ClearAllPools();
        }

        [Fact]
        public void Category_saved_by_the_DAL_is_found_through_its_products_barcode()
        {
            Assert.True(CategoryService.AddCategory(new Category { uid = 31, name = "Drinks", enable = 1, categoryOrder = 4, categoryType = 2 }));
            // The product links to category 31 by categoryUId, and that link is what the barcode
            // lookup below follows.
            DBHelper.ExecuteCommand("INSERT INTO product(uId, name, barcode, categoryUId, enable) VALUES(@uid, @name, @barcode, @cat, 1)",
                new System.Data.SQLite.SQLiteParameter("@uid", 501L), new System.Data.SQLite.SQLiteParameter("@name", "Tea"),
                new System.Data.SQLite.SQLiteParameter("@barcode", "6901"), new System.Data.SQLite.SQLiteParameter("@cat", 31L));

            var category = CategoryManager.GetCategoryByBarcode("6901");
            Assert.Equal("Drinks", category.name);
            Assert.Equal(4, category.categoryOrder);
            Assert.Equal(new long[] { 31 }, CategoryManager.GetAllCategories().Select(c => c.uid).ToArray());
            // An unknown barcode yields a category object rather than null, with its name left
            // null.
            Assert.Null(CategoryManager.GetCategoryByBarcode("0000").name); // unknown barcode: an empty category
        }

        [Fact]
        public void A_product_labels_supplier_field_prints_the_products_supplier()
        {
            DBHelper.ExecuteCommand("INSERT INTO supplier(uId, name, enable) VALUES(7, 'Green Farm', 1)");
            DBHelper.ExecuteCommand("INSERT INTO product(uId, name, barcode, supplierUId, enable) VALUES(601, 'Milk', '6911', 7, 1)");

            // The label model holds the product read back by uid 601, whose supplierUId 7 points
            // at the supplier row.
            var label = new global::PosTouch._Common.Printer.PrintDataReader.Label.NewProductGDIPrinterTempModel { P = ProductService.GetProductByUId(601) };
            // The placeholder in the template text is replaced with that supplier's name.
            Assert.Equal("Green Farm", new global::PosTouch._Common.Printer.PrintDataReader.Label.GDIPrintDataReader().Read(label, "#{供应商}"));
        }

        [Fact]
        public void Notices_are_paged_and_expired_ones_are_not_recent()
        {
            // Message 1 never ends, 2 ended a day ago and 3 ends tomorrow; creation times rise
            // with the uid, one minute apart.
            foreach (var (uid, end) in new[] { (1L, (DateTime?)null), (2L, DateTime.Now.AddDays(-1)), (3L, DateTime.Now.AddDays(1)) })
            {
                Assert.True(PopupMessageService.AddPopupMessage(new PopupMessage { id = uid, uid = uid, title = "t" + uid, message = "m" + uid, createdDatetime = DateTime.Now.AddMinutes(uid), endDatetime = end }));
            }

            int count = 0;
            // Page 2 of size 2 over three messages holds only the third, while count is set to the
            // total of 3.
            var page = PopupMessageService.GetPopupMessageListPager(ref count, 2, 2);
            Assert.Equal(3, count);
            Assert.Equal(new long[] { 3 }, page.Select(m => m.uid).ToArray());
            // Recent messages leave out uid 2, whose end time has passed, and keep uid 1, which
            // has no end.
            Assert.Equal(new long[] { 1, 3 }, PopupMessageService.GetRecentlyPopupMessage().Select(m => m.uid).ToArray());

            Assert.True(PopupMessageService.DeletePopupMessageByUid(1));
            // A second delete of the same uid returns false because the row is gone.
            Assert.False(PopupMessageService.DeletePopupMessageByUid(1));
        }

        [Fact]
        public void The_customer_displays_big_ads_include_those_stored_without_a_range_type()
        {
            // Rows 1 and 2 have range type NULL and 0 and are returned; rows 3 and 4, with types 2
            // and 1, are left out.
            DBHelper.ExecuteCommand("INSERT INTO secondScreenAD(uid, enabled, rangeType, orderIndex, fileUrl) VALUES(1, 1, NULL, 1, 'a.png'), (2, 1, 0, 2, 'b.png'), (3, 1, 2, 3, 'small.png'), (4, 1, 1, 4, 'c.png')");

            Assert.Equal(new long[] { 1, 2 }, new SecondScreenADService().GetSecondScreenAD().Select(a => a.Uid).ToArray());
        }

        [Fact]
        public void Guiders_for_a_product_leave_out_those_limited_to_other_products()
        {
            DBHelper.ExecuteCommand("INSERT INTO guider(uId, jobNumber, name, enable, limitGuideProduct) VALUES(21, '001', 'Any', 1, 0), (22, '002', 'Wine', NULL, 1)");
            DBHelper.ExecuteCommand("INSERT INTO guiderproductselectionruleitem(guiderUid, entityType, entityKey, includeType) VALUES(22, 'product', '600', 1)");

            // Guider 22 is limited and has an include rule only for product 600, so product 500
            // lists just the unlimited guider 21.
            Assert.Equal(new[] { "Any" }, GuiderManager.GetAllGuiders(500).Select(g => g.Name).ToArray());
            // For product 600 both guiders are listed, even though guider 22's enable is NULL.
            Assert.Equal(new[] { "Any", "Wine" }, GuiderManager.GetAllGuiders(600).Select(g => g.Name).ToArray());
        }
    }
}
