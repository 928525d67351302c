/*
 * Manages SQLite database files on disk and copies table data between databases. The file
 * operations handle the -wal and -shm side files together with the main file. CreateDb, RemoveDb
 * and RenameDb can first copy all three into a new folder under bak, and ClearBackup prunes those
 * folders by age. MigrationTableDatas reads rows from a source connection, optionally after a
 * pretreatment statement, and takes its column list from a query on the target transaction. It
 * then runs one INSERT, UPDATE or DELETE-plus-INSERT per source row inside that transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.IO;
using System.Linq;

namespace PeltaLin
{
    public partial class SqliteTool
    {
        public static void CreateDb(string dbFile, Stream resourceDbFileStream, bool enableAutoBackup = true)
        {
            if (string.IsNullOrEmpty(dbFile) || resourceDbFileStream == null)
            {
                throw new ArgumentNullException("dbFile or resource is not null!");
            }

            var dbPath = Path.GetDirectoryName(dbFile);

            if (!Directory.Exists(dbPath))
            {
                Directory.CreateDirectory(dbPath);
            }
            // An existing file is backed up before it is overwritten, unless enableAutoBackup is
            // false.
            if (enableAutoBackup && File.Exists(dbFile))
            {
                BackupDb(dbPath, dbFile);
            }

            // The stream must report Length and be positioned at its start, because its bytes from
            // there replace the file's content in a single write.
            byte[] buffer = new byte[resourceDbFileStream.Length];
            resourceDbFileStream.Read(buffer, 0, (int)resourceDbFileStream.Length);
            File.WriteAllBytes(dbFile, buffer);
        }

        public static void ClearBackup(string dbPath)
        {
            var bakDir = Path.Combine(dbPath, "bak");

            if (Directory.Exists(bakDir))
            {
                DirectoryInfo bakDirectiry = new DirectoryInfo(bakDir);
                // Only subfolders are considered: any created one month or more before now is
                // deleted with its contents, and loose files in bak are kept.
                var outOfDateFile = bakDirectiry.GetDirectories().Where(o => o.CreationTime <= DateTime.Now.AddMonths(-1)).ToList();

                foreach (var file in outOfDateFile)
                {
                    file.Delete(true);
                }
            }
        }

        public static void BackupDb(string dbPath, string dbFile)
        {
            // The folder name is a twelve-digit local timestamp plus four random digits (0000 to
            // 9998). It ends in a separator so the file names below can be appended directly.
            var bakDir = Path.Combine(dbPath, @"bak\" + DateTime.Now.ToString("yyMMddHHmmss") + new Random().Next(9999).ToString("0000") + @"\");

            if (!Directory.Exists(bakDir)) Directory.CreateDirectory(bakDir);

            var dbFileInfo = new FileInfo(dbFile);
            //备份数据库
            var dbFileName = dbFileInfo.Name;
            if (File.Exists(dbFile))
            {
                File.Copy(dbFile, bakDir + dbFileName);
            }
            //备份wal
            var walFileName = dbFileName + "-wal";
            // Side files are copied only if present and keep the same names beside the copy of the
            // main file.
            if (File.Exists(dbFile + "-wal"))
            {
                File.Copy(dbFile + "-wal", bakDir + walFileName);
            }
            //备份shm
            var shmFileName = dbFileName + "-shm";
            if (File.Exists(dbFile + "-shm"))
            {
                File.Copy(dbFile + "-shm", bakDir + shmFileName);
            }
        }

        public static void RemoveDb(string dbPath, string dbFile, bool enableAutoBackup = true)
        {
            if (!Directory.Exists(dbPath))
            {
                Directory.CreateDirectory(dbPath);
            }

            var walFile = dbFile + "-wal";
            var shmFile = dbFile + "-shm";

            // The backup runs only when the main file exists. The three deletes run regardless,
            // and File.Delete does not throw for a missing file.
            if (enableAutoBackup && File.Exists(dbFile)) BackupDb(dbPath, dbFile);

            File.Delete(dbFile);
            File.Delete(walFile);
            File.Delete(shmFile);
        }

        public static void RenameDb(string dbPath, string dbFile, string newDbName, bool enableAutoBackup = true)
        {
            if (!Directory.Exists(dbPath))
            {
                Directory.CreateDirectory(dbPath);
            }
            if (File.Exists(dbFile))
            {
                if (enableAutoBackup)
                {
                    BackupDb(dbPath, dbFile);
                }

                // newDbName is the full destination path, not just a name, and File.Move throws if
                // that path already exists.
                File.Move(dbFile, newDbName);
            }

            var walFile = dbFile + "-wal";
            var shmFile = dbFile + "-shm";

            // Side files are moved even when the main file was absent, each to the new path plus
            // its suffix.
            if (File.Exists(walFile)) File.Move(walFile, newDbName + "-wal");
            if (File.Exists(shmFile)) File.Move(shmFile, newDbName + "-shm");
        }

        private bool HasTable(DataTable oldDatabaseSchema, string tableName)
        {
            // Returns true when the schema table has at least one row whose TABLE_NAME equals
            // tableName, matched through a DataTable filter expression.
            var source = oldDatabaseSchema.Select(string.Format("TABLE_NAME='{0}'", tableName));
            if (source == null || source.Length == 0)
                return false;
            return true;
        }

        private DataTable GetSourceDatas(SQLiteConnection conn, string sql, string pretreatmentSql)
        {
            DataTable data = null;
            try
            {
                // The pretreatment statement runs first on the same source connection, and its
                // failure also lands in the catch below.
                if (!string.IsNullOrEmpty(pretreatmentSql))
                {
                    var command = conn.SetCommand(pretreatmentSql);
                    command.ExecuteNonQuery();
                }
                data = conn.GetDataTable(sql);
            }
            catch (SQLiteException x)
            {
                // Any SQLiteException yields null, which the caller treats as no data; only codes
                // other than 1 are logged. Other exception types propagate.
                if (x.ErrorCode != 1)
                {
                    LogHelper.LogError(sql + "执行出错：", x);
                }
            }

            return data;
        }
        protected void MigrationTableDatas(
            DataTable oldDatabaseSchema,
            string tableName,
            SQLiteConnection sourceConnection,
            SQLiteTransaction targetTransaction,
            SqliteMigrationMode mode = SqliteMigrationMode.EmptyTableCopy,
            string uniqueKeyForUpdate = null,
            string queryFromSource = null,
            string pretreatmentSql = null,
            Func<string, object, object> dataHandler = null,
            string queryFromTarget = null)
        {
            // A table absent from the old schema is skipped silently.
            var sourceTable = oldDatabaseSchema.Select(string.Format("TABLE_NAME='{0}'", tableName));
            if (sourceTable == null || sourceTable.Length == 0)
                return;

            string query;
            if (string.IsNullOrEmpty(queryFromSource))
            {
                query = string.Format("SELECT * FROM {0}", tableName);
            }
            else
            {
                query = queryFromSource;
            }

            if (string.IsNullOrEmpty(queryFromTarget))
            {
                // Without a target query the source query is reused, and the target result is used
                // only for its column list.
                queryFromTarget = query;
            }

            var data = GetSourceDatas(sourceConnection, query, pretreatmentSql);
            // When there are no source rows, the target is never queried.
            if (data == null || data.Rows.Count == 0) return;

            // Lower-cased to match the lower-cased column names used in the SQL and in the
            // parameter names.
            uniqueKeyForUpdate = uniqueKeyForUpdate?.ToLower();

            using (data)
            using (var newTable = targetTransaction.GetDataTable(queryFromTarget))
            {
                var dataRows = data.Rows;
                var sourceColumnsMapping = new Dictionary<string, string>();
                foreach (DataColumn column in data.Columns)
                {
                    // Maps each lower-cased name to the real name, so target columns match source
                    // columns regardless of case. Two source columns that differ only by case make
                    // Add throw.
                    sourceColumnsMapping.Add(column.ColumnName.ToLower(), column.ColumnName);
                }


                var columnsMapping = new Dictionary<string, string>();

                string columns = string.Empty, values = string.Empty, updateSetSql = string.Empty;
                // Columns come from the target table, so source columns it lacks are dropped.
                // Update mode leaves the key out of SET, and every other mode lists every column
                // for the insert.
                foreach (DataColumn column in newTable.Columns)
                {
                    var name = column.ColumnName.ToLower();
                    var paramName = "@" + name;
                    switch (mode)
                    {
                        case SqliteMigrationMode.NotEmptyTableUpdate:
                            if (name != uniqueKeyForUpdate)
                            {
                                updateSetSql += "[" + name + "]=" + paramName + ",";
                            }
                            break;
                        case SqliteMigrationMode.EmptyTableCopy:
                        case SqliteMigrationMode.NotEmptyTableCopy:
                        default:
                            columns += "[" + name + "],";
                            values += paramName + ",";
                            break;
                    }

                    // Every target column, the key included, gets a parameter, and that supplies
                    // @key to the WHERE clauses.
                    columnsMapping.Add(name, "@" + name);
                }

                columns = columns.TrimEnd(',');
                values = values.TrimEnd(',');
                updateSetSql = updateSetSql.TrimEnd(',');

                string insertSql;
                // Example with target columns id and name and key id: update gives UPDATE [t] SET
                // [name]=@name WHERE [id]=@id, and copy gives INSERT INTO [t] ([id],[name]) VALUES
                // (@id,@name). NotEmptyTableCopy prefixes DELETE FROM [t] WHERE [id]=@id;, so a
                // row with that key is replaced. SourceTableOnly takes the default branch, a plain
                // INSERT.
                switch (mode)
                {
                    case SqliteMigrationMode.NotEmptyTableUpdate:
                        insertSql = string.Format("UPDATE [{0}] SET {1} WHERE {2}", tableName, updateSetSql, "[" + uniqueKeyForUpdate + "]=@" + uniqueKeyForUpdate);
                        break;
                    case SqliteMigrationMode.NotEmptyTableCopy:
                        insertSql = string.Format("DELETE FROM [{0}] WHERE {3};INSERT INTO [{0}] ({1}) VALUES ({2})", tableName, columns, values, "[" + uniqueKeyForUpdate + "]=@" + uniqueKeyForUpdate);
                        break;
                    case SqliteMigrationMode.EmptyTableCopy:
                    default:
                        insertSql = string.Format("INSERT INTO [{0}] ({1}) VALUES ({2})", tableName, columns, values);
                        break;
                }

                foreach (DataRow row in dataRows)
                {
                    var parameters = new List<SQLiteParameter>();
                    foreach (var kv in columnsMapping)
                    {
                        object value = null;
                        string sourceColumnName;
                        // A target column with no source column starts as null, and a null source
                        // cell arrives as DBNull.Value.
                        if (sourceColumnsMapping.TryGetValue(kv.Key, out sourceColumnName))
                        {
                            value = row[sourceColumnName];
                        }
                        if (dataHandler != null)
                        {
                            // The handler sees the lower-cased column name and may replace any
                            // value, including values for columns missing from the source.
                            value = dataHandler(kv.Key, value);
                        }
                        parameters.Add(new SQLiteParameter(kv.Value, value));
                    }
                    using (var cmd = targetTransaction.SetCommand(insertSql, parameters.ToArray()))
                    {
                        // Each row runs in the caller's transaction, so nothing persists until the
                        // caller commits. An UPDATE that matches no key changes nothing and
                        // inserts nothing.
                        cmd.ExecuteNonQuery();
                    }
                }
            }
        }
    }
}
