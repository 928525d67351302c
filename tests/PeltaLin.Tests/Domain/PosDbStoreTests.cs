/*
 * Exercises the keyed till database through the same start-up the till runs: each test gets a
 * fresh temp folder, InitializeDomain creates posDB inside it, and the repositories then read and
 * write it through DBConnectionFactory's Databases.PosDb connection. Tests seed rows with raw SQL,
 * call one repository method, and check the result or the table contents with SQL again. The
 * Domain database collection keeps these classes from running in parallel, because they all share
 * the factory's static connections, and the constructor and Dispose close those connections on
 * each side of every test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace PeltaLin.Tests.Domain
{
    using PeltaLin.Core;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Repositories;
    using PeltaLin.Domain.Repositories.Implementations;

    /// <summary>The keyed till database (PosDb) through DatabaseContext's own password and paths.</summary>
    [Collection("Domain database")]
    public class PosDbStoreTests : IDisposable
    {
        /// <summary>
        /// A new GUID per instance, and xUnit makes one instance per test, so every test starts
        /// from an empty folder and an unseeded database.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "domain-posdb-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Holds the database's file path, which the keyed-header test opens directly.
        /// </summary>
        private readonly string dbFile;

        public PosDbStoreTests()
        {
            // InitializeDomain points the factory at a new path, so connections still open on an
            // earlier test's file must be closed first.
            DBConnectionFactory.CloseConnections(Databases.PosDb); // the connections earlier tests left
            // the till's start creates its database in the empty folder
            global::PosTouch.Program.InitializeDomain(Path.Combine(dir, "PosDB", "posDB.db"));
            // Its value is opened with File.OpenRead in the keyed-header test, so it must name the
            // file InitializeDomain created.
            dbFile = DBConnectionFactory.CreateConnectionStringByDir(Databases.PosDb, dir);
        }

        public void Dispose()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            // Pooled SQLite connections can keep the file open after CloseConnections, and then
            // the recursive delete below would fail.
            System.Data.SQLite.SQLiteConnection.ClearAllPools();
            Directory.Delete(dir, true);
        }

        [Fact]
        public void FreshPosDbIsKeyedAndGetsTheSellingTables()
        {
            using (var conn = DBConnectionFactory.Create(Databases.PosDb))
            {
                conn.ExecuteNonQuery("INSERT INTO systemSetting (id, value) VALUES ('kept', '1')");
            }
            // The database already exists after the constructor, so this checks that the call
            // reports success and keeps the 'kept' row.
            Assert.True(DatabaseContext.IfNotExitCreateDB(Databases.PosDb)); // an existing database is left as it is
            using (var conn = DBConnectionFactory.Create(Databases.PosDb))
            {
                // A count of 6 means each of the six core selling tables exists, whatever the case
                // of its name.
                Assert.Equal(6L, Convert.ToInt64(conn.ExecuteScalar("SELECT count(*) FROM sqlite_master WHERE type='table' AND name COLLATE NOCASE IN ('product','category','ticket','ticketItem','ticketPayment','systemSetting')")));
                Assert.Equal("1", conn.ExecuteScalar("SELECT value FROM systemSetting WHERE id='kept'"));
            }
            // A plain SQLite file begins with the 15 ASCII bytes of "SQLite format 3"; a keyed
            // file must not, which proves the password was applied.
            var head = new byte[15];
            using (var file = File.OpenRead(dbFile)) file.Read(head, 0, head.Length);
            Assert.NotEqual("SQLite format 3", System.Text.Encoding.ASCII.GetString(head));
        }

        [Fact]
        public void TicketWithItemsAndPaymentsIsSavedAndReadBack()
        {
            var repository = new TicketRepository();
            var ticket = new Ticket { UId = 7001, Sn = "S7001", Datetime = DateTime.Now, TotalAmount = 25m };
            var items = new List<TicketItem> { new TicketItem { UId = 1, TicketUId = 7001, Name = "tea", Barcode = "6901", SellPrice = 12.5m, Quantity = 2, TotalAmount = 25m, Datetime = DateTime.Now } };
            var payments = new List<TicketPayment> { new TicketPayment { UId = 2, TicketUId = 7001, PayMethod = "Cash", PayMethodCode = 1, Amount = 25m, PaymentId = 900 } };
            // Running the save twice matters because the Single() reads below would throw if the
            // second save had added a duplicate item or payment.
            for (int i = 0; i < 2; i++) // saving again overwrites the ticket instead of duplicating it
            {
                using (var conn = DBConnectionFactory.Create(Databases.PosDb))
                using (var tran = conn.BeginTransaction())
                {
                    // The transaction belongs to the caller, so nothing is visible to the
                    // repository reads until Commit.
                    Assert.True(repository.AddTicket(tran, ticket, payments, items));
                    tran.Commit();
                }
            }

            Assert.Equal(25m, repository.GetByTicketSn("S7001").TotalAmount);
            var item = repository.GetTicketItemByTicketId(7001).Single();
            // Quantity and price come back as decimals (2m, 12.5m), and PaymentId as a long,
            // because Assert.Equal on object arrays compares types as well as values.
            Assert.Equal(new object[] { "6901", 2m, 12.5m }, new object[] { item.Barcode, item.Quantity, item.SellPrice });
            var payment = new TicketPaymentRepository().GetTicketPaymentsByTicketUId(7001).Single();
            Assert.Equal(new object[] { 25m, 900L }, new object[] { payment.Amount, payment.PaymentId });
            Assert.True(new TicketItemRepository().ExistTicketItem("6901", -1));
        }

        [Fact]
        public void ProductIsSavedWithItsSeriesSplitFromTheBarcodeAndReadBack()
        {
            var repository = new ProductRepository();
            // The barcode "6901-2" is stored as barcode "6901" plus series "2", split at the dash,
            // as the read-back below checks.
            Assert.True(repository.AddProductList(new List<Product> { new Product { uId = 501, userId = 1, name = "tea", barcode = "6901-2", sellPrice = 3.5m, stock = 10, enable = 1 } }));

            var product = repository.GetProductByUId(501);
            Assert.Equal(new object[] { "tea", "6901", "2", 3.5m }, new object[] { product.name, product.barcode, product.series, product.sellPrice });
        }

        [Fact]
        public void SyncedCategoryIsReadBackByUidAndName()
        {
            using (var conn = DBConnectionFactory.Create(Databases.PosDb))
            {
                conn.ExecuteNonQuery("INSERT INTO category (uId, userId, parentId, name, enable) VALUES (31, 1, 0, 'Drinks', 1)");
            }
            var repository = new CategoryRepository();
            Assert.Equal("Drinks", repository.GetCategoryByUid(31).name);
            Assert.Equal(31L, repository.GetCategoryByName("Drinks").uid);
            // An unknown uid yields null rather than an exception.
            Assert.Null(repository.GetCategoryByUid(32));
        }

        [Fact]
        public void ALimitedCashierPagesTheCategoriesItMaySellAtATable()
        {
            using (var conn = DBConnectionFactory.Create(Databases.PosDb))
            {
                conn.ExecuteNonQuery("INSERT INTO category (uId, userId, parentId, name, enable) VALUES (41, 1, 0, 'Tea', 1), (42, 1, 0, 'Wine', 1)");
                conn.ExecuteNonQuery("INSERT INTO product (uId, userId, categoryUId, name, enable) VALUES (601, 1, 41, 'green tea', 1), (602, 1, 42, 'red wine', 1)");
                // wine is served at table 9 only
                conn.ExecuteNonQuery("INSERT INTO productRestaurantTable (productUid, tableUid) VALUES (602, 9)");
                conn.ExecuteNonQuery("INSERT INTO cashierProductAuth (categoryUid, cashierUid) VALUES (41, 7), (42, 7)");
            }
            // Cashier.Current is static; the old value is restored in finally so later tests in
            // the collection never see cashier 7.
            var cashierBefore = Cashier.Current;
            // LimitProductAuth 1 turns on the per-category limit, so only categories listed in
            // cashierProductAuth for uid 7 can appear.
            Cashier.Current = new Cashier { UId = 7, LimitProductAuth = 1 };
            try
            {
                int count;
                // Cashier 7 may sell both categories, so Wine drops out only because its sole
                // product is tied to table 9; count is the total number of matching categories,
                // not just the size of this page.
                var categories = new CategoryRepository().GetCategoriesWithPage(0L, 0, 10, false, out count, true, 5);
                Assert.Equal(new[] { "Tea" }, categories.Select(c => c.name));
                Assert.Equal(1, count);
            }
            finally
            {
                Cashier.Current = cashierBefore;
            }
        }

        [Fact]
        public void SellOffSearchPagesTheExactMatchFirst()
        {
            using (var conn = DBConnectionFactory.Create(Databases.PosDb))
            {
                conn.ExecuteNonQuery("INSERT INTO product (uId, userId, name, enable) VALUES (601, 1, 'milk tea', 1), (602, 1, 'ice tea', 1), (701, 1, 'tea', 1)");
            }
            var repository = new ProductRepository();
            int count;
            // Page 1 with size 2 puts the exact name "tea" ahead of the two partial matches, and
            // count reports all 3 matches, so page 2 holds only the remaining "ice tea".
            Assert.Equal(new[] { "tea", "milk tea" }, repository.GetSellOffProductsWithKeyword("tea", 1, 2, out count).Select(p => p.name));
            Assert.Equal(3, count);
            Assert.Equal(new[] { "ice tea" }, repository.GetSellOffProductsWithKeyword("tea", 2, 2, out count).Select(p => p.name));
        }

        [Fact]
        public void ScaleAndPromotionRuleSearchesPageTheExactMatchFirst()
        {
            using (var conn = DBConnectionFactory.Create(Databases.PosDb))
            {
                conn.ExecuteNonQuery("INSERT INTO product (uId, userId, name, enable) VALUES (601, 1, 'milk tea', 1), (602, 1, 'ice tea', 1), (701, 1, 'tea', 1)");
                // All three products are marked as weighing, so the scale search has the same
                // three names to rank as the sell-off search.
                conn.ExecuteNonQuery("INSERT INTO cate (productUid, isWeighing) VALUES (601, 1), (602, 1), (701, 1)");
            }
            var repository = new ProductRepository();
            int count;
            Assert.Equal(new[] { "tea", "milk tea" }, repository.GetAIProductsWithKeyword("tea", 1, 2, out count).Select(p => p.name));
            // PageSize 2 with OffsetSize 0 is the first page, so the exact match must again come
            // before "milk tea".
            Assert.Equal(new[] { "tea", "milk tea" }, repository.GetProductInPromotionProductSelectionRule(null, "tea", new PeltaLin.Infrastructure.Data.DataPageInfo { PageSize = 2, OffsetSize = 0 }, out count).Select(p => p.name));
        }

        [Fact]
        public void AIImagesOfSeveralIdentitiesAreRemovedTogether()
        {
            var repository = new AIProductImageRepository();
            foreach (var id in new[] { "6901_1", "6901_2", "6902_1" })
            {
                // The first argument is the first four characters of the identity, so two images
                // share "6901" and one has "6902".
                Assert.True(repository.Add(id.Substring(0, 4), id, new byte[] { 1 }, "study"));
            }

            // One comma-separated string names both identities, and both rows must go in a single
            // call.
            Assert.True(repository.RemoveMore("6901_1,6901_2"));
            using (var conn = DBConnectionFactory.Create(Databases.PosDb))
            {
                // group_concat over the remaining rows gives exactly "6902_1", so any row left
                // behind would show up in the string.
                Assert.Equal("6902_1", conn.ExecuteScalar("SELECT group_concat(identityId) FROM AIProductImage"));
            }
        }

        [Fact]
        public void ReloadingAMemberWhoseCardsAreAllGoneOnTheServerClearsItsLocalCards()
        {
            using (var conn = DBConnectionFactory.Create(Databases.PosDb))
            {
                conn.ExecuteNonQuery("INSERT INTO customerPassProduct (uid, passProductUid, customerUid, availableTimes) VALUES (9001, 61, 801, 2), (9002, 61, 802, 1)");
            }

            // An empty server list for customer 801 means all of that customer's local cards go,
            // while customer 802's card 9002 must stay.
            Assert.True(new CustomerPassProductRepository().ReloadCustomerPassProduct(801, new List<CustomerPassProduct>()));
            using (var conn = DBConnectionFactory.Create(Databases.PosDb))
            {
                Assert.Equal("9002", conn.ExecuteScalar("SELECT group_concat(uid) FROM customerPassProduct"));
            }
        }

        [Fact]
        public void APriceThatCannotBeReadIsNoZeroBuyPrice()
        {
            using (var conn = DBConnectionFactory.Create(Databases.PosDb))
            {
                // With the table gone the query throws, and the repository must return null rather
                // than a price object whose buy price reads as zero.
                conn.ExecuteNonQuery("DROP TABLE productPrice"); // the read fails
            }
            Assert.Null(new ProductPriceRepository().GetProductPriceByProductUid(601));
        }

        [Fact]
        public void TakeawaySubitemsThatCannotBeStoredReportTheFailure()
        {
            using (var conn = DBConnectionFactory.Create(Databases.PosDb))
            {
                conn.ExecuteNonQuery("DROP TABLE SocketOrderItemTakeawaySubItem"); // the save fails
            }
            var subitems = new List<SocketOrderItemTakeAwaySubitem> { new SocketOrderItemTakeAwaySubitem { id = 1, productOrderId = 2, productName = "tea" } };
            // Here the SQLite error is not swallowed: the caller gets the exception itself.
            Assert.ThrowsAny<System.Data.SQLite.SQLiteException>(() => new SocketOrderItemTakeAwaySubitemRepository().AddTakeAwaySubitem(subitems));
        }

        [Fact]
        public void AnOnlinePayRecordNamingSeveralHeldOrdersIsCompletedByAnyOfThem()
        {
            // This record sits in the PosData database, not PosDb; its hangOrderUids field lists
            // two held orders separated by a comma.
            using (var conn = DBConnectionFactory.Create(Databases.PosData))
            {
                conn.ExecuteNonQuery("INSERT INTO hangOrderOnline (uid, hangOrderUids, isComplete, retryTimes) VALUES (5, '11,12', 0, 0)");
            }
            // Uid 12 is the second entry of "11,12", so a match against the first entry alone
            // would fail this test.
            Assert.True(new HangOrderOnlineRepository().CompleteByHangOrderUid(12));
            using (var conn = DBConnectionFactory.Create(Databases.PosData))
            {
                // isComplete flips from 0 to 1 on the single record, so either listed order
                // completes the whole payment record.
                Assert.Equal(1L, Convert.ToInt64(conn.ExecuteScalar("SELECT isComplete FROM hangOrderOnline WHERE uid = 5")));
            }
        }
    }
}
