/*
 * These tests check refund-by-product. Each line's refund quantity is capped at what was sold, and
 * lines sold from batches split their refund across those batches. The constructor seeds supplier
 * 9 and two batches of product 55 in posDB. The batch picker reads these batches through the
 * repository mapped by the till's start, then writes its total and batch list back onto the line
 * with ApplyTo.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using Xunit;

namespace PeltaLin.Tests.PosTouch.Tickets
{
    using PeltaLin.Domain.Objects;
    using global::PosTouch;
    using global::PosTouch.ViewModels.TicketViewModels;

    /// <summary>
    /// The refund-by-product screen (RefundProductViewModel and its batch picker): the refund quantity of
    /// a line is at most what was sold, nothing is confirmed without one, a line sold from batches reads its
    /// batches from posDB (through the batch repository the till's start maps) and may not give back more than was
    /// sold.
    /// </summary>
    [Collection("Domain database")]
    public class RefundProductScreenTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "ptt-refund-" + Guid.NewGuid().ToString("N"));

        public RefundProductScreenTests()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            Program.InitializeDomain(Path.Combine(dir, "PosDB", "posDB.db"));
            using (var connection = DBConnectionFactory.CreateByPath(dir, Databases.PosDb))
            {
                // The supplier row is the source of the SupplierName shown on each batch.
                Execute(connection, "INSERT INTO supplier (uId, name) VALUES (9, '牧场')");
                // Batch 801 has 4 of its 10 units left, and batch 802 has 6.
                Execute(connection, "INSERT INTO ProductBatch (uid, productUid, supplierUid, stock, currentStock, batchNO, productionDate, expiryDate, datetime, enabled, addType, remarks) VALUES (801, 55, 9, 10, 4, 'B-0301', '2024-03-01', '2024-03-15', '2024-03-02 08:00:00', 1, 0, NULL)");
                Execute(connection, "INSERT INTO ProductBatch (uid, productUid, supplierUid, stock, currentStock, batchNO, productionDate, expiryDate, datetime, enabled, addType, remarks) VALUES (802, 55, 9, 10, 6, 'B-0305', '2024-03-05', '2024-03-19', '2024-03-06 08:00:00', 1, 0, NULL)");
            }
        }

        public void Dispose()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            SQLiteConnection.ClearAllPools();
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }

        private static void Execute(SQLiteConnection connection, string sql)
        {
            using (var command = connection.CreateCommand())
            {
                command.CommandText = sql;
                command.ExecuteNonQuery();
            }
        }

        [Fact]
        public void A_line_gives_back_at_most_what_was_sold_and_nothing_is_confirmed_without_a_refund_quantity()
        {
            // The gift line has Quantity 0, so it never becomes a refund item. That leaves only
            // the shirt and the socks.
            var model = new RefundProductViewModel("T0001", new List<V_TicketItem>
            {
                new V_TicketItem { ProductUId = 1, Name = "衬衫", Quantity = 3, Price = 99m, PromotionalPrice = 89m },
                new V_TicketItem { ProductUId = 2, Name = "赠品", Quantity = 0 },
                new V_TicketItem { ProductUId = 3, Name = "袜子", Quantity = 2, Price = 10m, PromotionalPrice = 10m }
            });
            string msg;

            Assert.Equal("单据号:T0001", model.Title);
            Assert.Equal(new[] { "衬衫", "袜子" }, model.RefundProductItems.Select(o => o.Name).ToArray());
            // With no refund quantity entered anywhere, Confirm fails and returns the prompt
            // message through the out parameter.
            Assert.False(model.Confirm(out msg));
            Assert.Equal("请输入退货数量", msg);

            // Trace: "5" is capped to the 3 that were sold, so the value becomes 3. "abc" cannot
            // be parsed, so it counts as 0.
            model.RefundProductItems[0].RefundQuantity = "5";
            model.RefundProductItems[1].RefundQuantity = "abc";
            Assert.Equal(3m, model.RefundProductItems[0].RefundQuantityValue);
            Assert.Equal(0m, model.RefundProductItems[1].RefundQuantityValue);
            // Only lines with a refund value above 0 go into RefundItems, so the socks at 0 are
            // left out.
            Assert.True(model.Confirm(out msg));
            Assert.Equal("衬衫", model.RefundItems.Single().Name);
        }

        [Fact]
        public void A_line_sold_from_batches_reads_them_from_posDB_and_gives_back_their_sum_up_to_what_was_sold()
        {
            // A non-empty batchCosts list marks the line as sold from batches. Its batch uids link
            // to the posDB rows seeded above.
            var line = new V_TicketItem
            {
                ProductUId = 55, Name = "鲜奶", Quantity = 5,
                batchCosts = new List<ProductBatchCost> { new ProductBatchCost { productUid = 55, batchUid = 801, batchNo = "B-0301" }, new ProductBatchCost { productUid = 55, batchUid = 802, batchNo = "B-0305" } }
            };
            var item = new RefundProductViewModel("T0002", new[] { line }).RefundProductItems.Single();
            Assert.True(item.IsBatch);

            // The picker reads each batch named in the line's batchCosts from posDB, in the order
            // the line lists them.
            var batches = new RefundProductBatchViewModel(item);
            string msg;

            Assert.Equal("鲜奶", batches.ProductName);
            Assert.Equal(new[] { "B-0301", "B-0305" }, batches.RefundProductBatchItemViewModelList.Select(o => o.BatchNo).ToArray());
            Assert.Equal("牧场", batches.RefundProductBatchItemViewModelList[0].SupplierName);
            // The expiry date is shown as year-month-day text.
            Assert.Equal("2024-03-15", batches.RefundProductBatchItemViewModelList[0].ExpiryDate);

            batches.RefundProductBatchItemViewModelList[0].RefundQuantity = "4";
            batches.RefundProductBatchItemViewModelList[1].RefundQuantity = "2";
            // Trace: 4 + 2 = 6, which is more than the 5 sold, so Confirm fails.
            Assert.False(batches.Confirm(out msg));                       // 6 of 5 sold
            batches.RefundProductBatchItemViewModelList[1].RefundQuantity = "1";
            // Trace: 4 + 1 = 5, which equals the 5 sold, so Confirm succeeds.
            Assert.True(batches.Confirm(out msg));
            // ApplyTo writes the sum back as the line's refund quantity text and the chosen
            // batches as its RefundBatches.
            batches.ApplyTo(item);

            Assert.Equal("5", item.RefundQuantity);
            Assert.Equal(new long[] { 801, 802 }, item.RefundBatches.Select(o => o.BatchUid).ToArray());
        }
    }
}
