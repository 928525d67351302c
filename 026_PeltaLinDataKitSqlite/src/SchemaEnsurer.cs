using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Data.SQLite;

namespace PeltaLin.DataKit.Sqlite
{
    /// <summary>
    /// A null or empty Name, or a null or empty Columns list, makes the ensurer skip the table
    /// entirely.
    /// </summary>
    public class TableDefinition
    {
        public string Name { get; set; }
        public List<ColumnDefinition> Columns { get; set; }
        public List<IndexDefinition> Indexes { get; set; }
    }

    /// <summary>
    /// PrimaryKey and Unique are emitted only when the table is created, not when the column is
    /// added later. Type and DefaultValue are left out when empty.
    /// </summary>
    public class ColumnDefinition
    {
        public string Name { get; set; }
        public string Type { get; set; }
        public bool NotNull { get; set; }
        public string DefaultValue { get; set; }
        public bool PrimaryKey { get; set; }
        public bool Unique { get; set; }
    }

    /// <summary>
    /// Name is internal and is set by the ensurer from the table and column names, so any earlier
    /// value is overwritten.
    /// </summary>
    public class IndexDefinition
    {
        internal string Name { get; set; }
        public bool Unique { get; set; }
        public List<string> Columns { get; set; }
    }

    public static class SchemaEnsurer
    {
        /// <summary>
        /// Ensures the tables in the order given, and null arguments make it do nothing. It returns
        /// true whenever it finishes; an exception from any statement propagates, and statements
        /// already run for earlier tables are not undone here.
        /// </summary>
        public static bool Ensure(SQLiteConnection externalConn, IEnumerable<TableDefinition> tables)
        {
            if (tables == null || externalConn == null) return true;

            foreach (var table in tables)
            {
                EnsureTable(externalConn, table);
            }
            return true;
        }

        private static void EnsureTable(SQLiteConnection conn, TableDefinition table)
        {
            if (table == null || string.IsNullOrEmpty(table.Name) || table.Columns == null || table.Columns.Count == 0)
                return;

            // A new table gets all its columns, including primary key and unique constraints, in
            // one CREATE TABLE, followed by its indexes.
            if (!TableExists(conn, table.Name))
            {
                var createSql = BuildCreateTableSql(table);
                using (var cmd = conn.CreateCommand())
                {
                    cmd.CommandText = createSql;
                    cmd.ExecuteNonQuery();
                }
                EnsureIndexes(conn, table);
                return;
            }

            // Only column names are compared, ignoring case, so an existing column whose type or
            // constraints differ is left as it is. SQLite's ADD COLUMN cannot add a primary key or
            // unique constraint, which is why the fragment omits them here.
            var existingCols = GetExistingColumns(conn, table.Name);
            foreach (var col in table.Columns)
            {
                if (existingCols.Contains(col.Name, StringComparer.OrdinalIgnoreCase)) continue;
                var addSql = BuildAddColumnSql(table.Name, col);
                using (var cmd = conn.CreateCommand())
                {
                    cmd.CommandText = addSql;
                    cmd.ExecuteNonQuery();
                }
            }

            EnsureIndexes(conn, table);
        }

        private static void EnsureIndexes(SQLiteConnection conn, TableDefinition table)
        {
            if (table.Indexes == null || table.Indexes.Count == 0) return;

            // Read once per table. Indexes created in this loop are not added to the set, so a
            // second definition with the same columns and uniqueness reaches CREATE INDEX, where
            // IF NOT EXISTS makes it a no-op.
            var existingIndexes = GetExistingIndexNames(conn, table.Name);

            foreach (var idx in table.Indexes)
            {
                // Definitions with no columns are skipped before any name is assigned.
                if (idx.Columns == null || idx.Columns.Count == 0) continue;

                // For example, a unique index on table Orders over "customer id" and Date is named
                // idxu_Orders_customer_id_Date.
                string idxName = NormalizeIndexName(table.Name, idx);
                idx.Name = idxName;

                if (existingIndexes.Contains(idxName, StringComparer.OrdinalIgnoreCase)) continue;

                var sql = BuildCreateIndexSql(table.Name, idx);
                using (var cmd = conn.CreateCommand())
                {
                    cmd.CommandText = sql;
                    cmd.ExecuteNonQuery();
                }
            }
        }

        private static HashSet<string> GetExistingIndexNames(SQLiteConnection conn, string tableName)
        {
            var names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            // PRAGMA index_list('Table')
            using (var cmd = conn.CreateCommand())
            {
                cmd.CommandText = "PRAGMA index_list(" + QuoteIdentifier(tableName) + ");";
                using (var r = cmd.ExecuteReader())
                {
                    // The whole result is loaded before the loop, and the name column is looked up
                    // by its label.
                    var dt = new DataTable();
                    dt.Load(r);
                    foreach (DataRow row in dt.Rows)
                    {
                        var val = row["name"];
                        if (val != null && val != DBNull.Value)
                            names.Add(Convert.ToString(val));
                    }
                }
            }
            return names;
        }

        /// <summary>
        /// For example, table T with Id INTEGER as primary key and Label TEXT not null gives CREATE
        /// TABLE IF NOT EXISTS T ("Id" INTEGER PRIMARY KEY,"Label" TEXT NOT NULL);
        /// </summary>
        private static string BuildCreateTableSql(TableDefinition table)
        {
            var sb = new StringBuilder();
            sb.Append("CREATE TABLE IF NOT EXISTS ");
            sb.Append(table.Name);
            sb.Append(" (");

            for (int i = 0; i < table.Columns.Count; i++)
            {
                if (i > 0) sb.Append(",");
                sb.Append(BuildColumnSqlFragment(table.Columns[i], true));
            }

            sb.Append(");");
            return sb.ToString();
        }

        private static string BuildAddColumnSql(string tableName, ColumnDefinition column)
        {
            var sb = new StringBuilder();
            sb.Append("ALTER TABLE ");
            sb.Append(tableName);
            sb.Append(" ADD COLUMN ");
            sb.Append(BuildColumnSqlFragment(column, false));
            sb.Append(";");
            return sb.ToString();
        }

        /// <summary>
        /// Relies on NormalizeIndexName having set index.Name. Column names are quoted one by one
        /// and joined with commas.
        /// </summary>
        private static string BuildCreateIndexSql(string tableName, IndexDefinition index)
        {
            var sb = new StringBuilder();
            sb.Append("CREATE ");
            if (index.Unique) sb.Append("UNIQUE ");
            sb.Append("INDEX IF NOT EXISTS ");
            sb.Append(index.Name);
            sb.Append(" ON ");
            sb.Append(tableName);
            sb.Append(" (");
            for (int i = 0; i < index.Columns.Count; i++)
            {
                if (i > 0) sb.Append(",");
                sb.Append(QuoteIdentifier(index.Columns[i]));
            }
            sb.Append(");");
            return sb.ToString();
        }

        private static string NormalizeIndexName(string tableName, IndexDefinition index)
        {
            var sb = new StringBuilder();
            // The prefix keeps a unique and a non-unique index over the same columns from sharing
            // a name. Spaces become underscores, and a null column name adds nothing between the
            // separators.
            sb.Append(index.Unique ? "idxu_" : "idx_");
            sb.Append(tableName);
            sb.Append("_");
            for (int i = 0; i < index.Columns.Count; i++)
            {
                if (i > 0) sb.Append("_");
                var c = index.Columns[i] ?? string.Empty;
                c = c.Replace(" ", "_");
                sb.Append(c);
            }
            return sb.ToString();
        }

        private static string BuildColumnSqlFragment(ColumnDefinition col, bool forCreateTable)
        {
            var sb = new StringBuilder();
            // Quoted, so a column named like a keyword (index, order) is still a column.
            sb.Append(QuoteIdentifier(col.Name));
            if (!string.IsNullOrEmpty(col.Type))
            {
                sb.Append(" ");
                sb.Append(col.Type);
            }

            // Constraints appear in a fixed order: primary key, unique, not null, then default.
            // DefaultValue is copied in as written, so a text default such as 'abc' must carry its
            // own quotes.
            if (col.PrimaryKey && forCreateTable) sb.Append(" PRIMARY KEY");
            if (col.Unique && forCreateTable) sb.Append(" UNIQUE");
            if (col.NotNull) sb.Append(" NOT NULL");

            if (!string.IsNullOrEmpty(col.DefaultValue))
            {
                sb.Append(" DEFAULT ");
                sb.Append(col.DefaultValue);
            }

            return sb.ToString();
        }

        private static bool TableExists(SQLiteConnection conn, string tableName)
        {
            using (var cmd = conn.CreateCommand())
            {
                // The name is bound as a parameter. No matching row gives null, which reads as the
                // table not existing.
                cmd.CommandText = "SELECT name FROM sqlite_master WHERE type='table' AND name=@name;";
                cmd.Parameters.AddWithValue("@name", tableName);
                var result = cmd.ExecuteScalar();
                return result != null && result != DBNull.Value;
            }
        }

        private static HashSet<string> GetExistingColumns(SQLiteConnection conn, string tableName)
        {
            var cols = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            using (var cmd = conn.CreateCommand())
            {
                // Returns one row per column with its name in the name column. The set ignores
                // case to match the case-insensitive lookups above.
                cmd.CommandText = "PRAGMA table_info(" + QuoteIdentifier(tableName) + ");";
                using (var r = cmd.ExecuteReader())
                {
                    var dt = new DataTable();
                    dt.Load(r);
                    foreach (DataRow row in dt.Rows)
                    {
                        var val = row["name"];
                        if (val != null && val != DBNull.Value)
                            cols.Add(Convert.ToString(val));
                    }
                }
            }
            return cols;
        }

        private static string QuoteIdentifier(string name)
        {
            // Doubles any embedded double quote and wraps the result in double quotes, so a"b
            // becomes "a""b" and null becomes "".
            return "\"" + (name ?? string.Empty).Replace("\"", "\"\"") + "\"";
        }
    }
}
