using System;
using System.Data.SQLite;
using System.IO;

namespace PeltaLin.Tests.PosTouch
{
    using PeltaLin.Domain.Objects;

    /// <summary>
    /// PosTouch's start (Program.InitializeDomain) on an empty temporary folder, for the tests that run the till's code
    /// on its mapping without rows of their own (their stand-ins are mapped after it); the folder goes with Dispose.
    /// </summary>
    internal sealed class TillStart : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "till-" + Guid.NewGuid().ToString("N"));

        public TillStart()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb); // the connections earlier tests left
            global::PosTouch.Program.InitializeDomain(Path.Combine(dir, "PosDB", "posDB.db"));
        }

        public void Dispose()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            SQLiteConnection.ClearAllPools();
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }
    }
}
