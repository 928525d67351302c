/*
 * Migrates the hotKey table in update mode, passing the table names, the id column and both
 * version columns to the base handler. GetQuerySourceSql builds the source select once: a one-row
 * probe reads the source table's columns, and IndustryVersion, SecondIndustryVersion and alias are
 * each selected if present or replaced with a default if not. The resulting text is cached in
 * sourceSql and returned on every later call.
 */
using System.Data;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Sqlite;
using System.Data.Common;
using PeltaLin.Infrastructure.Data.SqlBuilder;
using System.Data.SQLite;

namespace PeltaLin.Domain.Objects.Database
{
    /// <summary>
    /// 快捷按键的数据迁移
    /// </summary>
    public class HotkeyMigrationHandler : SqliteMigrationUpdateModeHandler
    {
        /// <summary>
        /// Set on the first GetQuerySourceSql call and returned unchanged afterward, so the column
        /// probe and the owner lookup run once per handler instance.
        /// </summary>
        private string sourceSql;

        /// <summary>
        /// 快捷按键的数据迁移
        /// </summary>
        public HotkeyMigrationHandler()
            : base("hotKey", "hotKey", "id", "IndustryVersion", "SecondIndustryVersion")
        {

        }

        /// <summary>
        /// 获取表结构
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        private DataColumnCollection GetColumns(SQLiteConnection source, string sql)
        {
            // Limit 1 keeps the probe cheap, since only the column set is read and not the rows.
            var sqlWithOneRow = sql + " Limit 1";
            var dataTable = source.GetDataTable(sqlWithOneRow);

            return dataTable.Columns;
        }

        private bool ExistColumn(DataColumnCollection columns, string column)
        {
            return columns[column] != null;
        }

        public override string GetQuerySourceSql(SQLiteConnection source)
        {
            if (string.IsNullOrEmpty(sourceSql))
            {
                string sql = "select * from hotkey";
                var columns = GetColumns(source, sql);

                var sqlStatement = SqlStatements.Select("id", "keyModifier", "keys", "value").From("hotKey");

                if (ExistColumn(columns, "IndustryVersion"))
                {
                    sqlStatement = sqlStatement.Columns(false, "IndustryVersion");
                }
                else
                {
                    // Older tables without IndustryVersion take the type of the first owner row as
                    // a literal, so every migrated row gets that same value.
                    var type = source.ExecuteScalar("select type from owner limit 1");
                    sqlStatement = sqlStatement.Columns(false, type + " as IndustryVersion");
                }

                if (ExistColumn(columns, "SecondIndustryVersion"))
                {
                    sqlStatement = sqlStatement.Columns(false, "SecondIndustryVersion");
                }
                else
                {
                    // Missing columns are filled with null, so the statement always selects the
                    // same seven columns: id, keyModifier, keys, value and the three optional
                    // ones.
                    sqlStatement = sqlStatement.Columns(false, "null as SecondIndustryVersion");
                }

                if (ExistColumn(columns, "alias"))
                {
                    sqlStatement = sqlStatement.Columns(false, "alias");
                }
                else
                {
                    sqlStatement = sqlStatement.Columns(false, "null as alias");
                }

                sourceSql = sqlStatement.ToSql();
            }

            return sourceSql;
        }
    }
}
