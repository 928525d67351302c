/*
 * Compares a baseline list of table and column pairs against a DataTable of actual schema rows
 * that has TABLE_NAME and COLUMN_NAME columns. Both sides are grouped into case-insensitive maps
 * from object name to column set. Blank names and objects whose names start with the SQLite prefix
 * are skipped. Structural problems come back as read-failed results with a reason. Otherwise,
 * baseline objects absent from the actual schema and baseline columns absent from present objects
 * are collected, sorted and returned. Extra actual objects and columns are ignored.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 本地数据库结构校验器。
    /// </summary>
    internal static class DatabaseSchemaValidator
    {
        /// <summary>
        /// The prefix is matched case-insensitively and excludes these internal objects from both
        /// the baseline and the actual side.
        /// </summary>
        private const string SqliteObjectPrefix = "sqlite_";

        /// <summary>
        /// 比较数据库基线结构和实际结构。
        /// </summary>
        /// <param name="expectedSchema">数据库结构基线。</param>
        /// <param name="actualSchema">数据库实际结构。</param>
        /// <returns>数据库结构校验结果。</returns>
        internal static DatabaseSchemaValidationResult Compare(IEnumerable<SqliteColumnInfo> expectedSchema, DataTable actualSchema)
        {
            if (expectedSchema == null)
            {
                return ReadFailed("数据库结构基线为空。");
            }

            if (actualSchema == null)
            {
                return ReadFailed("数据库结构读取结果为空。");
            }

            // Looks up the schema columns by name, ignoring case, so "table_name" also matches.
            DataColumn tableNameColumn = FindColumn(actualSchema, "TABLE_NAME");
            DataColumn columnNameColumn = FindColumn(actualSchema, "COLUMN_NAME");
            if (tableNameColumn == null || columnNameColumn == null)
            {
                return ReadFailed("数据库结构读取结果缺少表名或列名。");
            }

            bool hasInvalidExpectedItem;
            // Any null or blank baseline entry fails the whole comparison, while blank actual rows
            // are dropped quietly. Baseline entries with the SQLite prefix are also dropped
            // quietly by AddColumn and are not flagged.
            Dictionary<string, SchemaObject> expectedObjects = BuildExpectedObjects(expectedSchema, out hasInvalidExpectedItem);
            if (hasInvalidExpectedItem)
            {
                return ReadFailed("数据库结构基线包含无效表名或列名。");
            }

            Dictionary<string, SchemaObject> actualObjects = BuildActualObjects(actualSchema, tableNameColumn, columnNameColumn);
            // An empty map after filtering is treated as a failure, for example a baseline that
            // only names prefixed objects. This keeps an empty comparison from reporting a valid
            // schema.
            if (expectedObjects.Count == 0)
            {
                return ReadFailed("数据库结构基线中没有有效业务对象。");
            }

            if (actualObjects.Count == 0)
            {
                return ReadFailed("数据库结构读取结果中没有有效业务对象。");
            }

            List<string> missingObjects = new List<string>();
            List<SqliteColumnInfo> missingColumns = new List<SqliteColumnInfo>();
            foreach (SchemaObject expectedObject in expectedObjects.Values)
            {
                // When an object is missing, only its name is reported. A missing table with ten
                // baseline columns adds one missing object and no missing columns.
                if (!actualObjects.TryGetValue(expectedObject.Name, out SchemaObject actualObject))
                {
                    missingObjects.Add(expectedObject.Name);
                    continue;
                }

                foreach (string expectedColumnName in expectedObject.Columns.Values)
                {
                    if (!actualObject.Columns.ContainsKey(expectedColumnName))
                    {
                        // Reports the column using the spelling first seen in the baseline.
                        missingColumns.Add(new SqliteColumnInfo(expectedObject.Name, expectedColumnName));
                    }
                }
            }

            // Sorting gives stable output: objects by name, and columns by table then by column,
            // all ignoring case.
            missingObjects.Sort(StringComparer.OrdinalIgnoreCase);
            missingColumns.Sort(CompareColumns);
            return new DatabaseSchemaValidationResult(false, string.Empty, missingObjects, missingColumns);
        }

        private static DataColumn FindColumn(DataTable table, string columnName)
        {
            foreach (DataColumn column in table.Columns)
            {
                if (string.Equals(column.ColumnName, columnName, StringComparison.OrdinalIgnoreCase))
                {
                    return column;
                }
            }

            return null;
        }

        private static Dictionary<string, SchemaObject> BuildExpectedObjects(IEnumerable<SqliteColumnInfo> schema, out bool hasInvalidItem)
        {
            hasInvalidItem = false;
            Dictionary<string, SchemaObject> objects = CreateObjectDictionary();
            foreach (SqliteColumnInfo columnInfo in schema)
            {
                if (columnInfo == null || string.IsNullOrWhiteSpace(columnInfo.TableName) || string.IsNullOrWhiteSpace(columnInfo.ColumnName))
                {
                    hasInvalidItem = true;
                    continue;
                }

                AddColumn(objects, columnInfo.TableName, columnInfo.ColumnName);
            }

            return objects;
        }

        private static Dictionary<string, SchemaObject> BuildActualObjects(DataTable schema, DataColumn tableNameColumn, DataColumn columnNameColumn)
        {
            Dictionary<string, SchemaObject> objects = CreateObjectDictionary();
            foreach (DataRow row in schema.Rows)
            {
                // DBNull values become empty strings, which AddColumn then drops.
                string tableName = row.IsNull(tableNameColumn) ? string.Empty : Convert.ToString(row[tableNameColumn]);
                string columnName = row.IsNull(columnNameColumn) ? string.Empty : Convert.ToString(row[columnNameColumn]);
                AddColumn(objects, tableName, columnName);
            }

            return objects;
        }

        private static Dictionary<string, SchemaObject> CreateObjectDictionary()
        {
            return new Dictionary<string, SchemaObject>(StringComparer.OrdinalIgnoreCase);
        }

        private static void AddColumn(Dictionary<string, SchemaObject> objects, string objectName, string columnName)
        {
            // Skips blank names and internal objects. This rule is shared by the baseline side and
            // the actual side.
            if (string.IsNullOrWhiteSpace(objectName) || string.IsNullOrWhiteSpace(columnName) || objectName.StartsWith(SqliteObjectPrefix, StringComparison.OrdinalIgnoreCase))
            {
                return;
            }

            // The first spelling seen for an object name is kept as its Name. Later rows that
            // differ only in case join the same object.
            if (!objects.TryGetValue(objectName, out SchemaObject schemaObject))
            {
                schemaObject = new SchemaObject(objectName);
                objects.Add(objectName, schemaObject);
            }

            // The dictionary works as a case-insensitive set. Key and value are the same string,
            // so the value keeps the first spelling and a duplicate column is ignored.
            if (!schemaObject.Columns.ContainsKey(columnName))
            {
                schemaObject.Columns.Add(columnName, columnName);
            }
        }

        private static int CompareColumns(SqliteColumnInfo left, SqliteColumnInfo right)
        {
            int tableCompare = StringComparer.OrdinalIgnoreCase.Compare(left.TableName, right.TableName);
            if (tableCompare != 0)
            {
                return tableCompare;
            }

            return StringComparer.OrdinalIgnoreCase.Compare(left.ColumnName, right.ColumnName);
        }

        private static DatabaseSchemaValidationResult ReadFailed(string failureReason)
        {
            // Read failures carry empty lists, so the result is invalid only because of the
            // failure flag and lists no missing items.
            return new DatabaseSchemaValidationResult(true, failureReason, new List<string>(), new List<SqliteColumnInfo>());
        }

        /// <summary>
        /// 表或视图结构对象。
        /// </summary>
        private sealed class SchemaObject
        {
            /// <summary>
            /// 初始化结构对象。
            /// </summary>
            /// <param name="name">表或视图名称。</param>
            internal SchemaObject(string name)
            {
                this.Name = name;
                this.Columns = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            }

            /// <summary>
            /// 获取表或视图名称。
            /// </summary>
            internal string Name { get; private set; }

            /// <summary>
            /// 获取列名集合。
            /// </summary>
            internal Dictionary<string, string> Columns { get; private set; }
        }
    }
}
