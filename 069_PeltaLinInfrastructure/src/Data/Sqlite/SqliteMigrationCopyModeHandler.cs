/*
 * Builds the per-row statement for copy mode as a REPLACE into the target table, limited to the
 * columns the source query and the target table share. Differences in column count or names are
 * only written into msg and never stop the migration. Rows whose key already exists in the target
 * are replaced, and the others are inserted.
 */
using PeltaLin.Infrastructure.Data.SqlBuilder;
using PeltaLin.Infrastructure.Data.SqlBuilder.Insert;
using PeltaLin.Infrastructure.Data.SqlBuilder.Update;
using System;
using System.Data;
using System.Data.SQLite;
using System.Linq;
namespace PeltaLin.Infrastructure.Data.Sqlite
{
    public class SqliteMigrationCopyModeHandler : SqliteMigrationModeHandler
    {
        public SqliteMigrationCopyModeHandler(string sourceTable, string targetTable) : base(sourceTable, targetTable)
        {
        }

        public override bool BuildSql(SQLiteConnection source, SQLiteTransaction trans, ref bool toContinue, out string msg)
        {
            var sourceColumns = this.GetSourceColumns(source);
            var targetColumns = this.GetTargetColumns(trans);
            msg = string.Empty;

            // The count and name checks only build the message; BuildSql always returns true with
            // toContinue true.
            if (targetColumns.Count < sourceColumns.Count)
            {
                msg = "升级目标表结构有少字段（可能是拆表或者覆盖安装旧版本，已忽略）: old : " + sourceColumns.Count + ", new :" + targetColumns.Count;
            }
            else if (targetColumns.Count > sourceColumns.Count)
            {
                //不返回错误，仍然使用共同的地段的数据迁移
                msg = "升级目标表结构有多字段: old : " + sourceColumns.Count + ", new :" + targetColumns.Count;
            }

            for (int i = 0; i < sourceColumns.Count; i++)
            {
                if (!targetColumns.Contains(sourceColumns[i].ColumnName))
                {
                    msg += "少字段: old : " + sourceColumns[i].ColumnName;
                }
            }

            for (int i = 0; i < targetColumns.Count; i++)
            {
                if (!sourceColumns.Contains(targetColumns[i].ColumnName))
                {
                    msg += "多字段: new : " + targetColumns[i].ColumnName;
                }
            }

            // The map is cleared so that a repeated BuildSql call does not throw on duplicate
            // keys.
            columnNameAndParameterNames.Clear();
            ReplaceStatement insert = SqlStatements.Replace(this.TargetTable);
            foreach (DataColumn item in sourceColumns)
            {
                var name = item.ColumnName;
                // Only shared columns are written. With source columns a, b, c and target columns
                // a, b, d, the map is a→@a, b→@b; c is reported as missing and d as extra.
                if (targetColumns.Contains(name))
                {
                    columnNameAndParameterNames.Add(item.ColumnName, "@" + name);
                }
            }
            // Keys and Values come from the same dictionary, so the column order and the parameter
            // order match.
            insert.Columns(columnNameAndParameterNames.Keys.ToArray());
            insert.Values(columnNameAndParameterNames.Values.ToArray());
            this.modifySql = insert.ToSql();
            toContinue = true;
            return true;
        }
    }
}
