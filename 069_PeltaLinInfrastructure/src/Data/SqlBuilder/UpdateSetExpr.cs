/*
 * Holds one column and its value text for an update's SET part, both fixed at construction.
 */
namespace PeltaLin.Infrastructure.Data.SqlBuilder
{
    public class UpdateSetExpr
    {
        public readonly string column;
        public readonly string columnValue;

        public UpdateSetExpr(string column, string value)
        {
            this.column = column;
            this.columnValue = value;
        }
    }
}
