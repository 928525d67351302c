using System;
using System.Data.SQLite;
using System.IO;
using Xunit;

namespace PeltaLin.Tests.Domain
{
    using PeltaLin.Comm.Sqlite;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Repositories.Implementations;

    [Collection("Domain database")]
    public class SettingsStoreTests : IDisposable
    {
        private readonly string dbFile = Path.Combine(Path.GetTempPath(), "domain-" + Guid.NewGuid().ToString("N"), "posDB.db");

        public SettingsStoreTests()
        {
            SqliteHelper.Initialize(dbFile);
        }

        public void Dispose()
        {
            SQLiteConnection.ClearAllPools();
            Directory.Delete(Path.GetDirectoryName(dbFile), true);
        }

        [Fact]
        public void FreshDatabaseGetsTheSellingTablesAndEnsureCanRunAgain()
        {
            using (var connection = new SQLiteConnection("Data Source=" + dbFile))
            {
                connection.Open();
                Assert.True(PosDbSchema.Ensure(connection));
                using (var command = new SQLiteCommand("SELECT count(*) FROM sqlite_master WHERE type='table' AND name IN ('product','category','ticket','ticketItem','ticketPayment','systemSetting')", connection))
                {
                    Assert.Equal(6L, Convert.ToInt64(command.ExecuteScalar()));
                }
            }
        }

        [Fact]
        public void SettingIsSavedUpdatedAndReadBack()
        {
            var repository = new SystemSettingRepository();
            repository.Set(SystemSettingKey.TicketPrintNum, "2", "copies");
            repository.Set(SystemSettingKey.TicketPrintNum, "it's 3");

            var setting = repository.Get(SystemSettingKey.TicketPrintNum);
            Assert.Equal("it's 3", setting.Value);
            Assert.Equal("fallback", repository.GetValue("NoSuchKey", "fallback"));
        }
    }
}
