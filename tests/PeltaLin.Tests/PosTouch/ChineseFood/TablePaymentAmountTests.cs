using System;
using System.Data.SQLite;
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
    /// The paid amounts a table tile of the restaurant floor shows, read from the till's posDB: the payments
    /// of the tables' orders and a deposit taken on a table before it has an order (ChineseFoodAmountPaymentBuilder
    /// over the two payment queries the floor makes).
    /// </summary>
    [Collection("Domain database")]
    public class TablePaymentAmountTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "cf-pay-" + Guid.NewGuid().ToString("N"));

        public TablePaymentAmountTests()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            global::PosTouch.Program.InitializeDomain(Path.Combine(dir, "PosDB", "posDB.db"));
            using (var connection = DBConnectionFactory.CreateByPath(dir, Databases.PosDb))
            {
                // table 101 has order 501 paid 30 in part; table 102 has no order yet, only a deposit of 50;
                // table 103 (not on the floor asked for) has a deposit too
                connection.ExecuteNonQuery("INSERT INTO pendingOrderPayment(id, uid, pendingOrderUid, tableStatusUid, amount, otherDatas) VALUES" +
                    "(1, 9001, 501, 101, 30, NULL)," +
                    "(2, 9002, 0, 102, 50, '{\"deposit\":1}')," +
                    "(3, 9003, 0, 103, 70, NULL)");
            }
        }

        public void Dispose()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            SQLiteConnection.ClearAllPools();
            Directory.Delete(dir, true);
        }

        [Fact]
        public void A_tables_deposit_before_any_order_shows_beside_the_order_payments_and_an_order_payment_once()
        {
            var repository = new PendingOrderRepository();

            var payments = ChineseFoodAmountPaymentBuilder.BuildForAmountDisplay(
                repository.GetPendingOrderPaymentsByPendingOrerUids(new long[] { 501 }),
                repository.GetPendingOrderPaymentsByTableStatusUids(new long[] { 101, 102 }));

            Assert.Equal(new long[] { 9001, 9002 }, payments.Select(o => o.Uid).ToArray());
            var deposit = payments[1];
            Assert.Equal(0L, deposit.PendingOrderUid);
            Assert.Equal(102L, deposit.TableStatusUid);
            Assert.Equal(50m, deposit.Amount);
            Assert.Equal("{\"deposit\":1}", deposit.OtherDatas);
            Assert.Null(repository.GetPendingOrderPaymentsByTableStatusUids(new long[0]));
        }
    }
}
