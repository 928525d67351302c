/*
 * Builds the per-row statement for update mode: an UPDATE on the target table that sets the
 * non-key columns and finds the row by the unique columns. A missing key column, or a source with
 * no column besides the keys, stops the whole migration by setting toContinue to false.
 */
using PeltaLin.Infrastructure.Data.SqlBuilder;
using PeltaLin.Infrastructure.Data.SqlBuilder.Update;
using System;
using System.Data;
using System.Data.SQLite;
using System.Linq;

namespace PeltaLin.Infrastructure.Data.Sqlite
{
    public class SqliteMigrationUpdateModeHandler : SqliteMigrationModeHandler
    {
        protected string[] uniqueColumns;

        public SqliteMigrationUpdateModeHandler(string sourceTable, string targetTable, params string[] uniqueColumns) : base(sourceTable, targetTable)
        {
            this.uniqueColumns = uniqueColumns;
        }

        public override bool BuildSql(SQLiteConnection source, SQLiteTransaction trans, ref bool toContinue, out string msg)
        {
            var sourceColumns = this.GetSourceColumns(source);
            var targetColumns = this.GetTargetColumns(trans);


            for (int i = 0; i < uniqueColumns.Length; i++)
            {
                if (!sourceColumns.Contains(uniqueColumns[i]))
                {
                    msg = "升级目标表唯一键不存在: " + uniqueColumns[i];
                    toContinue = false;
                    return false;
                }
            }

            // Compares counts only: with source columns id and name and unique column id, one
            // column is left to set.
            if (sourceColumns.Count <= uniqueColumns.Length)
            {
                //只有唯一字段，没有可更新的数据
                msg = "升级目标表没有没有可更新的数据！ ";
                toContinue = false;
                return false;
            }

            columnNameAndParameterNames.Clear();
            UpdateStatement update = SqlStatements.Update(this.TargetTable);
            // Every source column is bound, key columns included, since the WHERE part also uses
            // their parameters. Column names are compared to the unique list ignoring case.
            foreach (DataColumn item in sourceColumns)
            {
                var columnName = item.ColumnName;
                var paramName = "@" + columnName;
                columnNameAndParameterNames.Add(item.ColumnName, paramName);
                if (uniqueColumns.Any(o => o.Equals(columnName, StringComparison.OrdinalIgnoreCase)))
                {
                    //唯一索引字段值为null时，普通相等比较无法匹配，因此用ifnull兼容
                    update.Where(string.Format("({0}={1} or ifnull({0},'null')=ifnull({1},'null'))", columnName, paramName), false);
                }
                else
                {
                    update = update.Set(columnName, paramName);
                }
            }
            this.modifySql = update.ToSql();

            msg = string.Empty;
            toContinue = true;
            return true;
        }
    }

}
