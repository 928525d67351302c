using System.Collections.Generic;
using PeltaLin.DataKit.Sqlite;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// The log database appLog.db (the template PosDB.appLog.db): the application log and the AI scan log.
    /// </summary>
    public static class AppLogSchema
    {
        public static readonly IReadOnlyList<TableDefinition> Tables = new List<TableDefinition>
        {
            DatabaseSchemas.Table("AIScanLog",
                "AIScanEmun INTEGER", "AIScanOperateEmun INTEGER", "CashierUId INTEGER", "ExecTime INTEGER",
                "Message TEXT", "Source TEXT", "CreateTime DATETIME"),
            DatabaseSchemas.Table("InfoLog",
                "id INTEGER PK", "level INTEGER", "message TEXT", "eventId INTEGER", "source TEXT",
                "createTime DATETIME"),
        };
    }
}
