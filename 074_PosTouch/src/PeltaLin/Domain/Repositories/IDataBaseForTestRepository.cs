/*
 * Runs raw SQL text against a chosen Databases value and returns a DataTable, a single object, a
 * success flag or an int result.
 */
using System.Data;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public interface IDataBaseForTestRepository
    {
        DataTable QuerySql(Databases db, string sql);

        object ExecuteSql(Databases db, string sql);

        bool ExecuteNonQuerySql(Databases db, string sql);

        int ExecuteNonQuerySqlWithResult(Databases db, string sql);
    }
}
