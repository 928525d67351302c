using System.Data;
using System.Data.SQLite;

namespace PeltaLin.HostService
{
    internal partial class SqliteSettings
    {
        /// <summary>
        /// Copies a table of an older database whose table lacks a column the template has (the
        /// statement after the clone adds that column, e.g. del). The template's table already has
        /// it with its default, and the rows are copied column by column, so they are copied as
        /// they are and the added column takes its default.
        /// </summary>
        private void MigrationTableDatas(DataTable oldDatabaseSchema, string tableName, SQLiteConnection sourceConnection, SQLiteTransaction targetTransaction, string afterCloneTable)
        {
            MigrationTableDatas(oldDatabaseSchema, tableName, sourceConnection, targetTransaction);
        }
    }
}
