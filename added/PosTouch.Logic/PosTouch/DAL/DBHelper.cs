using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using PeltaLin.Domain.Objects;
using PeltaLin.Persistence;

namespace PosTouch.DAL
{
    /// <summary>
    /// Static access to the till database (posDB) for the data-access services. Each call takes the
    /// thread's pooled connection; readers keep it until they are disposed. The SQL comes from the
    /// callers with its values as parameters.
    /// </summary>
    public static class DBHelper
    {
        public static DBThreadDataReader GetReader(string sql, params SQLiteParameter[] parameters)
        {
            return DataProviders.DBHelper.GetReader(sql, parameters);
        }

        public static int ExecuteCommand(string sql, params SQLiteParameter[] parameters)
        {
            using (var conn = DBThreadConnection.GetThreadConnection())
            {
                return conn.ExecuteNonQuery(sql, parameters);
            }
        }

        /// <summary>
        /// Runs inside the caller's transaction, on the transaction's own connection.
        /// </summary>
        public static int ExecuteCommand(TransactionWrapper trans, string sql, params SQLiteParameter[] parameters)
        {
            using (var command = trans.SetCommand(sql, parameters))
            {
                return command.ExecuteNonQuery();
            }
        }

        public static DataTable GetDataSet(string sql, params SQLiteParameter[] parameters)
        {
            using (var reader = GetReader(sql, parameters))
            {
                var table = new DataTable();
                table.Load(reader);
                return table;
            }
        }

        /// <summary>
        /// The first column of the first row as a number; no row or NULL gives 0.
        /// </summary>
        public static int GetScalar(string sql, params SQLiteParameter[] parameters)
        {
            return GetScalar(sql, 0, parameters);
        }

        /// <summary>
        /// The first column of the first row as a number; no row or NULL gives defaultValue.
        /// </summary>
        public static int GetScalar(string sql, int defaultValue, params SQLiteParameter[] parameters)
        {
            var value = ExecuteScalar(sql, parameters);
            return value == null || value is DBNull ? defaultValue : Convert.ToInt32(value);
        }

        /// <summary>
        /// The first column of the first row as a long (uids, counts); no row or NULL gives 0.
        /// </summary>
        public static long GetScalarX(string sql, params SQLiteParameter[] parameters)
        {
            var value = ExecuteScalar(sql, parameters);
            return value == null || value is DBNull ? 0L : Convert.ToInt64(value);
        }

        private static object ExecuteScalar(string sql, SQLiteParameter[] parameters)
        {
            using (var conn = DBThreadConnection.GetThreadConnection())
            {
                return conn.ExecuteScalar(sql, parameters);
            }
        }

        /// <summary>
        /// Runs every statement with the parameters stored under the same key, all in one
        /// transaction: true when all ran, false (and nothing kept) when one failed.
        /// </summary>
        public static bool ExecTSQL<TKey>(Dictionary<TKey, string> sqls, Dictionary<TKey, SQLiteParameter[]> parameters)
        {
            using (var conn = DBThreadConnection.GetThreadConnection())
            using (var trans = conn.BeginTransaction())
            {
                try
                {
                    foreach (var item in sqls)
                    {
                        SQLiteParameter[] values;
                        parameters.TryGetValue(item.Key, out values);
                        ExecuteCommand(trans, item.Value, values ?? new SQLiteParameter[0]);
                    }
                    trans.Commit();
                    return true;
                }
                catch (Exception ex)
                {
                    trans.Rollback();
                    PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                    return false;
                }
            }
        }

        /// <summary>
        /// Counts with countSql into recordCount, then reads page pageIndex (from 1) of pageSize
        /// rows of querySql; a negative pageSize reads all rows.
        /// </summary>
        public static DBThreadDataReader ExecutePager(ref int recordCount, int pageIndex, int pageSize, string querySql, string countSql, params SQLiteParameter[] parameters)
        {
            recordCount = GetScalar(countSql, parameters);
            if (pageSize >= 0)
            {
                querySql = $"{querySql} limit {pageSize} offset {(pageIndex - 1) * pageSize}";
            }
            return GetReader(querySql, parameters);
        }
    }
}
