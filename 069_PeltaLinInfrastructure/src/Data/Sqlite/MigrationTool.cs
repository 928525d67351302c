/*
 * Copies table data from a source SQLite connection into a target database through a transaction
 * the caller supplies. Each MigrationTableDatas overload builds a mode handler and wraps it in a
 * SqliteMigrationPager, which is only queued. Migrate then walks the queue in registration order:
 * a pager first validates and prepares its table through Pretreat, then copies rows in pages. A
 * failed table is logged and skipped unless its handler clears toContinue, which ends the whole
 * run. No commit or rollback happens here, so the caller decides what happens to
 * TargetTransaction.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;

namespace PeltaLin.Infrastructure.Data.Sqlite
{
    public class MigrationTool
    {
        public SQLiteConnection SourceConnection { get; set; }
        public SQLiteTransaction TargetTransaction { get; set; }

        /// <summary>
        /// Queued table jobs in registration order; Migrate processes them in this order, so a
        /// table that must exist or be filled first has to be registered first.
        /// </summary>
        private List<SqliteMigrationPager> migrationPagers = new List<SqliteMigrationPager>();
        log4net.ILog logger = log4net.LogManager.GetLogger(typeof(SqliteTool));

        public MigrationTool(SQLiteConnection source, SQLiteTransaction trans)
        {
            this.SourceConnection = source;
            this.TargetTransaction = trans;
        }

        public void MigrationTableDatas(string table)
        {
            MigrationTableDatas(table, table, SqliteMigrationMode.EmptyTableCopy, null, null, null, null);
        }

        public void MigrationTableDatas(string table, string querySourceSql)
        {
            MigrationTableDatas(table, table, SqliteMigrationMode.EmptyTableCopy, querySourceSql, null, null, null);
        }
        public void MigrationTableDatas(string table, string querySourceSql, string queryTargetSql, string pretreatmentSql)
        {
            MigrationTableDatas(table, table, SqliteMigrationMode.EmptyTableCopy, querySourceSql, null, pretreatmentSql, null);
        }

        public void MigrationTableDatas(string sourceTable, string targetTable, SqliteMigrationMode mode)
        {
            MigrationTableDatas(sourceTable, targetTable, mode, null, null, null, null);
        }
        /// <summary>
        /// Same-named source and target table with no per-row data handler; uniqueColumns only
        /// matters for NotEmptyTableUpdate.
        /// </summary>
        public void MigrationTableDatas(string table, SqliteMigrationMode mode, string querySourceSql, string queryTargetSql, string pretreatmentSql, params string[] uniqueColumns)
        {
            MigrationTableDatas(table, table, mode, querySourceSql, queryTargetSql, pretreatmentSql, null, uniqueColumns);
        }

        /// <summary>
        /// Any mode other than NotEmptyTableUpdate, including an unknown value, falls to the copy
        /// handler, which writes rows with a REPLACE statement; update mode instead needs
        /// uniqueColumns to locate the target rows.
        /// </summary>
        public void MigrationTableDatas(string sourceTable, string targetTable, SqliteMigrationMode mode, string querySourceSql, string queryTargetSql, string pretreatmentSql, IDataHandler dataHandler, params string[] uniqueColumns)
        {
            SqliteMigrationModeHandler handler = null;
            switch (mode)
            {
                case SqliteMigrationMode.EmptyTableCopy:
                case SqliteMigrationMode.NotEmptyTableCopy:
                default:
                    handler = new SqliteMigrationCopyModeHandler(sourceTable, targetTable);
                    break;
                case SqliteMigrationMode.NotEmptyTableUpdate:
                    handler = new SqliteMigrationUpdateModeHandler(sourceTable, targetTable, uniqueColumns);
                    break;
            }
            handler.QuerySourceSql = querySourceSql;
            handler.QueryTargetSql = queryTargetSql;
            handler.PretreatmentSql = pretreatmentSql;
            handler.DataHandler = dataHandler;
            MigrationTableDatas(handler);
        }

        /// <summary>
        /// Only registers the job; nothing is read or written until Migrate runs.
        /// </summary>
        public void MigrationTableDatas(SqliteMigrationModeHandler handler)
        {
            SqliteMigrationPager pager = new SqliteMigrationPager(SourceConnection, TargetTransaction, handler);
            migrationPagers.Add(pager);
        }

        /// <summary>
        /// Compares target table names ignoring case, so "Users" and "users" count as the same
        /// table.
        /// </summary>
        public bool ContainsTargetTableHandler(string targetTable)
        {
            foreach (var item in migrationPagers)
            {
                if (string.Equals(item.Handler.TargetTable, targetTable, StringComparison.OrdinalIgnoreCase))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// toContinue starts true and is passed by ref to every pager, so whatever the last handler
        /// set carries into the next table. Validation failures are logged as warnings and skip the
        /// table unless toContinue comes back false, which returns false at once. A table whose row
        /// copy returns false is logged and the loop moves on. The result is true even when some
        /// tables failed.
        /// </summary>
        public virtual bool Migrate(Dictionary<string, string> tableErrors = null)
        {
            try
            {
                bool toContinue = true;
                string msg;
                foreach (var item in migrationPagers)
                {
                    if (!item.Pretreat(ref toContinue, out msg))
                    {
                        logger.Warn(msg);
                        if (!toContinue)
                            return false;
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(msg))
                            logger.Info(msg);
                        try
                        {
                            if (!item.Migrate(out msg))
                            {
                                logger.Warn(msg);
                            }
                            else if (!string.IsNullOrEmpty(msg))
                            {
                                logger.Info(msg);
                            }
                        }
                        catch (Exception e)
                        {
                            // Errors are keyed by target table and joined with ";". For example,
                            // an existing entry "T" = "a" followed by a new exception "b" becomes
                            // "a;b".
                            if (tableErrors != null)
                            {
                                string err;
                                var tableName = item.Handler.TargetTable;
                                if (tableErrors.TryGetValue(tableName, out err))
                                    err += ";" + e.Message;
                                else
                                    err = e.Message;
                                tableErrors[tableName] = err;
                            }
                            logger.Error(string.Format("对表“{0}”的迁移出现错误", item.Handler.SourceTable), e);
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                logger.Error("数据迁移时发生错误！", ex);
                return false;
            }
        }


    }
}
