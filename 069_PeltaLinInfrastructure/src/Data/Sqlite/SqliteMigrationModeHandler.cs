/*
 * Base for per-table migration strategies. Validate checks that both tables exist, counts the
 * source rows, lets the subclass build modifySql through BuildSql, and runs any pretreatment SQL.
 * Migrate then runs modifySql once per row of each page, binding each value from the row through
 * columnNameAndParameterNames. Validate must run before Migrate, because it sets the row count
 * that the pager relies on and the SQL that every row uses. Column lists come from zero-row or
 * one-row queries, so no data is read just to learn a schema.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Text.RegularExpressions;
using System.Linq;
using log4net;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data.SqlBuilder;
using PeltaLin.Infrastructure.Data.SqlBuilder.Insert;
using PeltaLin.Infrastructure.Data.SqlBuilder.Update;

namespace PeltaLin.Infrastructure.Data.Sqlite
{
    public abstract class SqliteMigrationModeHandler
    {
        private string targetTable;
        private string sourceTable;
        private string querySourceSql;
        private string queryTargetSql;
        private string pretreatmentSql;
        /// <summary>
        /// Set by BuildSql in subclasses and run once per row by MigrateItem; the base BuildSql
        /// leaves it null.
        /// </summary>
        protected string modifySql;
        /// <summary>
        /// Filled by Validate; the pager pages from offset 0 until it reaches this count.
        /// </summary>
        private long dataCount;
        private IDataHandler dataHandler;
        private DataColumnCollection sourceColumns;
        private DataColumnCollection targetColumns;
        protected Dictionary<string, string> columnNameAndParameterNames = new Dictionary<string, string>();

        public SqliteMigrationModeHandler(string sourceTable, string targetTable)
        {
            this.sourceTable = sourceTable;
            this.targetTable = targetTable;
        }

        public long DataCount
        {
            get
            {
                return dataCount;
            }
        }

        public string PretreatmentSql
        {
            get
            {
                return pretreatmentSql;
            }
            set
            {
                pretreatmentSql = value;
            }
        }

        public string QuerySourceSql
        {
            get
            {
                return querySourceSql;
            }
            set
            {
                querySourceSql = value;
            }
        }

        public string QueryTargetSql
        {
            get
            {
                return queryTargetSql;
            }
            set
            {
                queryTargetSql = value;
            }
        }

        public string SourceTable
        {
            get
            {
                return sourceTable;
            }
            set
            {
                sourceTable = value;
            }
        }

        public string TargetTable
        {
            get
            {
                return targetTable;
            }
            set
            {
                targetTable = value;
            }
        }

        public IDataHandler DataHandler
        {
            get
            {
                return dataHandler;
            }
            set
            {
                dataHandler = value;
            }
        }

        /// <summary>
        /// Returns -1 instead of throwing when the count query fails, and Validate treats -1 as a
        /// stop.
        /// </summary>
        private long GetDataCount(SQLiteConnection source)
        {
            // Counts the whole source table even when a custom querySourceSql is set.
            string sql = string.Format("SELECT count(*) as cnt FROM {0}", sourceTable);
            long count;
            try
            {
                count = (long)source.ExecuteScalar(sql);
            }
            catch (SQLiteException e)
            {
                LoggerFactory.GetLogger().ErrorAsync(sourceTable + "获取总行数出错：" + e.ToString());
                return -1;
            }
            return count;
        }

        /// <summary>
        /// A custom query is used as it is; the pager appends "limit … offset …" to it, so the
        /// query must not already end with a LIMIT clause.
        /// </summary>
        public virtual string GetQuerySourceSql(SQLiteConnection source)
        {
            if (string.IsNullOrEmpty(this.querySourceSql))
            {
                return SqlStatements.Select("*").From(sourceTable).ToSql();
            }
            else
                return this.querySourceSql;
        }

        public virtual string GetQueryTargetSql()
        {
            return SqlStatements.Select("*").From(targetTable).ToSql();
        }

        /// <summary>
        /// Searches sqlite_master by name ignoring case, so any schema object with that name
        /// counts, not only tables.
        /// </summary>
        public bool ExistsTable(SQLiteConnection connection, string tableName)
        {
            var cnt = (long)connection.ExecuteScalar("select count(*) from sqlite_master where name =@tableName  COLLATE NOCASE", new SQLiteParameter("@tableName", tableName));
            return cnt > 0;
        }

        /// <summary>
        /// Checks run in this order, with these outcomes: a missing source table skips the table
        /// with toContinue true; a failed count stops the run; an empty source table skips it with
        /// toContinue true; a missing target table stops the run. After that, BuildSql decides, and
        /// the pretreatment SQL runs only once all checks have passed.
        /// </summary>
        public virtual bool Validate(SQLiteConnection source, SQLiteTransaction trans, ref bool toContinue, out string msg)
        {
            if (!ExistsTable(source, this.sourceTable))
            {
                toContinue = true;
                msg = string.Format("源数据库不存在表{0},Continue:{1}", sourceTable, toContinue);
                return false;
            }

            this.dataCount = GetDataCount(source);
            if (this.dataCount < 0)
            {
                toContinue = false;
                msg = string.Format("获取数据行失败: old :{0},new:{1},Continue:{2} ", sourceTable, this.targetTable, toContinue);
                return false;
            }

            if (this.dataCount == 0)
            {
                toContinue = true;
                msg = string.Format("源数据表没有数据: old :{0},new:{1},Continue:{2} ", sourceTable, this.targetTable, toContinue);
                return false;
            }

            if (!ExistsTable(trans.Connection, this.targetTable))
            {
                toContinue = false;
                msg = string.Format("目标数据库不存在表{0},Continue:{1}", this.targetTable, toContinue);
                return false;
            }

            if (!BuildSql(source, trans, ref toContinue, out msg))
            {
                return false;
            }

            if (!string.IsNullOrEmpty(this.pretreatmentSql))
            {
                // Pretreatment runs on the source connection, not inside the target transaction.
                source.ExecuteNonQuery(this.pretreatmentSql);
            }
            toContinue = true;
            msg = string.Format("源数据表数据{2}行: old :{0},new:{1},sql:{3}", SourceTable, TargetTable, DataCount, GetQuerySourceSql(source));
            return true;
        }


        public virtual bool BuildSql(SQLiteConnection source, SQLiteTransaction trans, ref bool toContinue, out string msg)
        {
            msg = string.Empty;
            toContinue = true;
            return true;
        }

        /// <summary>
        /// Stops at the first row whose statement affects no rows and returns false for the whole
        /// page; the rows already written stay in the transaction.
        /// </summary>
        public virtual bool Migrate(DataTable data, SQLiteTransaction transaction, out string msg)
        {
            for (int i = 0; i < data.Rows.Count; i++)
            {
                var row = data.Rows[i];
                if (!MigrateItem(transaction, data, i, row, out msg))
                    return false;
            }

            msg = string.Empty;
            return true;
        }

        /// <summary>
        /// The data handler runs before the parameters are read, so any change it makes to the
        /// row's values is what gets written.
        /// </summary>
        protected virtual bool MigrateItem(SQLiteTransaction transaction, DataTable datas, int index, DataRow row, out string msg)
        {
            if (this.dataHandler != null)
            {
                this.dataHandler.Item(row);
            }
            List<DbParameter> parameters = new List<DbParameter>();
            foreach (var item in this.columnNameAndParameterNames)
            {
                var v = row[item.Key];
                parameters.Add(new SQLiteParameter(item.Value, v));
            }

            msg = string.Empty;
            // In update mode a source row with no matching key in the target affects 0 rows, which
            // returns false here.
            return transaction.ExecuteNonQuery(modifySql, parameters.ToArray()) > 0;
        }

        /// <summary>
        /// The column list is read by running the source query with no rows. An existing "Limit N"
        /// is rewritten, so "select * from t limit 50" becomes "select * from t Limit 0"; a query
        /// without one gets " Limit 0" appended. The result is cached in sourceColumns after the
        /// first call.
        /// </summary>
        public virtual DataColumnCollection GetSourceColumns(SQLiteConnection source)
        {
            if (sourceColumns == null)
            {
                string sql = GetQuerySourceSql(source);
                var regPattern = @"[\s]Limit[\s]+[0-9]+";
                // The pattern needs whitespace before "Limit" and digits after it, so a limit
                // given as a parameter or expression is not rewritten and gains a second LIMIT.
                if (Regex.IsMatch(sql, regPattern, RegexOptions.IgnoreCase | RegexOptions.Multiline))
                {
                    sql = Regex.Replace(sql, regPattern, " Limit 0", RegexOptions.IgnoreCase | RegexOptions.Multiline);
                }
                else
                {
                    sql += " Limit 0";
                }
                DataTable dt = source.GetDataTable(sql);
                sourceColumns = dt.Columns;
            }
            return sourceColumns;
        }



        /// <summary>
        /// Same approach on the target transaction with Limit 1. The result is returned without
        /// being stored in targetColumns, so each call runs the query again.
        /// </summary>
        public virtual DataColumnCollection GetTargetColumns(SQLiteTransaction trans)
        {
            if (targetColumns == null)
            {
                string sql = GetQueryTargetSql();
                var regPattern = @"[\s]Limit[\s]+[0-9]+";
                if (Regex.IsMatch(sql, regPattern, RegexOptions.IgnoreCase | RegexOptions.Multiline))
                {
                    sql = Regex.Replace(sql, regPattern, " Limit 1", RegexOptions.IgnoreCase | RegexOptions.Multiline);
                }
                else
                {
                    sql += " Limit 1";
                }
                DataTable dt = trans.GetDataTable(sql);
                return dt.Columns;
            }
            return targetColumns;
        }


    }
}
