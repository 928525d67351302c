/*
 * These tests run the till's start on a new database file. They check that the start creates the
 * core tables, maps the domain repositories into the object container, and reads the module list
 * shipped beside the test binaries. The database sits two folders deep inside a unique temp
 * folder, and Dispose deletes the whole temp folder.
 */
using System;
using System.Data.SQLite;
using System.IO;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.PluginManage;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PosTouch;
using Xunit;

namespace PeltaLin.Tests.PosTouchApp
{
    [Collection("Domain database")]
    public class PosTouchStartTests : IDisposable
    {
        /// <summary>
        /// The file sits at &lt;temp&gt;/&lt;unique&gt;/PosDB/posDB.db, so going up two folders
        /// from the file reaches the unique folder that Dispose deletes.
        /// </summary>
        private readonly string dbFile = Path.Combine(Path.GetTempPath(), "postouch-" + Guid.NewGuid().ToString("N"), "PosDB", "posDB.db");

        public void Dispose()
        {
            SQLiteConnection.ClearAllPools();
            // Pools are cleared first, so open handles do not keep the file locked when the folder
            // is deleted.
            Directory.Delete(Path.GetDirectoryName(Path.GetDirectoryName(dbFile)), true);
        }

        [Fact]
        public void StartOpensAFreshDatabaseAndMapsTheDomain()
        {
            Program.InitializeDomain(dbFile);

            // A separate connection built from the factory's connection string reads the file
            // without going through the domain.
            using (var connection = new SQLiteConnection(PeltaLin.Domain.Objects.DBConnectionFactory.CreateConnectionString(PeltaLin.Domain.Objects.Databases.PosDb, dbFile)))
            {
                connection.Open();
                using (var command = new SQLiteCommand("SELECT count(*) FROM sqlite_master WHERE type='table' AND name IN ('product','ticket','systemSetting')", connection))
                {
                    // The count is 3 only if all three tables exist. Any missing table gives a
                    // lower count.
                    Assert.Equal(3L, Convert.ToInt64(command.ExecuteScalar()));
                }
            }
            // The container must return these implementations for their interfaces once the start
            // has run.
            Assert.IsType<PeltaLin.Domain.Repositories.Implementations.SystemSettingRepository>(ObjectsContainer.GetObject<ISystemSettingRepository>());
            Assert.IsType<PeltaLin.Domain.Repositories.Implementations.PrintHistoryRepository>(ObjectsContainer.GetObject<IPrintTaskRepository>());
        }

        [Fact]
        public void StartReadsTheShippedModuleList()
        {
            Program.InitializeDomain(dbFile);
            // The module list is read from the Modules folder next to the test assembly.
            var configFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Modules", Program.ModulesConfigName);
            Assert.Contains("PeltaLin.PaymentModule, ", File.ReadAllText(configFile));

            // LoadModules returns true even though no module is actually loaded.
            Assert.True(Program.LoadModules());
            // The module dlls are not beside the tests, so the list is read but none is loaded.
            Assert.Null(ModuleManager.Current.GetModule("PeltaLin.PaymentModule"));
        }
    }
}
