/*
 * Disposable contract that exposes one SQLiteConnection through Connection.
 */
using System;
using System.Data.Common;
using System.Data.SQLite;

namespace PeltaLin.Comm.Sqlite {
    public interface ISqliteCache : IDisposable {
        SQLiteConnection Connection { get; }
    }
}
