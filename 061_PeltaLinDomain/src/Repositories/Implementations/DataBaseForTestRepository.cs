/*
 * Runs raw SQL against the database selected by a Databases value. Each call opens its own
 * DBThreadConnection from DBConnectionFactory and disposes it before returning. The two non-query
 * methods catch every exception and report it as false or -1. The scalar and table queries let
 * exceptions reach the caller.
 */
using PeltaLin.Domain.Objects;
using System.Data;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public class DataBaseForTestRepository : IDataBaseForTestRepository
    {
        /// <summary>
        /// 执行NonQuerySql
        /// </summary>
        public bool ExecuteNonQuerySql(Objects.Databases db, string sql)
        {
            try
            {
                using (DBThreadConnection conn = DBConnectionFactory.Create(db))
                {
                    // Only a positive count gives true, so a count of zero looks the same as a
                    // failure.
                    return conn.ExecuteNonQuery(sql) > 0;
                }
            }
            catch 
            {
                return false;
            }
        }

        /// <summary>
        /// 执行NonQuerySqlWithResult
        /// </summary>
        public int ExecuteNonQuerySqlWithResult(Objects.Databases db, string sql)
        {
            try
            {
                using (DBThreadConnection conn = DBConnectionFactory.Create(db))
                {
                    return conn.ExecuteNonQuery(sql);
                }
            }
            catch
            {
                // A failure in Create also ends up here and returns -1.
                return -1;
            }
        }

        public object ExecuteSql(Objects.Databases db, string sql)
        {
            // There is no catch here, so connection and query errors propagate.
            using (DBThreadConnection conn = DBConnectionFactory.Create(db))
            {
                return conn.ExecuteScalar(sql);
            }
        }

        public DataTable QuerySql(Objects.Databases db, string sql)
        {
            using (DBThreadConnection conn = DBConnectionFactory.Create(db))
            {
                return conn.GetDataTable(sql);
            }
        }
    }
}
