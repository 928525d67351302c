/*
 * Checks that the print history repository keeps one row per print task, joins the result messages
 * of successive saves and filters its list by state. It runs over a SqliteHelper database in a
 * fresh temporary folder, which Dispose clears from the pool and then deletes.
 */
using System;
using System.Data.SQLite;
using System.IO;
using PeltaLin.Comm.Sqlite;
using PeltaLin.Domain.Repositories.Implementations;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using Xunit;

namespace PeltaLin.Tests.Domain
{
    [Collection("Domain database")]
    public class PrintHistoryRepositoryTests : IDisposable
    {
        private readonly string dbFile = Path.Combine(Path.GetTempPath(), "domain-" + Guid.NewGuid().ToString("N"), "posDB.db");

        public PrintHistoryRepositoryTests()
        {
            SqliteHelper.Initialize(dbFile);
        }

        public void Dispose()
        {
            SQLiteConnection.ClearAllPools();
            Directory.Delete(Path.GetDirectoryName(dbFile), true);
        }

        [Fact]
        public void SavingATaskAgainReplacesItsRowAndTheListFiltersByState()
        {
            var repository = new PrintHistoryRepository();
            // The apostrophe in the adapter id checks that the value is stored and read back
            // unchanged.
            var task = new PrintTask { Id = "t1", State = PrintState.Fail, PrintAdapterId = "it's 1", AddQueueTime = new DateTime(2026, 1, 2, 3, 4, 5) };
            task.PrintResultMsg = "paper out";
            Assert.True(repository.AddPrintTask(task));
            task.State = PrintState.Success;
            task.PrintResultMsg = "done";
            Assert.True(repository.UpdatePrintTask(task));

            var history = repository.GetHistory("t1");
            Assert.Equal((int)PrintState.Success, history.state);
            // The message of each save is kept and joined with a semicolon: "paper out" then
            // "done" gives "paper out;done".
            Assert.Equal("paper out;done", history.message);
            Assert.Equal("it's 1", history.printAdapterId);
            // Only the Success row exists, so page 1 of size 20 holds one task and a Fail query
            // finds none.
            Assert.Single(repository.QueryList((int)PrintState.Success, null, null, 1, 20));
            Assert.Empty(repository.QueryList((int)PrintState.Fail, null, null, 1, 20));
        }
    }
}
