using System.Data;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Column schemas in the form SQLiteConnection.GetSchema("Columns") gives them (TABLE_NAME,
    /// COLUMN_NAME), for the sync maps.
    /// </summary>
    public static class SqliteDbSchema
    {
        /// <summary>
        /// A schema that lists no column: a map built from it takes its columns from its entity type.
        /// </summary>
        public static DataTable GetEmptyColumnsSchema()
        {
            var table = new DataTable("Columns");
            table.Columns.Add("TABLE_NAME", typeof(string));
            table.Columns.Add("COLUMN_NAME", typeof(string));
            return table;
        }
    }
}
