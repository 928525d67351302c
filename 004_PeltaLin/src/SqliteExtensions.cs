using System;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Linq;
using PeltaLin.Infrastructure.Data.SqlBuilder.Select;

namespace PeltaLin
{
    public static class SqliteExtensions
    {
        /// <summary>
        /// A params array is null only when a caller passes null explicitly, and that becomes an
        /// empty array. The cast succeeds because SQLiteParameter derives from DbParameter.
        /// </summary>
        private static DbParameter[] CastToDbParameter(SQLiteParameter[] param)
        {
            if (param == null) return new DbParameter[0];
            return param.Cast<DbParameter>().ToArray();
        }

        public static SQLiteCommand SetCommand(this SQLiteConnection connection, string commandText, params SQLiteParameter[] param)
        {
            // The cast throws InvalidCastException if the helper returns a command that is not an
            // SQLiteCommand.
            return (SQLiteCommand)SqlExtensions.SetCommand(connection, commandText, CastToDbParameter(param));
        }

        public static SQLiteCommand SetCommand(this SQLiteTransaction transaction, string commandText, params SQLiteParameter[] param)
        {
            // The command is built on the transaction's connection and then bound to the
            // transaction, so it runs inside it.
            var command = SetCommand(transaction.Connection, commandText, param);
            command.Transaction = transaction;
            return command;
        }

        public static SQLiteCommand SetCommand(this SQLiteConnection connection, SelectStatement selectStatement, params SQLiteParameter[] param)
        {
            string commandText = selectStatement.ToString();
            return SetCommand(connection, commandText, param);
        }

        /// <summary>
        /// 发送sql并返回int值
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="commandText"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        public static int ExecuteNonQuery(this SQLiteConnection connection, string commandText, params SQLiteParameter[] param)
        {
            var command = SetCommand(connection, commandText, param);
            return command.ExecuteNonQuery();
        }

        public static int ExecuteNonQuery(this SQLiteConnection connection, SelectStatement selectStatement, params SQLiteParameter[] param)
        {
            return ExecuteNonQuery(connection, selectStatement.ToString(), param);
        }

        public static int ExecuteNonQuery(this SQLiteTransaction transaction, string commandText, params SQLiteParameter[] param)
        {
            var command = SetCommand(transaction, commandText, param);
            return command.ExecuteNonQuery();
        }

        public static DataTable GetPageDatas(this SQLiteConnection connection, SelectStatement selectStatement,
            int pageIndex,
            int pageSize,
            out int recordCount, params SQLiteParameter[] param)
        {
            // The count statement is derived from the row statement through ToCount. Both
            // statement objects and the parameters go to the SqlExtensions overload.
            var countSelectStatement = selectStatement.ToCount();
            return SqlExtensions.GetPageDatas(connection, SQLiteFactory.Instance, selectStatement, countSelectStatement, pageIndex, pageSize, out recordCount, param);
        }

        public static DataTable GetPageDatas(this SQLiteConnection connection, SelectStatement selectStatement,
            SelectStatement countSelectStatement,
            int pageIndex,
            int pageSize,
            out int recordCount, params SQLiteParameter[] param)
        {
            // Here both statements are rendered to SQL text before the call, unlike the overload
            // above.
            return SqlExtensions.GetPageDatas(connection, SQLiteFactory.Instance, selectStatement.ToString(), countSelectStatement.ToString(), pageIndex, pageSize, out recordCount, param);
        }

        public static DataTable GetPageDatasNoLimit(this SQLiteConnection connection, string sql, string sqlCount,
            int pageIndex,
            int pageSize,
            out int recordCount, params SQLiteParameter[] param)
        {
            var command = SetCommand(connection, sqlCount, param);
            // A null scalar counts as 0. The row query then runs unchanged, with no LIMIT or
            // OFFSET, so pageIndex and pageSize do not affect the rows returned.
            recordCount = Convert.ToInt32(command.ExecuteScalar() ?? 0);
            return SqlExtensions.GetDataTable(connection, SQLiteFactory.Instance, sql, param);
        }

        public static DataTable GetPageDatas(this SQLiteConnection connection,
            string sql,
            string sqlCount,
            int pageIndex,
            int pageSize,
            out int recordCount, params SQLiteParameter[] param)
        {
            var command = SetCommand(connection, sqlCount, param);
            recordCount = Convert.ToInt32(command.ExecuteScalar() ?? 0);
            // pageIndex is 1-based: pageIndex 3 with pageSize 20 appends " limit 20 offset 40". A
            // negative pageSize appends nothing and returns all rows, while pageSize 0 gives limit
            // 0 and so no rows.
            if (pageSize >= 0) sql = sql + " limit " + pageSize + " offset " + (pageIndex - 1) * pageSize;
            return SqlExtensions.GetDataTable(connection, SQLiteFactory.Instance, sql, param);
        }

        public static DataTable GetPageDatasWithOffset(this SQLiteConnection connection,
           string sql,
           string sqlCount,
           int offsetSize,
           int pageSize,
           out int recordCount, params SQLiteParameter[] param)
        {
            var command = SetCommand(connection, sqlCount, param);
            recordCount = Convert.ToInt32(command.ExecuteScalar() ?? 0);
            // The offset is in rows, not pages: offsetSize 50 with pageSize 10 appends " limit 10
            // offset 50".
            if (pageSize >= 0) sql = sql + " limit " + pageSize + " offset " + offsetSize;
            return SqlExtensions.GetDataTable(connection, SQLiteFactory.Instance, sql, param);
        }

        /// <summary>
        /// These overloads take DbParameter directly, so no cast is needed.
        /// </summary>
        public static DataTable GetDataTable(this SQLiteConnection connection, string commandText, params DbParameter[] param)
        {
            return SqlExtensions.GetDataTable(connection, SQLiteFactory.Instance, commandText, param);
        }

        public static DataTable GetDataTable(this SQLiteTransaction transaction, string commandText, params DbParameter[] param)
        {
            return SqlExtensions.GetDataTable(transaction, SQLiteFactory.Instance, commandText, param);
        }

        public static DataTable GetDataTable(this SQLiteConnection connection, SelectStatement selectStatement, params DbParameter[] param)
        {
            return SqlExtensions.GetDataTable(connection, SQLiteFactory.Instance, selectStatement.ToString(), param);
        }

        /// <summary>
        /// 事务提交模式
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="mode"></param>
        /// <returns></returns>
        public static DataTable SetManualCheckPoint(this SQLiteConnection connection, SqliteCheckPointMode mode)
        {
            DataTable dt = SqlExtensions.GetDataTable(connection, SQLiteFactory.Instance, string.Format("PRAGMA wal_checkpoint({0});", Enum.GetName(mode.GetType(), mode).ToUpper()), new DbParameter[0]);
            return dt;
        }

        /// <summary>
        /// 日志模式
        /// </summary>
        /// <param name="connection"></param>
        /// <returns></returns>
        public static DataTable SetJournalMode(this SQLiteConnection connection, SqliteJournalMode mode)
        {
            DataTable dt = SqlExtensions.GetDataTable(connection, SQLiteFactory.Instance, string.Format("PRAGMA journal_mode = {0}", Enum.GetName(mode.GetType(), mode).ToUpper()), new DbParameter[0]);
            return dt;
        }
    }
}
