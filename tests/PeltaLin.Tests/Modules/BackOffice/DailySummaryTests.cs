/*
 * Saves tickets into a fresh till database through TicketRepository.AddTicket and checks the
 * totals DailySummaryReport.Load gives for one period. The first test mixes sales, a refund, a
 * reversed ticket, a hung order and a ticket from the day before, so each rule of what counts
 * shows in the figures. The second test checks that a period holding no tickets yields zeros and
 * no payments.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace PeltaLin.Tests.Modules.BackOffice
{
    using PeltaLin.Core;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Repositories.Implementations;
    using PeltaLin.Infrastructure;
    using PeltaLin.ReportModule.ViewModels.DailySummary;

    /// <summary>
    /// The daily summary (日结) of the tickets saved in a till database, as the daily summary window shows it
    /// (DailySummaryViewModel reads DailySummaryReport for its period; the view model itself is WPF-bound).
    /// </summary>
    [Collection("Domain database")]
    public class DailySummaryTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "dailysummary-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The period runs from midnight of this day to 23:00, so tickets at 9:00 to 12:00 fall
        /// inside it and the one at 20:00 the day before falls outside.
        /// </summary>
        private readonly DateTime day = DateTime.Today;

        public DailySummaryTests()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb); // the connections earlier tests left
            global::PosTouch.Program.InitializeDomain(Path.Combine(dir, "PosDB", "posDB.db"));
        }

        public void Dispose()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            System.Data.SQLite.SQLiteConnection.ClearAllPools();
        }

        /// <summary>
        /// Builds a completed ticket with one item for the whole amount and one payment row per
        /// tuple, then saves all of it in one committed transaction. Payment UIds are uid × 10 +
        /// index, so they stay distinct between tickets only while each ticket has fewer than ten
        /// payments.
        /// </summary>
        private void Save(long uid, DateTime time, decimal amount, int refund = 0, int reversed = 0, long isHangOrder = 0, params (int code, string method, decimal amount)[] payments)
        {
            var ticket = new Ticket { UId = uid, Sn = "S" + uid, Datetime = time, TotalAmount = amount, CashierId = 1, Refund = refund, Reversed = reversed, IsHangOrder = isHangOrder, IsComplete = 1 };
            var items = new[] { new TicketItem { UId = uid * 10, TicketUId = uid, Name = "tea", Quantity = 1, TotalAmount = amount, Datetime = time, DiscountTypes = "[\"NONE\"]" } };
            var rows = payments.Select((p, i) => new TicketPayment { UId = uid * 10 + i, TicketUId = uid, PayMethodCode = p.code, PayMethod = p.method, Amount = p.amount }).ToList();
            using (var conn = DBConnectionFactory.Create(Databases.PosDb))
            using (var tran = conn.BeginTransaction())
            {
                Assert.True(new TicketRepository().AddTicket(tran, ticket, rows, items));
                tran.Commit();
            }
        }

        [Fact]
        public void TheDaysSavedTicketsAreCountedWithRefundsApartAndPaymentsPerMethod()
        {
            Save(1, day.AddHours(9), 50m, payments: new[] { (1, "现金", 30m), (2, "储值卡", 20m) });
            Save(2, day.AddHours(10), 20m, payments: new[] { (1, "现金", 20m) });
            Save(3, day.AddHours(11), -10m, refund: 1, payments: new[] { (1, "现金", -10m) });
            Save(4, day.AddHours(12), 99m, reversed: 1, payments: new[] { (1, "现金", 99m) });      // reversed: no sale
            Save(5, day.AddHours(12), 15m, isHangOrder: 1, payments: new[] { (1, "现金", 15m) });   // hung: no sale
            Save(6, day.AddDays(-1).AddHours(20), 40m, payments: new[] { (1, "现金", 40m) });       // yesterday

            var report = DailySummaryReport.Load(day, day.AddHours(23));

            // Sales are tickets 1 and 2, giving a count of 2 and 50 + 20 = 70. The refund is
            // counted apart as a positive 10, and the net amount is 70 - 10 = 60.
            Assert.Equal(new object[] { 2, 70m, 1, 10m, 60m }, new object[] { report.SaleCount, report.SaleAmount, report.RefundCount, report.RefundAmount, report.NetAmount });
            // Payments are summed per method over the counted tickets, the refund included: cash
            // is 30 + 20 - 10 = 40, and the second method is 20, from ticket 1.
            Assert.Equal(new[] { "现金:40", "储值卡:20" }, report.Payments.Select(p => p.Key + ":" + p.Value.ToString("0.##")));
            var lines = report.ToDetails();
            Assert.Equal("60.00", lines.Single(l => l.Title == "净销售额").Value);
            Assert.Equal(2, lines.Single(l => l.Type == DailySummaryDetailType.MULTIPLE).Items.Count);
        }

        [Fact]
        public void ADayWithoutTicketsGivesAnEmptySummary()
        {
            Save(6, day.AddDays(-1).AddHours(20), 40m, payments: new[] { (1, "现金", 40m) });

            var report = DailySummaryReport.Load(day, day.AddHours(23));

            Assert.Equal(0, report.SaleCount);
            Assert.Equal(0m, report.NetAmount);
            Assert.Empty(report.Payments);
        }
    }
}
