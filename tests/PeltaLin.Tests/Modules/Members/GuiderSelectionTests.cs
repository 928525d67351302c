/*
 * Covers which guiders are offered for a sold product and how ticket items store and reload their
 * guiders. Each test runs over a fresh SQLite till database in its own temp directory. The
 * constructor seeds five guiders with different enable, showInClient and limitGuideProduct values.
 * It also adds product rules tying guider 22 to product 500 and guider 23 to product 600, plus a
 * hang-order item. Tests insert ticket items and read them back through TicketRepository, or query
 * GuiderRepository directly. Dispose closes connections and clears the SQLite pool before deleting
 * the directory, so no open connection holds the database file.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace PeltaLin.Tests.Modules.Members
{
    using PeltaLin.Core;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Repositories.Implementations;
    using PeltaLin.Domain.Services.Implementations;

    /// <summary>The guiders the guider page offers for a sold product (GuiderRepository as GuiderViewModel asks it), over a till db.</summary>
    [Collection("Domain database")]
    public class GuiderSelectionTests : IDisposable
    {
        /// <summary>
        /// A new Guid per test instance gives each test its own database file.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "members-guider-" + Guid.NewGuid().ToString("N"));

        public GuiderSelectionTests()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb); // the connections earlier tests left
            // Points the domain layer at a database file under this test's directory; every insert
            // below goes into that file.
            global::PosTouch.Program.InitializeDomain(Path.Combine(dir, "PosDB", "posDB.db"));
            using (var conn = DBConnectionFactory.Create(Databases.PosDb))
            {
                // Guider 21 is unrestricted, 22 and 23 are limited to listed products, 24 is
                // disabled and 25 is hidden. Guider 22 has a NULL showInClient, which the product
                // test expects to count as shown.
                conn.ExecuteNonQuery("INSERT INTO guider (uId, jobNumber, name, enable, showInClient, limitGuideProduct) VALUES (21, '003', 'Any', 1, 1, 0), (22, '001', 'Tea', 1, NULL, 1), (23, '002', 'Wine', 1, 1, 1), (24, '004', 'Off', 0, 1, 0), (25, '005', 'Hidden', 1, 0, 0)");
                conn.ExecuteNonQuery("INSERT INTO guiderproductselectionruleitem (guiderUid, entityType, entityKey, includeType) VALUES (22, 'product', 500, 1), (23, 'product', 600, 1)");
                // Only guider 21 appears in a hang-order item, and the product test expects Any's
                // status string to differ from Tea's.
                conn.ExecuteNonQuery("INSERT INTO hangOrderItem (uId, saleGuiderList) VALUES (1, '[{\"guiderUid\":21}]')");
            }
        }

        [Fact]
        public void SaleGuidersCommission_StaysWithTheSoldItem_AndOldItemsNameTheirGuidersByUid()
        {
            // the guider page's choice for a 200.00 sale: Tea, designated, 5% commission (10.00) on the whole sale
            var tea = new GuiderServices().ConverGuiderToSaleGuider(new Guider { UId = 22, JobNumber = "001", Name = "Tea", IsDesignated = true });
            tea.NewSchemeCommissions = new System.Collections.Generic.List<NewSchemeCommission>
            {
                new NewSchemeCommission
                {
                    CommissionRuleSourceType = CommissionRuleSourceType.PRODUCT_SELL,
                    GuiderType = tea.GuiderType,
                    CommissionForManual = new CommissionForManual { PerformancePercent = 100m, PerformanceAmount = 200m, CommionPercent = 5m, CommionAmount = 10m }
                }
            };
            using (var conn = DBConnectionFactory.Create(Databases.PosDb))
            {
                // The whole sale guider list, commissions included, is stored as JSON in the item.
                // The reload must therefore keep the type, source and amounts through JsonHelper
                // and TicketRepository.
                conn.ExecuteNonQuery("INSERT INTO ticketItem (uId, ticketUId, productUId, name, quantity, sellPrice, totalAmount, saleGuiderList) VALUES (1, 900, 500, 'Tea set', 1, 200, 200, @guiders)",
                    new System.Data.SQLite.SQLiteParameter("@guiders", PeltaLin.Infrastructure.Data.JsonHelper.ToJson(new[] { tea })));
                // Item 2 instead uses the guiderUidList column, which holds only uids, with 23
                // listed twice; names come from the guider table on read.
                conn.ExecuteNonQuery("INSERT INTO ticketItem (uId, ticketUId, productUId, name, quantity, sellPrice, totalAmount, guiderUidList) VALUES (2, 901, 600, 'Wine', 1, 80, 80, '[23,21,23]')");
            }

            var sold = new TicketRepository().GetTicketItemByTicketId(900).Single().saleGuiderList.Single();
            Assert.Equal(SaleGuiderType.DESIGNATED, sold.GuiderType);
            var commission = sold.NewSchemeCommissions.Single();
            Assert.Equal(CommissionRuleSourceType.PRODUCT_SELL, commission.CommissionRuleSourceType);
            Assert.Equal(10m, commission.CommissionForManual.CommionAmount);
            Assert.Equal(5m, commission.CommissionForManual.CommionPercent);

            var old = new TicketRepository().GetTicketItemByTicketId(901).Single().saleGuiderList;
            // The repeated 23 yields one entry, and order follows first appearance: [23,21,23]
            // gives Wine/002 then Any/003. Entries built from uids are RANDOM.
            Assert.Equal(new[] { "Wine/002", "Any/003" }, old.Select(o => o.GuiderName + "/" + o.GuiderJobNumber));
            Assert.All(old, o => Assert.Equal(SaleGuiderType.RANDOM, o.GuiderType));
        }

        [Fact]
        public void OldItems_StillLoad_WhenAGuiderTheyNameWasDeleted()
        {
            using (var conn = DBConnectionFactory.Create(Databases.PosDb))
            {
                // Item 3 lists the missing uid 99 alongside 21. Item 4 names 99 only in the single
                // guiderUId column, with no list.
                conn.ExecuteNonQuery("INSERT INTO ticketItem (uId, ticketUId, productUId, name, quantity, sellPrice, totalAmount, guiderUidList, guiderUId) VALUES (3, 902, 600, 'Wine', 1, 80, 80, '[99,21]', NULL), (4, 903, 600, 'Wine', 1, 80, 80, NULL, 99)");
            }

            // The unknown uid is dropped and the known one kept, so the load does not fail.
            Assert.Equal(new[] { "Any" }, new TicketRepository().GetTicketItemByTicketId(902).Single().saleGuiderList.Select(o => o.GuiderName));
            // With no list and only an unknown single uid, the item loads with an empty guider
            // list.
            Assert.Empty(new TicketRepository().GetTicketItemByTicketId(903).Single().saleGuiderList);
        }

        public void Dispose()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            System.Data.SQLite.SQLiteConnection.ClearAllPools();
            Directory.Delete(dir, true);
        }

        [Fact]
        public void ProductGuiders_AreTheShownEnabledOnesAllowedForIt_InJobNumberOrder_WithTheirServiceState()
        {
            var repository = new GuiderRepository();

            // Without a product, only enabled and shown guiders come back, sorted by job number.
            // That drops 24 (disabled) and 25 (hidden) but keeps 22.
            Assert.Equal(new[] { "001", "002", "003" }, repository.GetGuiders().Select(o => o.JobNumber));
            // For product 500 the result is the unrestricted guiders plus those whose rules
            // include 500. That gives Tea (22) and Any (21) in job-number order, but not Wine
            // (23), which is limited to 600.
            var forTea = repository.GetGuiders(500, true).ToList();
            Assert.Equal(new[] { "Tea", "Any" }, forTea.Select(o => o.Name));
            Assert.Equal(new[] { "空闲", "服务中" }, forTea.Select(o => o.GuiderStatus));

            var picked = new GuiderServices().ConverGuiderToSaleGuider(new Guider { UId = 22, JobNumber = "001", Name = "Tea", IsDesignated = true });
            Assert.Equal(SaleGuiderType.DESIGNATED, picked.GuiderType);
            Assert.Equal("Tea/001", picked.ToString());
            // A null guider converts to a sale guider with uid 0 instead of throwing.
            Assert.Equal(0, new GuiderServices().ConverGuiderToSaleGuider(null).GuiderUid);
        }
    }
}
