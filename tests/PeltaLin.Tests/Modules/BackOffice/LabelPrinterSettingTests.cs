using System;
using System.Data.SQLite;
using System.IO;
using Xunit;

namespace PeltaLin.Tests.Modules.BackOffice
{
    using PeltaLin.Comm.Sqlite;
    using PeltaLin.Core;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Repositories;
    using ObjectsContainer = PeltaLin.Infrastructure.ObjectsContainer;

    /// <summary>
    /// The label printer's address of the System module's settings page (标签打印机IP, LabelPrintGroupViewModel)
    /// is what the print hub reads to know a label printer is there. The page's item cannot be created under
    /// Mono (SettingItemViewModel's base SystemSettingItemChildViewModel holds a System.Windows.Style), so the
    /// test makes the call its save callback makes (SystemSettingLinq: ISystemSettingRepository.Set of the key)
    /// on the repository ObjectInitializer maps, into the till's posDB systemSetting.
    /// </summary>
    [Collection("Domain database")]
    public class LabelPrinterSettingTests : IDisposable
    {
        private readonly string dbFile = Path.Combine(Path.GetTempPath(), "label-printer-settings-" + Guid.NewGuid().ToString("N"), "PosDB", "posDB.db");

        public LabelPrinterSettingTests()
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
        public void LabelPrinterAddress_SetAsTheSettingsPageSavesIt_IsReadByThePrintHub()
        {
            Assert.False(global::PosTouch.AppPrinter.IsLabelPrinter);

            var settings = ObjectsContainer.GetObject<ISystemSettingRepository>();
            settings.Set(SystemSettingKey.LabelPrinterIP, "127.0.0.1");

            Assert.Equal("127.0.0.1", settings.GetValue(SystemSettingKey.LabelPrinterIP, ""));
            Assert.True(global::PosTouch.AppPrinter.IsLabelPrinter);
        }
    }
}
