/*
 * Opens a shift for cashier 42 in a fresh till database: a cashier result logged in two hours ago
 * with a float of 200. Tickets are saved inside that shift, and the tests check the packages that
 * IReportServices.GetHandOverReport fills. The first test covers sales, payments, cash with the
 * float, hung orders, refunds and promotions. The second covers reversed and sent tickets, then
 * stores the report through IReportRepository and reads it back to check that the stored form
 * keeps its figures and package types.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace PeltaLin.Tests.Modules.BackOffice
{
    using PeltaLin.Core;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Repositories;
    using PeltaLin.Domain.Repositories.Implementations;
    using PeltaLin.Domain.Services;
    using PeltaLin.Infrastructure;
    using PeltaLin.Infrastructure.Data.Log;

    /// <summary>The hand-over report (ReportServices.GetHandOverReport, as the report screen asks for it) summed from tickets saved in a till database.</summary>
    [Collection("Domain database")]
    public class HandOverReportTests : IDisposable
    {
        private const long CashierUId = 42;
        private readonly string dir = Path.Combine(Path.GetTempPath(), "handover-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Every ticket is saved 30 minutes ago, so it falls after this login time and belongs to
        /// the shift.
        /// </summary>
        private readonly DateTime login = DateTime.Now.AddHours(-2);

        public HandOverReportTests()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb); // the connections earlier tests left
            global::PosTouch.Program.InitializeDomain(Path.Combine(dir, "PosDB", "posDB.db"));
            Cashier.Current = new Cashier { UId = CashierUId };
            Assert.True(ObjectsContainer.GetObject<ICashierResultRepository>().Add(new CashierResult { Id = 1, CashierUId = CashierUId, LoginTime = login, RevolvingAmount = 200m }));
        }

        public void Dispose()
        {
            Cashier.Current = null;
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            System.Data.SQLite.SQLiteConnection.ClearAllPools();
            // The directory is deleted only after the pools are cleared, since a pooled connection
            // could still hold the database file open.
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// discountTypes is the item's discount JSON; null saves the no-discount list instead.
        /// </summary>
        private static void Save(long uid, decimal amount, int refund = 0, int reversed = 0, long isHangOrder = 0, string discountTypes = null, params (int code, string method, decimal amount)[] payments)
        {
            var ticket = new Ticket { UId = uid, Sn = "S" + uid, Datetime = DateTime.Now.AddMinutes(-30), TotalAmount = amount, CashierId = CashierUId, Refund = refund, Reversed = reversed, IsHangOrder = isHangOrder, IsComplete = 1 };
            var items = new[] { new TicketItem { UId = uid * 10, TicketUId = uid, Name = "tea", Quantity = 1, TotalAmount = amount, Datetime = ticket.Datetime, DiscountTypes = discountTypes ?? "[\"NONE\"]" } };
            var rows = payments.Select((p, i) => new TicketPayment { UId = uid * 10 + i, TicketUId = uid, PayMethodCode = p.code, PayMethod = p.method, Amount = p.amount }).ToList();
            using (var conn = DBConnectionFactory.Create(Databases.PosDb))
            using (var tran = conn.BeginTransaction())
            {
                Assert.True(new TicketRepository().AddTicket(tran, ticket, rows, items));
                tran.Commit();
            }
        }

        /// <summary>
        /// Single throws unless exactly one item has that caption, so a missing or duplicated line
        /// fails the test.
        /// </summary>
        private static decimal Line(HandOverReportPackage package, string caption)
        {
            return package.Items.Single(o => o.Caption == caption).GetOrderAmountWithFlag();
        }

        [Fact]
        public void ShiftTotalsComeFromTheSavedTicketsPaymentsAndFloat()
        {
            Save(1, 50m, discountTypes: "[{\"discountType\":\"PROMOTION_DISCOUNT\",\"discountAmount\":2.5}]", payments: new[] { (1, "Cash", 30m), (2, "储值卡", 20m) });
            Save(2, 20m, isHangOrder: 1, payments: new[] { (1, "Cash", 20m) });
            Save(3, 10m, refund: 1, payments: new[] { (1, "Cash", -10m) });
            using (var conn = DBConnectionFactory.Create(Databases.PosDb))
            {
                // This hung order lives in the hangorder table for cashier 42. It is separate from
                // ticket 2, which is a saved ticket with IsHangOrder set.
                conn.ExecuteNonQuery("INSERT INTO hangorder (uid, MARKnO, datetime, peopleqty, cashierUid, totalAmount) VALUES (9, 'A1', @now, 2, 42, 15)", new System.Data.SQLite.SQLiteParameter("@now", DateTime.Now));
            }

            var services = ObjectsContainer.GetObject<IReportServices>();
            Assert.True(services.HaveReport(CashierUId, out var haveHangOrder));
            Assert.True(haveHangOrder);
            var report = services.GetHandOverReport(CashierUId);

            var sales = report.DataSaleStatistics.Items.Single();
            // All three tickets count, the hung one included: 50 + 20 - 10 = 60.
            Assert.Equal(new object[] { 3m, 60m }, new object[] { sales.OrderCount, sales.GetOrderAmountWithFlag() }); // the refund takes its 10 off
            // Cash is 30 + 20 - 10 = 40; the line is found by its caption, not by the method name
            // saved with the payments.
            Assert.Equal(40m, Line(report.PaymentStatistics, "现金"));
            // 40 in cash plus 20 from the second method.
            Assert.Equal(60m, HandOverReportSumPolicy.GetTotalAmount(report.PaymentStatistics));
            Assert.Equal(240m, HandOverReportSumPolicy.GetTotalAmount(report.TotalCashAmountStatistics)); // float 200 + cash 40
            // The hangorder-table row comes first, then the hung ticket.
            Assert.Equal(new[] { 15m, 20m }, report.HangOrderStatistics.Items.Select(o => o.GetOrderAmountWithFlag()));
            Assert.Equal(-10m, HandOverReportSumPolicy.GetTotalAmount(report.OrderRefundStatistics));
            // Comes from the discountAmount in the discount JSON of ticket 1's item.
            Assert.Equal(2.5m, HandOverReportSumPolicy.GetTotalAmount(report.PromotionStatistics));
        }

        [Fact]
        public void ReversedAndResentTicketsAreNotCountedAgainAndTheStoredReportReadsBack()
        {
            Save(1, 50m, payments: new[] { (1, "Cash", 50m) });
            Save(2, 30m, reversed: 1, payments: new[] { (1, "Cash", 30m) });
            using (var conn = DBConnectionFactory.Create(Databases.PosDb))
            {
                // ticket 2 was reversed in this shift; ticket 1 has been sent (listed a second time as state 99)
                conn.ExecuteNonQuery("UPDATE ticket SET reversedDate = @now, cashierUid = cashierId, sentState = 1", new System.Data.SQLite.SQLiteParameter("@now", DateTime.Now.AddMinutes(-5)));
            }

            var report = ObjectsContainer.GetObject<IReportServices>().GetHandOverReport(CashierUId);
            Assert.Equal(50m, HandOverReportSumPolicy.GetTotalAmount(report.DataSaleStatistics));
            Assert.Equal(50m, HandOverReportSumPolicy.GetTotalAmount(report.PaymentStatistics));
            // The reversed ticket is left out of sales and payments and appears only here, at its
            // 30.
            Assert.Equal(30m, HandOverReportSumPolicy.GetTotalAmount(report.OrderReversedStatistics));

            var stored = new CashierHandOverReport { Uid = 5, CashierUId = CashierUId, LoginTime = report.LoginTime, LogoutTime = report.LogoutTime, SentState = 0, Number = "H5" };
            // The report is stored as data on the CashierHandOverReport and rebuilt by
            // GetReportData after the repository round trip.
            stored.SetReportData(report);
            var repository = ObjectsContainer.GetObject<IReportRepository>();
            Assert.True(repository.AddCashierHandOverReport(stored));
            var read = repository.GetCashierHandOverReportByUid(5).GetReportData();
            Assert.Equal("H5", read.Number);
            // The promotion package reads back as HandOverReportPromotionPackage, so the stored
            // form keeps the concrete type.
            Assert.IsType<HandOverReportPromotionPackage>(read.PromotionStatistics);
            // The float of 200 plus 50 in cash.
            Assert.Equal(250m, HandOverReportSumPolicy.GetTotalAmount(read.TotalCashAmountStatistics));
            // No CashierResult exists for cashier 7, so there is no shift and no report.
            Assert.Null(ObjectsContainer.GetObject<IReportServices>().GetHandOverReport(7)); // no shift opened
        }
    }
}
