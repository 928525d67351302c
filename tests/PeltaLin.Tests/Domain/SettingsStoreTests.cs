/*
 * Tests that SqliteHelper.Initialize creates the keyed posDB with its selling tables and can run
 * again over the same file. It also tests the SystemSettingRepository's set, overwrite and default
 * read. The constructor initialises a fresh file in its own temp directory, and Dispose clears the
 * SQLite pools before deleting that directory.
 */
using System;
using System.Data.SQLite;
using System.IO;
using Xunit;

namespace PeltaLin.Tests.Domain
{
    using PeltaLin.Comm.Sqlite;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Repositories.Implementations;

    /// <summary>
    /// xUnit runs test classes of one collection one after another, so these database tests never
    /// run in parallel.
    /// </summary>
    [Collection("Domain database")]
    public class SettingsStoreTests : IDisposable
    {
        /// <summary>
        /// The file sits in its own GUID directory, which Dispose removes through GetDirectoryName.
        /// </summary>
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
            // A second Initialize over the file the constructor created must not fail.
            SqliteHelper.Initialize(dbFile); // the start's Ensure runs again over the existing file
            // A plain SQLite file starts with the 16-byte header "SQLite format 3" followed by a
            // zero byte, so 15 bytes hold the text to compare.
            var head = new byte[15];
            using (var file = File.OpenRead(dbFile)) file.Read(head, 0, head.Length);
            Assert.NotEqual("SQLite format 3", System.Text.Encoding.ASCII.GetString(head)); // keyed as the till's posDB
            // The factory's connection string for PosDb is needed to open the keyed file.
            using (var connection = new SQLiteConnection(DBConnectionFactory.CreateConnectionString(Databases.PosDb, dbFile)))
            {
                connection.Open();
                // NOCASE matches the names whatever their case; all six tables must exist, so the
                // count is 6.
                using (var command = new SQLiteCommand("SELECT count(*) FROM sqlite_master WHERE type='table' AND name COLLATE NOCASE IN ('product','category','ticket','ticketItem','ticketPayment','systemSetting')", connection))
                {
                    Assert.Equal(6L, Convert.ToInt64(command.ExecuteScalar()));
                }
            }
        }

        [Fact]
        public void SettingIsSavedUpdatedAndReadBack()
        {
            var repository = new SystemSettingRepository();
            // The first Set also passes a description; the second Set overwrites the value.
            repository.Set(SystemSettingKey.TicketPrintNum, "2", "copies");
            // The apostrophe checks that a quote in a value is stored and read back intact.
            repository.Set(SystemSettingKey.TicketPrintNum, "it's 3");

            var setting = repository.Get(SystemSettingKey.TicketPrintNum);
            Assert.Equal("it's 3", setting.Value);
            // A key with no row returns the default that is passed in.
            Assert.Equal("fallback", repository.GetValue("NoSuchKey", "fallback"));
        }
    }
}
