/*
 * Lists SQLite journal modes, write-ahead-log checkpoint modes, and a normal or exclusive locking
 * state.
 */
using System;
using Newtonsoft.Json.Linq;
using PeltaLin.Infrastructure.Extensions;
using System.Data.SQLite;
using PeltaLin.Infrastructure.Data.SqlBuilder;

namespace PeltaLin.Infrastructure.Data.Sqlite
{
    public enum SqliteJournalMode { Delete, Truncate, Persist, Memory, WAL, OFF };
    public enum SqliteCheckPointMode { Passive, Full, Restart, Truncate };
    public enum SqliteLockState { Normal, Exclusive };
}
