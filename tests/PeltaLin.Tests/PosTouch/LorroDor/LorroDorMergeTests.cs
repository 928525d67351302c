/*
 * Tests how the held orders of a linked-table group become one ticket. The constructor maps the
 * domain onto a fresh posDB in a temporary directory and seeds the two products the orders use.
 * The orders and tables are built in memory with the Line helper and passed to
 * PretreatOrderForLorroDor. The resulting ticket must add up the orders, count the people of both
 * tables and merge lines of the same product while keeping where each line came from.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using Xunit;

namespace PeltaLin.Tests.PosTouch.LorroDor
{
    using global::PosTouch.ViewModels.ChineseFoodPage;
    using PeltaLin.Core;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Infrastructure;
    using PeltaLin.Infrastructure.Data.Log;

    /// <summary>
    /// A linked-table group's held orders merged into the one ticket its detail screen and checkout show, with
    /// the products read from the till's posDB as the program's start maps it.
    /// </summary>
    [Collection("Domain database")]
    public class LorroDorMergeTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets its own directory, so each fact has its own database file.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "lorrodor-" + Guid.NewGuid().ToString("N"));

        public LorroDorMergeTests()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            global::PosTouch.Program.InitializeDomain(Path.Combine(dir, "PosDB", "posDB.db"));
            using (var connection = DBConnectionFactory.CreateByPath(dir, Databases.PosDb))
            {
                // The products carry the same prices the order lines use, 10 for Fish and 15 for
                // Rice, so a line read back from posDB matches its held line.
                connection.ExecuteNonQuery("INSERT INTO product(uId, name, sellPrice, buyPrice, customerPrice, enable) VALUES(1001, 'Fish', 10, 4, 10, 1), (1002, 'Rice', 15, 5, 15, 1)");
            }
        }

        public void Dispose()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            // Pooled handles are cleared so the directory can be deleted.
            SQLiteConnection.ClearAllPools();
            Directory.Delete(dir, true);
        }

        private static PendingOrderItem Line(long uid, long orderUid, long productUid, decimal quantity, decimal price)
        {
            // Builds one held line whose SubTotal is quantity × price, for example 2 × 10 = 20;
            // any product but 1001 is named Rice.
            return new PendingOrderItem { Uid = uid, PendingOrderUid = orderUid, ProductUid = productUid, ProductName = productUid == 1001 ? "Fish" : "Rice", Quantity = quantity, SellPrice = price, PromotionalPrice = price, SubTotal = quantity * price };
        }

        [Fact]
        public void The_tables_orders_become_one_ticket_with_one_line_per_dish_and_the_orders_total()
        {
            // Both tables share mark M1, and their people counts, 4 and 2, are summed into the
            // ticket's 6.
            var tableA = new TableStatus { Uid = 1, TableUid = 21, PeopleCount = 4, MarkNo = "M1" };
            var tableB = new TableStatus { Uid = 2, TableUid = 22, PeopleCount = 2, MarkNo = "M1" };
            // Order A holds two Fish at 10 (20) and order B one Fish and one Rice (10 + 15 = 25).
            var orderA = new PendingOrderExtend { Order = new PendingOrder { Uid = 11, TableStatusUid = 1, TotalAmount = 20 }, Items = new List<PendingOrderItem> { Line(111, 11, 1001, 2, 10) } };
            var orderB = new PendingOrderExtend { Order = new PendingOrder { Uid = 12, TableStatusUid = 2, TotalAmount = 25 }, Items = new List<PendingOrderItem> { Line(121, 12, 1001, 1, 10), Line(122, 12, 1002, 1, 15) } };
            var tables = new List<LorroDorTableInfo> { new LorroDorTableInfo(null, null, tableA), new LorroDorTableInfo(null, null, tableB) };

            var ticket = ChineseFoodOrderDataTransfer.PretreatOrderForLorroDor(new[] { orderA, orderB }, tables, true);

            // The ticket total is 20 + 25 = 45, and its quantity is 2 + 1 + 1 = 4 across the three
            // held lines.
            Assert.Equal(45m, ticket.TotalAmount);
            Assert.Equal(4m, ticket.Quantity);
            Assert.Equal(6, ticket.Peoples);
            // The uids of both held orders are kept on the ticket, in the order they were passed.
            Assert.Equal(new List<long> { 11, 12 }, ticket.hangOrderTempUids);
            // The two Fish lines merge into one, so three held lines give two ticket lines.
            Assert.Equal(2, ticket.Items.Count);
            var fish = ticket.Items.Single(o => o.ProductUId == 1001);
            Assert.Equal(3m, fish.Quantity);
            Assert.Equal(30m, fish.Subtotal);
            Assert.Equal(new long[] { 111, 121 }, fish.LorroDorInfos.Select(o => o.PendingOrderItemUid).ToArray());
            Assert.Equal(new[] { 2m, 1m }, fish.LorroDorTableInfos.Select(o => o.Quantity).ToArray());
            Assert.Equal(0m, tables[0].Quantity); // the screen's table infos are left as they were
        }
    }
}
