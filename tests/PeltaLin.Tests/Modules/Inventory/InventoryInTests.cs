using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using Xunit;

namespace PeltaLin.Tests.Modules.Inventory
{
    using global::PosTouch;
    using global::PosTouch.DAL;
    using PeltaLin.Domain.Services.Implementations;
    using PeltaLin.Tests.PosTouch.Members;

    /// <summary>
    /// The stock-in the goods-received screen submits (053 AddInventorySummaryViewModel.Confirm calls
    /// StockFlowInManager.StockIn with the list's lines; the screen's view models are WPF Bindables and
    /// do not run here): the lines go to the store server (a listener on 127.0.0.1 the area-domain
    /// settings point at) and, once it has taken them in, the till's own stock rises in posDB.
    /// </summary>
    [Collection("Domain database")]
    public class InventoryInTests : IDisposable
    {
        private readonly StoreBackEndListener store = new StoreBackEndListener();

        public InventoryInTests()
        {
            // The stock-in path is under peltalin-api: the same listener serves it.
            long port;
            using (var reader = DBHelper.GetReader("SELECT port FROM areaDomainConfig"))
            {
                reader.Read();
                port = Convert.ToInt64(reader[0]);
            }
            DBHelper.ExecuteCommand("INSERT INTO areaDomainConfig (id, areaid, contextPath, forApiUrl, domain, port, scheme) VALUES (2, 1, 'peltalin-api', '', '127.0.0.1', @port, 'http')", new SQLiteParameter("@port", port));
            new AreaDomainServices().ClearAreaDomainCache();
            foreach (var (uid, name, stock) in new[] { (801L, "Rice 5kg", 2m), (802L, "Soy sauce", 0m) })
            {
                DBHelper.ExecuteCommand("INSERT INTO product(uId, name, barcode, enable, stock) VALUES(@uid, @name, @barcode, 1, @stock)",
                    new SQLiteParameter("@uid", uid), new SQLiteParameter("@name", name), new SQLiteParameter("@barcode", "69" + uid), new SQLiteParameter("@stock", stock));
            }
            // Soy sauce is also bought by the box of 12.
            DBHelper.ExecuteCommand("INSERT INTO productUnitExchange(productUid, productUnitUid, exchangeQuantity, isBase, isRequest, enable) VALUES(802, 90, 12, 0, 0, 1)");
        }

        public void Dispose()
        {
            store.Dispose();
        }

        private static List<StockFlowInManager.StockInLine> Lines()
        {
            return new List<StockFlowInManager.StockInLine>
            {
                new StockFlowInManager.StockInLine { ProductUid = 801, Name = "Rice 5kg", Quantity = 3, GiftQuantity = 1, BuyPrice = 20m },
                new StockFlowInManager.StockInLine { ProductUid = 802, Name = "Soy sauce", UnitUid = 90, Unit = "box", Quantity = 2, BuyPrice = 30m },
            };
        }

        [Fact]
        public void StockInOfTwoProducts_RaisesTheirStockInPosDb()
        {
            store.Reply = "{\"status\":\"success\"}";
            string msg;

            Assert.True(StockFlowInManager.StockIn(Lines(), 0m, "weekly delivery", false, 1, 4711, out msg));

            Assert.Equal(6m, ProductService.GetProductStock(801));    // 2 + 3 bought + 1 given
            Assert.Equal(24m, ProductService.GetProductStock(802));   // 2 boxes of 12
            var request = store.Requests.Single(r => r.StartsWith("/peltalin-api/api/auth/pad/stockflows/in/"));
            Assert.Contains("\"productUid\":801", request);
            Assert.Contains("\"uid\":4711", request);                 // the list's global flow number
        }

        [Fact]
        public void RefusedOrOnlyRequestedStockIn_LeavesTheStockAlone()
        {
            string msg;
            store.Reply = "{\"status\":\"fail\",\"messages\":[\"供应商已停用\"]}";
            Assert.False(StockFlowInManager.StockIn(Lines(), 0m, null, false, 1, 1, out msg));
            Assert.Equal("供应商已停用", msg);

            store.Reply = "{\"status\":\"success\"}";                  // 请求审核: approval asked for, nothing taken in yet
            Assert.True(StockFlowInManager.StockIn(Lines(), 0m, null, true, 1, 2, out msg));

            Assert.Equal(2m, ProductService.GetProductStock(801));
            Assert.Equal(0m, ProductService.GetProductStock(802));
        }
    }
}
