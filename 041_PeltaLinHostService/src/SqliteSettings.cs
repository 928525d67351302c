/*
 * Keeps the host's local SQLite database in step with the assembly version. The constructor places
 * the file under the application's Data folder and registers this object as the global
 * connection-string source. CheckDatabaseVersion drives the flow. If the file is absent, it builds
 * one from the template stream and stamps the version. Otherwise, when the stored version differs,
 * UpdateDB backs up the file, builds a fresh database beside it and copies rows over in one
 * transaction through RelocationData and DataMigration. It then swaps the files, and the caller
 * stamps the new version.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.IO;
using System.Reflection;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Persistence;
using PeltaLin.HostExtension.Common;

namespace PeltaLin.HostService
{
    internal partial class SqliteSettings : SqliteTool
    {
        /// <summary>
        /// Source of both the embedded template database and the version string that is compared
        /// with the stored one.
        /// </summary>
        private Assembly thisAssem = typeof(SqliteSettings).Assembly;

        private string dbFile;

        private string appPath;

        private string dbPath;

        private string dbResourceName;

        private string dbFileName;

        /// <summary>
        /// Password handed to every connection opened here and to the generated template.
        /// </summary>
        private string dbp_w_d;

        public SqliteSettings()
        {
            // Example: with a base directory of C:\App\ the database file becomes
            // C:\App\Data\poscomm.db.
            this.appPath = AppDomain.CurrentDomain.BaseDirectory;
            this.dbFileName = "poscomm.db";
            this.dbPath = Path.Combine(this.appPath, "Data");
            this.dbFile = Path.Combine(this.dbPath, this.dbFileName);
            this.dbResourceName = "PeltaLin.HostService.Database.poscomm.db";
            this.dbp_w_d = "<db-password>";
            // Replaces a process-wide static, so the most recently constructed SqliteSettings
            // supplies connection strings to everything that reads
            // ConnectionStringManager.Instance.
            ConnectionStringManager.Instance = new SqliteConnectionStringManager(this);
        }

        public string GetSqliteConnectionString(bool useWal = true)
        {
            return SqliteConnectionFactory.CreateConnectionString(this.dbFile, this.dbp_w_d, useWal);
        }

        public SQLiteConnection CreateConnection()
        {
            return SqliteConnectionFactory.Create(this.dbFile, this.dbp_w_d, true, true);
        }

        internal void CreateDb()
        {
            this.CreateDb(this.dbFile, this.dbResourceName);
        }

        private void CreateDb(string dbFile, string dbResourceName)
        {
            // Both arguments are checked, but the stream itself always comes from
            // GetDbResourceStream, which reads the field, not the parameter.
            if (string.IsNullOrEmpty(dbFile) || string.IsNullOrEmpty(dbResourceName))
            {
                throw new ArgumentNullException("dbFile or resource is not null!");
            }
            Stream stream = GetDbResourceStream();
            SqliteTool.CreateDb(dbFile, stream);
        }

        internal bool IfNotExitCreateDB()
        {
            bool flag;
            return this.IfNotExitCreateDB(this.dbFile, this.dbResourceName, out flag);
        }

        /// <summary>
        /// Always returns true; only hasCreate tells the caller whether a new file was written, and
        /// an existing file is never inspected or altered.
        /// </summary>
        private bool IfNotExitCreateDB(string dbFile, string dbResourceName, out bool hasCreate)
        {
            hasCreate = false;
            if (!File.Exists(dbFile))
            {
                CreateDb(dbFile, dbResourceName);
                hasCreate = true;
            }
            return true;
        }

        private Stream GetDbResourceStream()
        {
            // No part ships the template database: without it, it is made from the host's table list.
            return thisAssem.GetManifestResourceStream(this.dbResourceName) ?? HostDbSchema.CreateTemplate(this.dbp_w_d);
        }

        internal string GetVersion()
        {
            AssemblyName assemblyName = this.thisAssem.GetName();
            return assemblyName.Version.ToString();
        }

        public string GetDbVersion()
        {
            using (SQLiteConnection connection = SqliteConnectionFactory.Create(dbFile, dbp_w_d))
            {
                DataTable dataTable = connection.GetDataTable("select version from DBVersion");
                // A missing row and a SQL NULL version both yield an empty string, the latter
                // because DBNull converts to empty text; an empty stored version never equals the
                // assembly version, so it forces an upgrade.
                if (dataTable.Rows.Count == 0) return string.Empty;

                return dataTable.Rows[0]["version"]?.ToString() ?? string.Empty;
            }
        }


        private bool UpdateDbVersion(string version)
        {
            using (var conn = SqliteConnectionFactory.Create(dbFile, dbp_w_d))
            {
                // Updates every row and inserts none, so an empty DBVersion table makes this
                // return false; callers ignore the result.
                return conn.ExecuteNonQuery("update DBVersion set version =@version", new SQLiteParameter("@version", version)) > 0;
            }
        }

        internal bool CheckDatabaseVersion()
        {
            bool result = true;
            try
            {
                // Runs before any new backup is taken, so backups from earlier upgrades are
                // cleared on each check.
                SqliteTool.ClearBackup(dbPath);

                string newVersion = GetVersion();

                bool hasCreate;
                // A freshly created file needs no migration, only the version stamp.
                IfNotExitCreateDB(this.dbFile, this.dbResourceName, out hasCreate);
                if (hasCreate)
                {
                    this.UpdateDbVersion(newVersion);
                    return true;
                } 

                string oldVersion = GetDbVersion();

                if (oldVersion != newVersion)
                {                    
                    // The stamp is written only after a successful upgrade; on failure the old
                    // version remains, so the next check tries the upgrade again.
                    result = UpdateDB(this.dbFile, dbp_w_d);
                    if (!result)
                    {
                        return false;
                    }
                    UpdateDbVersion(newVersion);
                }
            }
            catch (Exception ex)
            {
                //记录异常日志
                LoggerFactory.GetLogger().Error("更新数据库时出错！", ex);
            }
            // Exceptions are logged and not rethrown; the method then returns whatever result held
            // when the exception occurred.
            return result;
        }

        private bool UpdateDB(string dbFile, string pwd, bool enableDataMigration = true)
        {
            bool state = false;
            string newDbFile = null;
            try
            {   
                // The backup is taken before anything is rebuilt, so the catch below can leave it
                // behind.
                SqliteTool.BackupDb(dbPath, dbFile);

                // Example: C:\App\Data\poscomm.db becomes c:\app\data\poscommnew.db, lower-cased,
                // in the same folder.
                newDbFile = dbFile.ToLower().Replace(".db", "new.db");

                var stream = GetDbResourceStream();
                SqliteTool.CreateDb(newDbFile, stream);
                // If migration fails, state stays false and the old file is kept, so the database
                // keeps its old schema and version.
                if (enableDataMigration && File.Exists(dbFile))
                {
                    if (RelocationData(dbFile, newDbFile, pwd))
                    {
                        // Forces collection and finalization so SQLite connection objects not yet
                        // released drop their file handles before the delete and move.
                        GC.Collect();
                        GC.WaitForPendingFinalizers();

                        File.Delete(dbFile);
                        File.Move(newDbFile, dbFile);
                        state = true; 
                    } 
                }
                else
                {
                    // Reached when migration is disabled or the old file is gone; the fresh
                    // template simply replaces it with no rows copied.
                    GC.Collect();
                    GC.WaitForPendingFinalizers();

                    File.Delete(dbFile);
                    File.Move(newDbFile, dbFile);
                    state = true;  
                } 
            }
            catch (Exception ex)
            {  
                LoggerFactory.GetLogger().Error("更新数据库时出错！", ex);
                // The new file is removed only while the old database is still in place; the
                // backup stays.
                if (!string.IsNullOrEmpty(newDbFile) && File.Exists(dbFile)) File.Delete(newDbFile);
            }
            return state;
        }

        #region 重构

        /// <summary>
        /// 检查数据库版本
        /// </summary>
        /// <returns></returns>
        public bool CheckSqliteDatabase()
        {
            return CheckDatabaseVersion();
        }

        #endregion

        /// <summary>
        /// 导入数据
        /// </summary>
        /// <param name="oldDBFile">旧版本数据库文件</param>
        /// <param name="newDbFile">新版本数据文件</param>
        /// <param name="pwd">密码</param>
        /// <returns></returns>
        private bool RelocationData(string oldDBFile, string newDbFile, string pwd)
        {
            var state = false;
          
            try
            {
                // Both sides are opened without WAL, so the data lives in the main .db file when
                // it is swapped after migration.
                using (var oldConn = SqliteConnectionFactory.Create(oldDBFile, this.dbp_w_d, isWal: false ))
                {
                    using (var newConn = SqliteConnectionFactory.Create(newDbFile, this.dbp_w_d, isWal: false))
                    {
                        // All tables are copied in this single transaction, so a failure in any
                        // table rolls back every insert and the method returns false.
                        var newTrans = newConn.BeginTransaction();
                        try
                        {
                            //迁移数据
                            DataMigration(oldConn, newTrans);
                            newTrans.Commit();
                            state = true; 
                        }
                        catch (Exception ex)
                        {
                            newTrans.Rollback(); 
                            //记录升级出错日志到文件
                            LoggerFactory.GetLogger().Error("升级在迁移数据时出错!", ex);  
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                //记录升级出错日志到文件
                LoggerFactory.GetLogger().Error("升级在迁移数据时出错!", ex);
            }
            finally
            {
                // Runs on success and failure alike so UpdateDB can delete or move the files
                // afterwards.
                GC.Collect();
                GC.WaitForPendingFinalizers();   
            }
            //返回处理结果
            return state;
        }

        /// <summary>
        /// 迁移表数据
        /// </summary>
        /// <param name="sourceConnection"></param>
        /// <param name="trans"></param>
        private void DataMigration(SQLiteConnection sourceConnection, SQLiteTransaction trans)
        {
            //since 4.71: 增加列 del
            var columns = sourceConnection.GetSchema("Columns");

            // The old file's column list decides whether del already exists; DataRow arrays from
            // Select are never null, so the test reduces to zero matching rows, and then the ALTER
            // statement is passed along as afterCloneTable.
            if (columns.Select("TABLE_NAME='tableStatus' AND  COLUMN_NAME='del'")?.Length == 0)
                this.MigrationTableDatas(columns, "tableStatus", sourceConnection, trans, afterCloneTable: "ALTER TABLE tableStatus ADD COLUMN del BOOLEAN DEFAULT (0)"); 
            else
                this.MigrationTableDatas(columns, "tableStatus", sourceConnection, trans);

            if (columns.Select("TABLE_NAME='pendingOrder' AND  COLUMN_NAME='del'")?.Length == 0)
                this.MigrationTableDatas(columns, "pendingOrder", sourceConnection, trans, afterCloneTable: "ALTER TABLE pendingOrder ADD COLUMN del BOOLEAN DEFAULT (0)");
            else
                this.MigrationTableDatas(columns, "pendingOrder", sourceConnection, trans);

            if (columns.Select("TABLE_NAME='pendingOrderItem' AND  COLUMN_NAME='del'")?.Length == 0)
                this.MigrationTableDatas(columns, "pendingOrderItem", sourceConnection, trans, afterCloneTable: "ALTER TABLE pendingOrderItem ADD COLUMN del BOOLEAN DEFAULT (0)");
            else
                this.MigrationTableDatas(columns, "pendingOrderItem", sourceConnection, trans);

            this.MigrationTableDatas(columns, "pendingOrderPayment", sourceConnection, trans); 
            this.MigrationTableDatas(columns, "pendingOrderRefundItem", sourceConnection, trans);
            this.MigrationTableDatas(columns, "areaDomainConfig", sourceConnection, trans);
            // The old version value is copied here too, but CheckDatabaseVersion overwrites it
            // with the assembly version once UpdateDB succeeds.
            this.MigrationTableDatas(columns, "dbVersion", sourceConnection, trans);
            this.MigrationTableDatas(columns, "owner", sourceConnection, trans);
            this.MigrationTableDatas(columns, "systemSetting", sourceConnection, trans);
            this.MigrationTableDatas(columns, "extensionloginlog", sourceConnection, trans);
            this.MigrationTableDatas(columns, "hostMetadata", sourceConnection, trans); 
            this.MigrationTableDatas(columns, "lorroDorConfig", sourceConnection, trans);
            this.MigrationTableDatas(columns, "productStockOccupation", sourceConnection, trans);
            this.MigrationTableDatas(columns, "productStockOccupationDetail", sourceConnection, trans);
            this.MigrationTableDatas(columns, "selfServiceOrderHistory", sourceConnection, trans);
            this.MigrationTableDatas(columns, "taskRecord", sourceConnection, trans);
            this.MigrationTableDatas(columns, "pendingOrderCouponCost", sourceConnection, trans);
            this.MigrationTableDatas(columns, "ThirdCouponInfo", sourceConnection, trans);
        }  
    }
}
