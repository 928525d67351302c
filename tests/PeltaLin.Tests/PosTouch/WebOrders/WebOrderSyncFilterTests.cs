/*
 * This test sends one SyncCancelProductOrder row through the sync configuration's filters and
 * checks what the cancel does to posDB. Only order W-7 is cancelled: its socket-order state and
 * its product-order status both become 3, and W-8 keeps its state. The row is also removed from
 * the list once the filter has handled it. Dispose closes the connections and clears the pools.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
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
    using PeltaLin.Infrastructure.Data.Log;

    // A web order cancelled on the server reaches the till as a SyncCancelProductOrder row; the
    // till's filter, registered by its start, cancels the order kept in posDB's socket-order table and its product-order status.
    [Collection("Domain database")]
    public class WebOrderSyncFilterTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "postouch-weborder-" + Guid.NewGuid().ToString("N"));

        public WebOrderSyncFilterTests()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            global::PosTouch.Program.InitializeDomain(Path.Combine(dir, "PosDB", "posDB.db")); // the till's start registers its sync filters
        }

        public void Dispose()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            SQLiteConnection.ClearAllPools();
        }

        [Fact]
        public void Cancel_notice_cancels_the_kept_web_order_and_its_status()
        {
            // Two kept orders start in state 8, so the test can show that only the order named in
            // the notice changes.
            DBHelper.ExecuteCommand("INSERT INTO socketOrder(id, orderNo, state) VALUES(7, 'W-7', 8), (8, 'W-8', 8)");
            DBHelper.ExecuteCommand("INSERT INTO productOrderStatus(orderNo, status) VALUES('W-7', 5)");
            // The order number travels as the parameter of an assign expression on the orderNo
            // field. That is where the filter reads which order to cancel.
            var row = new SyncDefinitionItem
            {
                entityName = "SyncCancelProductOrder",
                assignExpressions = new List<Expression> { new Expression { field = new Field("orderNo"), parameter = "W-7" } }
            };

            var rows = new List<SyncDefinitionItem> { row };

            // The filter set is taken from the container filled by the till's start. The first
            // argument is passed as null here.
            InstanceFactory.Current.GetInstance<SyncConfiguration>().FilterSyncs(null, rows, SyncState.PENDING);

            // The handled row is taken out of the list, so it does not go on for any further sync
            // handling.
            Assert.Empty(rows);

            // The cancelled order's state goes from 8 to 3.
            Assert.Equal(3, DBHelper.GetScalar("SELECT state FROM socketOrder WHERE orderNo = 'W-7'"));
            Assert.Equal(8, DBHelper.GetScalar("SELECT state FROM socketOrder WHERE orderNo = 'W-8'"));
            // The product-order status goes from 5 to 3 as well.
            Assert.Equal(3, DBHelper.GetScalar("SELECT status FROM productOrderStatus WHERE orderNo = 'W-7'"));
        }
    }
}
