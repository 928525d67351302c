/*
 * Defines the contract for running SQL: readers, non-query and scalar commands and DataTable
 * fills. Each takes command text plus DbParameter values, and each also has an overload that
 * accepts a TransactionWrapper. Two paged queries complete the set.
 */
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Data.SQLite;
using PeltaLin.Domain.Objects;


namespace PeltaLin.Persistence
{
    public interface ISQLExecutor
    {
        DataReaderWrapper ExecuteReader(string commandText, params DbParameter[] param);
        DataReaderWrapper ExecuteReader(TransactionWrapper transaction, string commandText, params DbParameter[] param);
        int ExecuteNonQuery(string commandText, params DbParameter[] param);
        int ExecuteNonQuery(TransactionWrapper transaction, string commandText, params DbParameter[] param);
        object ExecuteScalar(string commandText, params DbParameter[] param);
        object ExecuteScalar(TransactionWrapper transaction, string commandText, params DbParameter[] param);
        /// <summary>
        /// Paged query addressed by page number; it takes a separate count query, sqlCount,
        /// alongside the data query and hands a count back through recordCount.
        /// </summary>
        DataTable GetPageDatas(string sql, string sqlCount, int pageNum, int pageSize, out int recordCount, params DbParameter[] param);
        /// <summary>
        /// Same shape, but the page start is given as a row offset rather than a page number.
        /// </summary>
        DataTable GetPageDatasWithOffset(string sql, string sqlCount, int offsetSize, int pageSize, out int recordCount, params DbParameter[] param);
        DataTable GetDataTable(string commandText, params DbParameter[] param);
        DataTable GetDataTable(TransactionWrapper transaction, string commandText, params DbParameter[] param);
    }
}
