/*
 * Lists the tables of the sync database as TableDefinition entries. Each entry is built by
 * DatabaseSchemas.Table from a table name and column specs written as a name followed by a type.
 */
using System.Collections.Generic;
using PeltaLin.DataKit.Sqlite;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// The sync database Sync.db (the template PosDB.Sync.db): the sync records, the notices and the product packs the sync keeps.
    /// </summary>
    public static class SyncDbSchema
    {
        /// <summary>
        /// Only SyncProductPack marks a key (Id INTEGER PK); NotifyRecords and SyncRecords declare
        /// none. The insert date is TEXT in SyncProductPack but DATETIME in NotifyRecords.
        /// </summary>
        public static readonly IReadOnlyList<TableDefinition> Tables = new List<TableDefinition>
        {
            DatabaseSchemas.Table("NotifyRecords",
                "insertDate DATETIME", "id INTEGER", "messageType INTEGER", "fromUserId INTEGER", "toUserId INTEGER",
                "fetched BOOLEAN", "fetchDate DATETIME", "messageContent TEXT", "hasSubTable BOOLEAN",
                "clientType INTEGER", "isNotify BOOLEAN", "deviceUid TEXT"),
            DatabaseSchemas.Table("SyncProductPack",
                "Id INTEGER PK", "RetryCount INTEGER", "IsSuccessExecute BOOLEAN", "ExecuteTime DATETIME",
                "MessageType INTEGER", "InsertDate TEXT", "Tables TEXT", "ProductUid INTEGER", "SyncUid INTEGER",
                "syncVersion TEXT", "businessType INTEGER", "MessageContent TEXT"),
            DatabaseSchemas.Table("SyncRecords",
                "createDate DATETIME", "State INTEGER", "Id INTEGER", "Key TEXT"),
        };
    }
}
