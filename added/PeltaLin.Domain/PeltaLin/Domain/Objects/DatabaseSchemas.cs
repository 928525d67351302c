using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using PeltaLin.DataKit.Sqlite;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// The empty databases the program copies when one is missing (DatabaseContext.CreateDb reads them
    /// as the default resources PosDB.def.empty.db, PosDB.def.empty_backup.db, PosDB.Sync.db,
    /// PosDB.appLog.db and PosDB.syncLog.db, which no part holds): each is made from its table list
    /// (PosDbSchema, PosDbBackupSchema, SyncDbSchema, AppLogSchema, SyncLogSchema) through SchemaEnsurer.
    /// </summary>
    public static class DatabaseSchemas
    {
        /// <summary>
        /// The empty database of a DatabaseContext resource, keyed with password (none when empty), or
        /// null for a resource that has no table list.
        /// </summary>
        internal static Stream CreateTemplate(string resource, string password)
        {
            switch (resource)
            {
                case "PosDB.def.empty.db":
                    return CreateTemplate(PosDbSchema.Tables, password, PosDbSchema.Views);
                case "PosDB.def.empty_backup.db":
                    return CreateTemplate(PosDbBackupSchema.Tables, password);
                case "PosDB.Sync.db":
                    return CreateTemplate(SyncDbSchema.Tables, password);
                case "PosDB.appLog.db":
                    return CreateTemplate(AppLogSchema.Tables, password);
                case "PosDB.syncLog.db":
                    return CreateTemplate(SyncLogSchema.Tables, password);
                default:
                    return null;
            }
        }

        /// <summary>
        /// A database file holding the tables, then the statements run (views, the rows the code
        /// expects to find), read into memory; the file itself is deleted.
        /// </summary>
        public static Stream CreateTemplate(IEnumerable<TableDefinition> tables, string password, params string[] statements)
        {
            var file = Path.Combine(Path.GetTempPath(), "PeltaLin-schema-" + Guid.NewGuid().ToString("N") + ".db");
            try
            {
                using (var connection = new SQLiteConnection(SqliteConnectionFactory.CreateConnectionString(file, password, false)))
                {
                    connection.Open();
                    Ensure(connection, tables, statements);
                }
                return new MemoryStream(File.ReadAllBytes(file));
            }
            finally
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// Creates the missing tables and columns (SchemaEnsurer), then runs the statements, in one
        /// transaction.
        /// </summary>
        public static bool Ensure(SQLiteConnection connection, IEnumerable<TableDefinition> tables, params string[] statements)
        {
            using (var transaction = connection.BeginTransaction())
            {
                SchemaEnsurer.Ensure(connection, tables);
                foreach (var statement in statements)
                {
                    using (var command = connection.CreateCommand())
                    {
                        command.CommandText = statement;
                        command.ExecuteNonQuery();
                    }
                }
                transaction.Commit();
            }
            return true;
        }

        /// <summary>
        /// A table from "name TYPE [PK] [UNIQUE] [DEFAULT value]" column specs; a spec
        /// "UNIQUE(a,b)" is a unique index over those columns.
        /// </summary>
        public static TableDefinition Table(string name, params string[] columns)
        {
            return new TableDefinition
            {
                Name = name,
                Columns = columns.Where(c => !c.StartsWith("UNIQUE(")).Select(Column).ToList(),
                Indexes = columns.Where(c => c.StartsWith("UNIQUE(")).Select(c => new IndexDefinition
                {
                    Unique = true,
                    Columns = c.Substring(7, c.Length - 8).Split(',').Select(o => o.Trim()).ToList(),
                }).ToList(),
            };
        }

        private static ColumnDefinition Column(string spec)
        {
            var column = new ColumnDefinition();
            var defaultAt = spec.IndexOf(" DEFAULT ", StringComparison.Ordinal);
            if (defaultAt >= 0)
            {
                column.DefaultValue = spec.Substring(defaultAt + 9);
                spec = spec.Substring(0, defaultAt);
            }
            var words = spec.Split(' ');
            column.Name = words[0];
            column.Type = words[1];
            column.PrimaryKey = words.Contains("PK");
            column.Unique = words.Contains("UNIQUE");
            return column;
        }
    }
}
