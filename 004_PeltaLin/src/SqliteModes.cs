using System;
using PeltaLin;
using System.Data.SQLite;

namespace PeltaLin
{
    public enum SqliteJournalMode
	{
	    Delete,
        Truncate,
        Persist,
        Memory,
        WAL,
        OFF
	}

    public enum SqliteLockState
    {
        Normal = 0,
        Exclusive = 1
    }

    public enum SqliteCheckPointMode
    {
        Passive,
        Full,
        Restart,
        Truncate
    }
}
