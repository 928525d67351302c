/*
 * Migrates enabled menu item configuration rows from a source SQLite database into the target
 * MenuItemConfig table, updating a matching target row when one exists and inserting otherwise.
 * GetQuerySourceSql picks the source rows and adapts to columns the source may lack; BuildSql
 * prepares the update and insert statements and the highest target id; MigrateItem then runs per
 * row on that prepared state, so BuildSql must run before it. One source row with menu button 19
 * may be remapped to 75 when the source has no row with 75.
 */
namespace PeltaLin.Domain.Objects
{
    using log4net;
    using PeltaLin.Infrastructure.Data;
    using PeltaLin.Infrastructure.Data.Sqlite;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;
    using System.Data.SQLite;
    using System.Linq;

    using PeltaLin.Infrastructure.Data.SqlBuilder;
    using PeltaLin.Infrastructure.Data.SqlBuilder.Select;
    using PeltaLin.Infrastructure.Data.SqlBuilder.Insert;
    using PeltaLin.Infrastructure.Data.SqlBuilder.Update;

    using Newtonsoft.Json;

    /// <summary>
    /// 菜单配置表兼容
    /// </summary>
    public class MenuItemConfigMigrationHandler : SqliteMigrationModeHandler
    {
        string sourceSql = null;

        string updateSql = null;

        string insertSql = null;

        /// <summary>
        /// True once the source has a MenuButtonId 75 row or one row has been remapped to 75; it
        /// blocks any further remap.
        /// </summary>
        bool hasAppointmentOrder;

        long maxId;

        public MenuItemConfigMigrationHandler()
            : base("MenuItemConfig", "MenuItemConfig")
        {

        }

        DataColumnCollection GetColumns(SQLiteConnection source, string sql)
        {
            // Limit 1 keeps the probe to at most one row, since only the column set is needed.
            var testSql = sql + " Limit 1";
            var table = source.GetDataTable(testSql);
            return table.Columns;
        }
        bool ExistColumn(DataColumnCollection columns, string column)
        {
            return columns[column] != null;
        }

        public override string GetQuerySourceSql(SQLiteConnection source)
        {
            if (string.IsNullOrEmpty(sourceSql))
            {
                string originSql = @"select * from MenuItemConfig";
                var columns = GetColumns(source, originSql);

                // The literal 1 as IsEdited marks every migrated row as edited, whatever the
                // source holds.
                var q = SqlStatements.Select(new[] { "Id"
                                , "MenuButtonId"
                                , "HotKeyId"
                                , "InShortcutMenu"
                                , "EnableShowInShortcutMenu"
                                , "ShortcutMenuSortNumber"
                            , "SortNumber"
                          , "Enable"
                                , "IndustryVersion"
                                , "ImageKeyForShortcutMenu"
                                , "Caption"
                                , "ImageKeyForMainMenu"
                            , "1 as IsEdited" })
                    .From("MenuItemConfig")
                    .Where("Enable=1");
                // Sources without an IsEdited column give every enabled row; others give only rows
                // already flagged as edited.
                if (ExistColumn(columns, "IsEdited"))
                {
                    q = q.Where("IsEdited=1");
                }

                // Either way each row read has a SecondIndustryVersion value, which the update's
                // match needs.
                if (ExistColumn(columns, "SecondIndustryVersion"))
                {
                    q = q.Columns("SecondIndustryVersion");
                }
                else
                {
                    q = q.Columns("null as SecondIndustryVersion");
                }

                var q2 = SqlStatements.Select("1").From("MenuItemConfig").Where("MenuButtonId=75");

                // ExecuteScalar gives the first column of the first row, or null when nothing
                // matches, so the flag is true only if a MenuButtonId 75 row exists.
                hasAppointmentOrder = source.ExecuteScalar(q2.ToSql())?.ToString() == "1";

                sourceSql = q.ToSql();
            }
            return sourceSql;
        }


        public override bool BuildSql(SQLiteConnection source, SQLiteTransaction trans, ref bool toContinue, out string msg)
        {
            string originSql = @"select * from MenuItemConfig";
            var columns = GetColumns(source, originSql);
            if (ExistColumn(columns, "SecondIndustryVersion"))
            {
                // Turns empty strings into null so '' and null fall together under the ifnull(…,0)
                // match below.
                this.PretreatmentSql = @"update MenuItemConfig set SecondIndustryVersion=null where SecondIndustryVersion=''";
            }

            var sourceColumns = GetSourceColumns(source);
            var targetColumns = GetTargetColumns(trans);

            columnNameAndParameterNames.Clear();


            // Only the shortcut settings and the edited flag are overwritten; a row matches on
            // button id, industry version and second industry version with null read as 0 on both
            // sides, so a source null matches a target null or 0.
            var q = SqlStatements.Update(this.TargetTable)
                .Set("InShortcutMenu", "@InShortcutMenu")
                .Set("ShortcutMenuSortNumber", "@ShortcutMenuSortNumber")
                .Set("IsEdited", "@IsEdited")

                           .Where("MenuButtonId=@MenuButtonId")
                           .Where("ifnull(SecondIndustryVersion,0)=ifnull(@SecondIndustryVersion,0)")
                           .Where("IndustryVersion=@IndustryVersion");

            var insert = SqlStatements.Insert(this.TargetTable);
            // The insert lists every source column with a parameter of the same name, e.g. Caption
            // becomes @Caption, and records that pairing for MigrateItem.
            foreach (DataColumn targetColumn in sourceColumns)
            {
                var name = targetColumn.ColumnName;
                var parameterName = "@" + name;
                columnNameAndParameterNames.Add(targetColumn.ColumnName, parameterName);
                insert.Columns(name).Values(parameterName);
            }



            updateSql = q.ToSql();

            insertSql = insert.ToSql();

            // ExecuteScalar returns null when the target table is empty, so the highest id is
            // taken as 0.
            maxId = (long?)trans.ExecuteScalar(@"select id from MenuItemConfig order by id desc limit 1") ?? 0;
            msg = string.Empty;
            toContinue = true;
            return true;
        }

        protected override bool MigrateItem(SQLiteTransaction transaction, DataTable datas, int index, DataRow row, out string msg)
        {
            // The optional hook runs first so any change it makes to the row reaches the
            // parameters.
            if (DataHandler != null)
            {
                DataHandler.Item(row);
            }
            List<DbParameter> sqlParameters = new List<DbParameter>();
            foreach (var kv in columnNameAndParameterNames)
            {
                var val = row[kv.Key];
                if (val is DBNull)
                {
                    sqlParameters.Add(new SQLiteParameter(kv.Value, null));
                    continue;
                }

                sqlParameters.Add(new SQLiteParameter(kv.Value, val));
            }
            // May rewrite the MenuButtonId parameter before either statement runs, so a remapped
            // row is matched and inserted under 75.
            MigrateItemEx(datas, row, sqlParameters);
            msg = string.Empty;
            // An update touching at least one row ends the item; the insert is tried only when no
            // target row matched.
            if (transaction.ExecuteNonQuery(updateSql, sqlParameters.ToArray()) > 0)
            {
                return true;
            }

            // Replaces the source id with the next free one, e.g. a target whose highest id is 120
            // gets 121, then 122, avoiding clashes with existing ids.
            var idParameters = sqlParameters.FirstOrDefault(o => o.ParameterName == "@Id");
            if (idParameters != null)
            {
                maxId++;
                idParameters.Value = maxId;
            }
            return transaction.ExecuteNonQuery(insertSql, sqlParameters.ToArray()) > 0;
        }

        private void MigrateItemEx(DataTable datas, DataRow row, List<DbParameter> parameters)
        {
            if (!hasAppointmentOrder)
            {
                // Only the parameter changes; the DataRow keeps 19, and setting the flag limits
                // the remap to the first qualifying row.
                if (row["MenuButtonId"].Equals(19) && (row["IndustryVersion"].Equals(2) || row["IndustryVersion"].Equals(6)))
                {
                    foreach (var item in parameters)
                    {
                        if (item.ParameterName == "@MenuButtonId")
                        {
                            item.Value = 75;
                        }
                    }
                    hasAppointmentOrder = true;
                }
            }
        }
    }
}
