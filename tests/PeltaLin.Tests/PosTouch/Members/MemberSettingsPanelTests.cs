using System;
using System.Data.SQLite;
using System.IO;
using Xunit;

namespace PeltaLin.Tests.PosTouch.Members
{
    using PeltaLin.Comm.Sqlite;
    using PeltaLin.Core;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Repositories;
    using global::PosTouch.ViewModels.Customers;
    using global::PosTouch.ViewModels.Customers.CustomerRecharge;
    using ObjectsContainer = PeltaLin.Infrastructure.ObjectsContainer;

    /// <summary>
    /// The settings panels of the member screens keep their switches in the till's settings (posDB systemSetting,
    /// through the domain's settings repository as ObjectInitializer maps it): the pass-product ticket and the product
    /// totals of the member's ticket history.
    /// </summary>
    [Collection("Domain database")]
    public class MemberSettingsPanelTests : IDisposable
    {
        private readonly string dbFile = Path.Combine(Path.GetTempPath(), "ptm-settings-" + Guid.NewGuid().ToString("N"), "PosDB", "posDB.db");

        public MemberSettingsPanelTests()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb); // the connections earlier tests left
            global::PosTouch.Program.InitializeDomain(dbFile);
        }

        public void Dispose()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            SQLiteConnection.ClearAllPools();
            try { Directory.Delete(Path.GetDirectoryName(Path.GetDirectoryName(dbFile)), true); } catch (IOException) { }
        }

        [Fact]
        public void SettingsPanels_StartFromTheTillsSettings_AndSaveWhatTheCashierChose()
        {
            var settings = ObjectsContainer.GetObject<ISystemSettingRepository>();

            var passProducts = new CustomerPassProductSettingViewModel();
            Assert.False(passProducts.IsPassProductPrint);                 // not set: no ticket
            passProducts.IsPassProductPrint = true;
            Assert.True(passProducts.SaveSettings());
            Assert.Equal("1", settings.GetValue(SystemSettingKey.IsPassProductPrint));
            Assert.True(new CustomerPassProductSettingViewModel().IsPassProductPrint);

            var history = new TicketHistorySettingsViewModel();
            Assert.True(history.IsProductForTotalAmount);                  // on unless switched off
            history.IsProductForTotalAmount = false;
            history.SaveSettings();
            Assert.Equal("0", settings.GetValue(SystemSettingKey.IsProductForTotalAmount));
            Assert.False(new TicketHistorySettingsViewModel().IsProductForTotalAmount);
        }
    }
}
