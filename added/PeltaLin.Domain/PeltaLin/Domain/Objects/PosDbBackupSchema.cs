using System.Collections.Generic;
using PeltaLin.DataKit.Sqlite;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// The held-order backup database (the template PosDB.def.empty_backup.db): the held orders copied by HangOrderRepository.
    /// </summary>
    public static class PosDbBackupSchema
    {
        public static readonly IReadOnlyList<TableDefinition> Tables = new List<TableDefinition>
        {
            DatabaseSchemas.Table("hangOrderBackup",
                "userid INTEGER", "hangOrderUid INTEGER", "hangOrderContent TEXT", "hangOrderItemContent TEXT",
                "flag INTEGER", "hangOrderDateTime DATETIME"),
        };
    }
}
