/*
 * Checks ChargeOrderRepository over a new till database. An order kept with Save is returned by
 * GetUnSentData, while one kept with SaveRechargeForReport is not; instead it is listed by
 * GetChargeOrders for its cashier and time window. The constructor also creates the secondary
 * database and sets a current cashier, and Dispose clears the cashier, closes the secondary
 * database connections and clears the pools before deleting the folder.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace PeltaLin.Tests.Domain
{
    using PeltaLin.Core;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Repositories.Implementations;

    /// <summary>Credit (挂账) orders kept in the till database: repayments wait to be sent, a top-up the server took is only reported.</summary>
    [Collection("Domain database")]
    public class ChargeOrderRepositoryTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "domain-charge-" + Guid.NewGuid().ToString("N"));

        public ChargeOrderRepositoryTests()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb); // the connections earlier tests left
            global::PosTouch.Program.InitializeDomain(Path.Combine(dir, "PosDB", "posDB.db"));
            // The secondary database is created here as well, and Dispose closes its connections.
            DatabaseContext.IfNotExitCreateDB(Databases.DBSecondary);
            // The id 42 is the cashier id that GetChargeOrders is queried with below. Dispose sets
            // Cashier.Current back to null so it does not carry over into other tests.
            Cashier.Current = new Cashier { UId = 42 };
        }

        public void Dispose()
        {
            Cashier.Current = null;
            DBConnectionFactory.CloseConnections(Databases.DBSecondary);
            System.Data.SQLite.SQLiteConnection.ClearAllPools();
            Directory.Delete(dir, true);
        }

        [Fact]
        public void RepaymentWaitsToBeSentWhileAReportedTopUpIsOnlyListed()
        {
            var repository = new ChargeOrderRepository();
            Assert.True(repository.Save(new ChargeOrder { OrderUid = 1, OrderSN = "R1", OrderAmount = 30m, State = 1 }));
            Assert.True(repository.SaveRechargeForReport(new ChargeOrder { OrderUid = 2, OrderSN = "T1", OrderAmount = 50m, State = 1, ChargeOrderType = ChargeOrderType.Recharge }));

            Assert.Equal(new[] { 1L }, repository.GetUnSentData().Select(o => o.OrderUid));
            // A window of one hour on either side of now takes in the order that was just saved.
            var reported = repository.GetChargeOrders(42, DateTime.Now.AddHours(-1), DateTime.Now.AddHours(1)).ToList();
            Assert.Equal(new[] { 2L }, reported.Select(o => o.OrderUid));
        }
    }
}
