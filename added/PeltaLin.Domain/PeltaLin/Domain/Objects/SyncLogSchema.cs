using System.Collections.Generic;
using PeltaLin.DataKit.Sqlite;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// The sync log database syncLog.db (the template PosDB.syncLog.db): no SQL of the program names a table in it.
    /// </summary>
    public static class SyncLogSchema
    {
        public static readonly IReadOnlyList<TableDefinition> Tables = new List<TableDefinition>
        {
        };
    }
}
