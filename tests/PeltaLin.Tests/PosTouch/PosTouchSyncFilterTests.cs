/*
 * Checks whether the till's sync filters take over a received row or let it pass, depending on its
 * entity name and the system settings stored in a fresh posDB. Each test writes the setting first
 * through SystemSettingRepository and then builds a filter. Dispose releases the connections and
 * deletes the temp folder.
 */
using System;
using System.Data.SQLite;
using System.IO;
using Xunit;

namespace PeltaLin.Tests.PosTouch
{
    using cn.dalrerio.peltalin.sync;
    using global::PosTouch.Config.SyncFilters;
    using PeltaLin.Comm.Sqlite;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Repositories;
    using PeltaLin.Domain.Repositories.Implementations;
    using PeltaLin.Infrastructure;

    // The till's sync filters decide from the settings saved in a real SQLite database whether a
    // received row is taken over by the filter.
    [Collection("Domain database")]
    public class PosTouchSyncFilterTests : IDisposable
    {
        private readonly string dbFile = Path.Combine(Path.GetTempPath(), "postouch-sync-" + Guid.NewGuid().ToString("N"), "PosDB", "posDB.db");
        private readonly SystemSettingRepository settings = new SystemSettingRepository();

        public PosTouchSyncFilterTests()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb); // the connections earlier tests left
            global::PosTouch.Program.InitializeDomain(dbFile);
        }

        public void Dispose()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            SQLiteConnection.ClearAllPools();
            Directory.Delete(Path.GetDirectoryName(Path.GetDirectoryName(dbFile)), true);
        }

        /// <summary>
        /// Builds a received row that carries only an entity name.
        /// </summary>
        static SyncDefinitionItem Row(string entity) => new SyncDefinitionItem { entityName = entity };

        [Fact]
        public void Stock_flow_return_notices_are_taken_only_while_the_controller_is_off()
        {
            var filter = new StockFlowControllerSyncFilter();
            // The filter runs on rows in the Received state.
            Assert.Equal(SyncState.Received, filter.FilterInState);
            // With no StockFlowControllerEnable setting the controller counts as on, so the return
            // notice is not taken.
            Assert.False(filter.Filter(Row("SyncStockFlowOutReturnNotify"))); // no setting: on by default

            settings.Set(SystemSettingKey.StockFlowControllerEnable, "0");
            // Once the setting is 0, a newly built filter takes the row.
            Assert.True(new StockFlowControllerSyncFilter().Filter(Row("SyncStockFlowOutReturnNotify")));
        }

        [Fact]
        public void Self_service_order_rows_are_taken_when_the_till_receives_them()
        {
            settings.Set(SystemSettingKey.IsReceiveSelfServiceOrder, "1");
            var filter = new ExtensionControllerBySyncFilter();

            // With self-service orders received, the pay-info row is taken while an ordinary
            // product row passes through.
            Assert.True(filter.Filter(Row("SyncSelfServiceOrderPayInfo")));
            Assert.False(filter.Filter(Row("SyncProduct")));
        }
    }
}
