/*
 * Names a column together with its table.
 */
namespace PeltaLin.Domain.Objects
{
    public class SqliteColumnInfo
    {
        public string TableName { get; set; }

        public string ColumnName { get; set; }

        public SqliteColumnInfo(string tableName, string columnName)
        {
            TableName = tableName;
            ColumnName = columnName;
        }

        /// <summary>
        /// Joins with a dot, e.g. table product and column id give "product.id".
        /// </summary>
        public override string ToString()
        {
            return TableName + "." + ColumnName;
        }
    }
}
