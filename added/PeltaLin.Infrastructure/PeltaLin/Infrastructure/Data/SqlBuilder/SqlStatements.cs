/*
 * Each method creates a new statement, already naming its table or columns, for the caller to
 * extend with the builder methods. No state is shared between calls, so two builders never affect
 * each other.
 */
using PeltaLin.Infrastructure.Data.SqlBuilder.Insert;
using PeltaLin.Infrastructure.Data.SqlBuilder.Select;
using PeltaLin.Infrastructure.Data.SqlBuilder.Update;

namespace PeltaLin.Infrastructure.Data.SqlBuilder
{
    /// <summary>
    /// Starting points of the statement builders.
    /// </summary>
    public static class SqlStatements
    {
        public static SelectStatement Select(params string[] columns)
        {
            // With no columns passed, the statement renders as SELECT *.
            return new SelectStatement().Columns(columns);
        }

        public static InsertStatement Insert(string table)
        {
            return new InsertStatement().Into(table);
        }

        public static ReplaceStatement Replace(string table)
        {
            return new ReplaceStatement().Into(table);
        }

        public static InsertOrUpdateStatement InsertOrUpdate(string table)
        {
            return new InsertOrUpdateStatement().Into(table);
        }

        public static UpdateStatement Update(string table)
        {
            return new UpdateStatement(table);
        }
    }
}
