/*
 * Runs raw SQL against a chosen database and returns a DataTable, a single object, a success flag
 * or an int.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using System;
using System.Data;

namespace PeltaLin.Domain.Repositories
{
    public interface IDataBaseForTestRepository
    {
        DataTable QuerySql(Databases db, string sql);


        Object ExecuteSql(Databases db, string sql);

        bool ExecuteNonQuerySql(Databases db, string sql);

        int ExecuteNonQuerySqlWithResult(Databases db, string sql);
    }
}
