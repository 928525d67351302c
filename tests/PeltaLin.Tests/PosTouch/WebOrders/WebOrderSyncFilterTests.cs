using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using Xunit;

namespace PeltaLin.Tests.PosTouch.WebOrders
{
    using cn.dalrerio.peltalin.sync;
    using cn.dalrerio.peltalin.sync.query;
    using global::PosTouch.DAL;
    using PeltaLin.Core;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Repositories;
    using PeltaLin.Domain.Repositories.Implementations;
    using PeltaLin.Infrastructure;
    using PeltaLin.Infrastructure.Data.Log;

    // A web order cancelled on the server reaches the till as a SyncCancelProductOrder row; the
    // till's filter, registered by its start, cancels the order kept in posDB's socket-order table and its product-order status.
    // A web order kept through the socket-order repository the start maps keeps its take-away lines' sub-items.
    [Collection("Domain database")]
    public class WebOrderSyncFilterTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "postouch-weborder-" + Guid.NewGuid().ToString("N"));

        public WebOrderSyncFilterTests()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            global::PosTouch.Program.InitializeDomain(Path.Combine(dir, "PosDB", "posDB.db")); // the till's start registers its sync filters
            InstanceFactory.Current.MapDelegate<IProductOrderRepository>(() => new ProductOrderRepository(), null, false);
        }

        public void Dispose()
        {
            InstanceFactory.Current.RemoveMap<IProductOrderRepository>(null);
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            SQLiteConnection.ClearAllPools();
        }

        [Fact]
        public void Cancel_notice_cancels_the_kept_web_order_and_its_status()
        {
            DBHelper.ExecuteCommand("INSERT INTO socketOrder(id, orderNo, state) VALUES(7, 'W-7', 8), (8, 'W-8', 8)");
            DBHelper.ExecuteCommand("INSERT INTO productOrderStatus(orderNo, status) VALUES('W-7', 5)");
            var row = new SyncDefinitionItem
            {
                entityName = "SyncCancelProductOrder",
                assignExpressions = new List<Expression> { new Expression { field = new Field("orderNo"), parameter = "W-7" } }
            };

            var rows = new List<SyncDefinitionItem> { row };

            InstanceFactory.Current.GetInstance<SyncConfiguration>().FilterSyncs(null, rows, SyncState.PENDING);

            Assert.Empty(rows);

            Assert.Equal(3, DBHelper.GetScalar("SELECT state FROM socketOrder WHERE orderNo = 'W-7'"));
            Assert.Equal(8, DBHelper.GetScalar("SELECT state FROM socketOrder WHERE orderNo = 'W-8'"));
            Assert.Equal(3, DBHelper.GetScalar("SELECT status FROM productOrderStatus WHERE orderNo = 'W-7'"));
        }

        [Fact]
        public void A_kept_web_order_keeps_the_take_away_sub_items_of_its_lines()
        {
            var order = new SocketOrder { Id = 9, OrderNO = "W-9" };
            var item = new SocketOrderItem { Id = 91, ProductName = "Lunch set", ProductQuantity = 1, ProductUid = 900 };
            item.orderItemTakeawaySubItems = new List<SocketOrderItemTakeAwaySubitem>
            {
                new SocketOrderItemTakeAwaySubitem { id = 911, productOrderId = 9, productOrderItemId = 91, productName = "Rice", productQuantity = 1 },
                new SocketOrderItemTakeAwaySubitem { id = 912, productOrderId = 9, productOrderItemId = 91, productName = "Soup", productQuantity = 2 },
            };

            Assert.True(ObjectsContainer.GetObject<ISocketOrderRepository>().AddSocketOrderFullData(order, new[] { item }));

            var subitems = ObjectsContainer.GetObject<ISocketOrderItemTakeAwaySubitemRepository>().GetTakeAwaySubitems(9, 91);
            Assert.Equal(new[] { "Rice", "Soup" }, subitems.OrderBy(o => o.id).Select(o => o.productName));
        }
    }
}
