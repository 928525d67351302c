/*
 * Exercises the till's automatic unpacking of a case product over a real posDB, with a fake store
 * back end answering the unpack request. The constructor closes leftover posDB connections and
 * starts StoreBackEndListener. It seeds the box, the bottle and rule 9, which puts six bottles in
 * a box. Each test sets the listener's reply, asks UnPackByNeedStock for one unit of product 200
 * under rule 9, and reads the results back from the product table. The three replies cover a
 * server unpack, a server error with the till's own fallback, and a box the store has deleted.
 */
using System;
using System.Data.SQLite;
using Xunit;

namespace PeltaLin.Tests.Modules.Products
{
    using global::PosTouch;
    using global::PosTouch.DAL;
    using PeltaLin.Core;
    using PeltaLin.Tests.PosTouch.Members;

    // The till's automatic unpacking of a case product (033 CaseProductItemForRetailManager) over a real posDB:
    // the unpack request goes to the store back end of the till's area (a listener on 127.0.0.1) and the stocks
    // it answers, or the till's own fallback when the server is out of reach, are written to the product table.
    [Collection("Domain database")]
    public class CaseProductUnpackTests : IDisposable
    {
        private readonly StoreBackEndListener store;

        public CaseProductUnpackTests()
        {
            PeltaLin.Domain.Objects.DBConnectionFactory.CloseConnections(PeltaLin.Domain.Objects.Databases.PosDb);
            store = new StoreBackEndListener();
            // a box of 6 bottles: box 100 (3 in stock), bottle 200 (none left)
            DBHelper.ExecuteCommand("INSERT INTO product(uId, name, stock, buyPrice, enable) VALUES(100, 'Water box', 3, 12, 1), (200, 'Water', 0, 2, 1)");
            DBHelper.ExecuteCommand("INSERT INTO caseProductItemForRetail(uid, caseProductUid, caseItemProductUid, caseItemProductQuantity) VALUES(9, 100, 200, 6)");
            // The case-rule cache is cleared after the insert so that rule 9 is read from the
            // table and not from an earlier test's cache.
            CaseProductItemForRetailManagerEx.ClearCache();
        }

        public void Dispose()
        {
            CaseProductItemForRetailManagerEx.ClearCache();
            store.Dispose();
        }

        private static decimal Stock(long uid)
        {
            return ProductService.GetProductStock(uid);
        }

        private static object Scalar(string sql)
        {
            using (var reader = DBHelper.GetReader(sql))
            {
                // Returns the first column of the first row, or null when the query returns no
                // rows.
                return reader.Read() ? reader[0] : null;
            }
        }

        [Fact]
        public void Stocks_the_server_answers_after_unpacking_are_written_to_the_till()
        {
            // A status of 2 with data carries the stocks after the unpack. The buyPrice given for
            // product 200 is written back as well.
            store.Reply = "{\"status\":2,\"errorCode\":0,\"data\":[{\"productUid\":100,\"stock\":2},{\"productUid\":200,\"stock\":6,\"buyPrice\":1.8}]}";

            var result = CaseProductItemForRetailManager.UnPackByNeedStock(9, 200, 1, "SELL");

            Assert.Equal(6m, result[200].stock);
            Assert.Equal(2m, Stock(100));
            Assert.Equal(6m, Stock(200));
            Assert.Equal(1.8m, Convert.ToDecimal(Scalar("SELECT buyPrice FROM product WHERE uId = 200")));
            // Each recorded request starts with its path and a space, followed by the body.
            Assert.Contains(store.Requests, r => r.StartsWith("/peltalin-api2/pos/v1/product/unPackByNeedStock ") && r.Contains("\"caseItemProductUid\":200"));
        }

        [Fact]
        public void When_the_server_cannot_unpack_the_till_opens_one_box_itself_and_keeps_the_unpack_for_later()
        {
            // With an error reply the till opens one box itself. That leaves 3 - 1 = 2 boxes,
            // turns 0 bottles into 0 + 6 = 6, and records an offline unpack for product 200.
            store.Reply = "{\"status\":0,\"errorCode\":-1,\"messages\":[\"offline\"]}";

            var result = CaseProductItemForRetailManager.UnPackByNeedStock(9, 200, 1, "SELL");

            Assert.Equal(6m, result[200].stock);
            Assert.Equal(2m, Stock(100));
            Assert.Equal(6m, Stock(200));
            Assert.True(UnPackCaseProductForOfflineManager.ExistsUnpackByCaseItemProductUId(200));
        }

        [Fact]
        public void A_box_the_store_deleted_is_removed_from_the_till()
        {
            // With this reply the till deletes product 100, adds no bottles and records no offline
            // unpack.
            store.Reply = "{\"status\":0,\"errorCode\":5011}";

            CaseProductItemForRetailManager.UnPackByNeedStock(9, 200, 1, "SELL");

            Assert.Equal(0L, Convert.ToInt64(Scalar("SELECT COUNT(*) FROM product WHERE uId = 100")));
            Assert.Equal(0m, Stock(200));
            Assert.False(UnPackCaseProductForOfflineManager.ExistsUnpackByCaseItemProductUId(200));
        }
    }
}
