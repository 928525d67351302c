/*
 * Checks ModuleRepository.DictCaseProductItem, which the product module builds from
 * caseProductItemForRetail rows. Each row links a case product to the item product it contains and
 * the number of items per case. Only rules whose case product exists and is enabled are expected
 * to appear in the dictionary. Each test seeds products and rules in a fresh posDB through the two
 * helpers.
 */
using System;
using System.IO;
using System.Data.SQLite;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.ProductModule;
using PosTouch.DAL;
using Xunit;

namespace PeltaLin.Tests.Modules.Products
{
    using DBConnectionFactory = PeltaLin.Domain.Objects.DBConnectionFactory;

    // The case/item rules a pack is split by, read by the product module from a till's posDB.
    [Collection("Domain database")]
    public class ProductPackRulesTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "product-pack-" + Guid.NewGuid().ToString("N"));

        public ProductPackRulesTests()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb); // the connections earlier tests left
            global::PosTouch.Program.InitializeDomain(Path.Combine(dir, "PosDB", "posDB.db"));
        }

        public void Dispose()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            SQLiteConnection.ClearAllPools();
        }

        /// <summary>
        /// Inserts a bare product row with only a uid, a name and the enable flag; barcodes are not
        /// needed for the case rules.
        /// </summary>
        private static void Product(long uid, int enable)
        {
            DBHelper.ExecuteCommand("INSERT INTO product(uId, name, enable) VALUES(@uid, 'p', @enable)", new SQLiteParameter("@uid", uid), new SQLiteParameter("@enable", enable));
        }

        /// <summary>
        /// One rule row: case product caseUid holds quantity units of item product itemUid.
        /// </summary>
        private static void Rule(long uid, long caseUid, long itemUid, decimal quantity)
        {
            DBHelper.ExecuteCommand("INSERT INTO caseProductItemForRetail(uid, caseProductUid, caseItemProductUid, caseItemProductQuantity) VALUES(@uid, @case, @item, @qty)",
                new SQLiteParameter("@uid", uid), new SQLiteParameter("@case", caseUid), new SQLiteParameter("@item", itemUid), new SQLiteParameter("@qty", quantity));
        }

        [Fact]
        public void EachItem_MapsToItsEnabledCase_WithItemsPerCase()
        {
            Product(1, 1);   // case of 12 bottles
            Product(3, 0);   // disabled case
            // Rule 10 links enabled case 1 to 12 of item 2. Rule 11 points at the disabled case 3,
            // and rule 12 at case 99, which has no product row.
            Rule(10, 1, 2, 12m);
            Rule(11, 3, 4, 6m);
            Rule(12, 99, 5, 2m); // case product missing

            var rules = new ModuleRepository().DictCaseProductItem;

            // Only rule 10 should survive both filters. The dictionary key is not checked, only
            // the rule stored under it.
            var bottle = Assert.Single(rules).Value;
            Assert.Equal(2, bottle.caseItemProductUid);
            Assert.Equal(1, bottle.caseProductUid);
            Assert.Equal(12m, bottle.caseItemProductQuantity);
        }
    }
}
