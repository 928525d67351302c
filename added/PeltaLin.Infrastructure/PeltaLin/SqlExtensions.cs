/*
 * Extension methods that build and run parameterized commands on a DbConnection or a
 * DbTransaction. Every call goes through SetCommand, which creates the command and attaches the
 * non-null parameters, and then through Run, which executes the command and detaches its
 * parameters in a finally block. Fill loads a DataTable with an adapter from the caller's factory.
 * GetPageDatas runs the count query and then the data query with the same parameter array, which
 * works because Run has detached the parameters from the first command.
 */
using System;
using System.Data;
using System.Data.Common;

namespace PeltaLin
{
    /// <summary>
    /// Provider-neutral command helpers for ADO.NET connections and transactions.
    /// </summary>
    public static class SqlExtensions
    {
        /// <summary>
        /// Builds a command on the connection with the given parameters; null parameters are
        /// skipped.
        /// </summary>
        public static DbCommand SetCommand(this DbConnection connection, string commandText, params DbParameter[] param)
        {
            // Parameters are added in array order. A null array or null entries add nothing, so
            // optional parameters can be passed as null.
            var command = connection.CreateCommand();
            command.CommandText = commandText;
            if (param != null)
            {
                foreach (var p in param)
                {
                    if (p != null)
                        command.Parameters.Add(p);
                }
            }
            return command;
        }

        public static DbCommand SetCommand(this DbTransaction transaction, string commandText, params DbParameter[] param)
        {
            // Builds on the connection overload, then sets Transaction so the command runs inside
            // the transaction on the transaction's own connection.
            var command = SetCommand(transaction.Connection, commandText, param);
            command.Transaction = transaction;
            return command;
        }

        public static object ExecuteScalar(this DbConnection connection, string commandText, params DbParameter[] param)
        {
            using (var command = SetCommand(connection, commandText, param))
            {
                // The using block disposes the command only after Run has cleared its parameters,
                // so the caller's DbParameter objects can be used again.
                return Run(command, () => command.ExecuteScalar());
            }
        }

        public static object ExecuteScalar(this DbTransaction transaction, string commandText, params DbParameter[] param)
        {
            using (var command = SetCommand(transaction, commandText, param))
            {
                return Run(command, () => command.ExecuteScalar());
            }
        }

        public static int ExecuteNonQuery(this DbTransaction transaction, string commandText, params DbParameter[] param)
        {
            using (var command = SetCommand(transaction, commandText, param))
            {
                return Run(command, () => command.ExecuteNonQuery());
            }
        }

        public static DataTable GetDataTable(this DbConnection connection, DbProviderFactory factory, string commandText, params DbParameter[] param)
        {
            using (var command = SetCommand(connection, commandText, param))
            {
                return Fill(factory, command);
            }
        }

        public static DataTable GetDataTable(this DbTransaction transaction, DbProviderFactory factory, string commandText, params DbParameter[] param)
        {
            using (var command = SetCommand(transaction, commandText, param))
            {
                return Fill(factory, command);
            }
        }

        /// <summary>
        /// Counts the rows with countSql, then reads page pageIndex (from 1) of pageSize rows; a
        /// negative pageSize reads every row.
        /// </summary>
        public static DataTable GetPageDatas(this DbConnection connection, DbProviderFactory factory, string sql, string countSql,
            int pageIndex, int pageSize, out int recordCount, params DbParameter[] param)
        {
            // ExecuteScalar yields null when the count query returns no row, and ?? turns that
            // into 0. Run has already detached param from the count command, so the same objects
            // can be attached to the data command below.
            recordCount = Convert.ToInt32(ExecuteScalar(connection, countSql, param) ?? 0);
            if (pageSize >= 0)
            {
                // Example: pageIndex 3 and pageSize 20 append " limit 20 offset 40". A pageIndex
                // of 0 or below counts as 1, which gives offset 0. A pageSize of 0 appends limit
                // 0.
                sql = sql + " limit " + pageSize + " offset " + (Math.Max(pageIndex, 1) - 1) * pageSize;
            }
            return GetDataTable(connection, factory, sql, param);
        }

        public static DataTable GetPageDatas(this DbConnection connection, DbProviderFactory factory,
            Infrastructure.Data.SqlBuilder.Select.SelectStatement selectStatement,
            Infrastructure.Data.SqlBuilder.Select.SelectStatement countSelectStatement,
            int pageIndex, int pageSize, out int recordCount, params DbParameter[] param)
        {
            // Both statements become text through ToString and go through the string overload, so
            // the paging rules are the same.
            return GetPageDatas(connection, factory, selectStatement.ToString(), countSelectStatement.ToString(), pageIndex, pageSize, out recordCount, param);
        }

        private static DataTable Fill(DbProviderFactory factory, DbCommand command)
        {
            return Run(command, () =>
            {
                var table = new DataTable();
                // The caller's factory must belong to the same provider as the connection, because
                // this adapter gets the command as its SelectCommand.
                var adapter = factory.CreateDataAdapter();
                adapter.SelectCommand = command;
                adapter.Fill(table);
                return table;
            });
        }

        /// <summary>
        /// Detaches the parameters afterwards, so the caller can pass them to another command.
        /// </summary>
        private static T Run<T>(DbCommand command, Func<T> execute)
        {
            try
            {
                return execute();
            }
            finally
            {
                // This runs in finally, so the parameters are detached even when the execution or
                // the Fill throws.
                command.Parameters.Clear();
            }
        }
    }
}
