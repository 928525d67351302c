using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace PeltaLin.Tests.PosTouch.ChineseFood
{
    using PeltaLin.Core;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Repositories.Implementations;
    using PeltaLin.Infrastructure;
    using PeltaLin.Infrastructure.Data.Log;

    /// <summary>
    /// The restaurant floor cashes a table's paid split order at the till (TicketManager.QuickCashierForChineseFood):
    /// the ticket is saved in posDB with the order's own payments and marked as settling the held order, so the
    /// floor's guard (ITicketRepository.IsAlreadyCashed) stops a second checkout of the same split.
    /// </summary>
    [Collection("Domain database")]
    public class TableQuickCashierTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "cf-quick-" + Guid.NewGuid().ToString("N"));

        public TableQuickCashierTests()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            // the ticket serial number reads the system settings, kept in the posDB the till's start opens through the Sqlite helper
            global::PosTouch.Program.InitializeDomain(Path.Combine(dir, "PosDB", "posDB.db"));
        }

        public void Dispose()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            System.Data.SQLite.SQLiteConnection.ClearAllPools();
            Directory.Delete(dir, true);
        }

        [Fact]
        public void A_paid_split_order_is_saved_once_with_its_payments_and_marks_the_held_order_cashed()
        {
            var ticket = new V_Ticket { hangOrderTempUids = new List<long> { 7001 } };
            var paidOrder = new PendingOrderExtend
            {
                Order = new PendingOrder { Uid = 7001 },
                Payments = new[] { new PendingOrderPayment { PayMethod = "Cash", PayMethodCode = 1, Amount = 30m } }
            };
            var repository = new TicketRepository();
            Assert.False(repository.IsAlreadyCashed(7001));

            string message;
            Assert.True(global::PosTouch.TicketManager.QuickCashierForChineseFood(null, ticket, paidOrder, out message, "", false, null, null, null));

            Assert.True(repository.IsAlreadyCashed(7001));
            Assert.False(repository.IsAlreadyCashed(7002));
        }

        [Fact]
        public void An_order_without_payments_is_not_cashed()
        {
            var ticket = new V_Ticket { hangOrderTempUids = new List<long> { 7003 } };
            var paidOrder = new PendingOrderExtend { Order = new PendingOrder { Uid = 7003 }, Payments = new PendingOrderPayment[0] };

            string message;
            Assert.False(global::PosTouch.TicketManager.QuickCashierForChineseFood(null, ticket, paidOrder, out message, "", false, null, null, null));
            Assert.False(string.IsNullOrEmpty(message));
            Assert.False(new TicketRepository().IsAlreadyCashed(7003));
        }
    }
}
