/*
 * Hands out a per-call wrapper around a pooled database connection and forwards query,
 * transaction, schema and paging calls to its ConnectionWrapper. Callers get an instance through a
 * static GetThreadConnection overload, which takes an item from ConnectionPool and copies that
 * item's Counter and Connection. SelectStatement overloads turn the statement into SQL text before
 * forwarding. Some paging overloads also derive the count query from the same statement. Dispose
 * calls InternalUnlock on the pooled item only once and clears Connection, so an instance cannot
 * be used after it is disposed.
 */
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Sqlite;
using PeltaLin.Infrastructure.Data.SqlBuilder;
using PeltaLin.Infrastructure.Data.SqlBuilder.Select;
using PeltaLin.Persistence;
using PeltaLin.Persistence.Database;
using System;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;

namespace PeltaLin.Domain.Objects
{
    public class DBThreadConnection : IDisposable
    {
        /// <summary>
        /// This is the pooled item the wrapper was built from. Dispose needs it to call
        /// InternalUnlock on the same item that supplied Counter and Connection.
        /// </summary>
        private ConnectionPool.ConnectionItem _connectionItem;
        /// <summary>
        /// The constructor is private, so every instance comes from GetThreadConnection with an
        /// item already taken from the pool.
        /// </summary>
        private DBThreadConnection(ConnectionPool.ConnectionItem connectionItem)
        {
            _connectionItem = connectionItem;
            this.Counter = _connectionItem.Counter;
            this.Connection = _connectionItem.Connection;
        }

        internal SqlitePerformanceCounter Counter { get; set; }

        public ConnectionWrapper Connection { get; private set; }

        /// <summary>
        /// With no arguments this uses Databases.PosDb and a timeout of 1000, and it passes a null
        /// dbFile on to the pool.
        /// </summary>
        public static DBThreadConnection GetThreadConnection (Databases db = Databases.PosDb, int timeout = 1000)
        {
            return GetThreadConnection(db, null, timeout);
        }

        public static DBThreadConnection GetThreadConnection(Databases db, string dbFile, int timeout = 1000)
        {
            return new DBThreadConnection(ConnectionPool.GetThreadConnection(db, dbFile, timeout));
        }

        /// <summary>
        /// This is a static pass-through that acts on the pool for the given database rather than
        /// on any one instance; afterAction goes to ConnectionPool.CloseConnections unchanged.
        /// </summary>
        public static void CloseConnections(Databases db, Action afterAction)
        {
            ConnectionPool.CloseConnections(db, afterAction);
        }

        /// <summary>
        /// disposedValue and the asyncState lock together make Dispose idempotent across threads.
        /// Only the first call reaches InternalUnlock, and later or concurrent calls do nothing.
        /// </summary>
        private bool disposedValue;
        private readonly object asyncState = new object();
        protected virtual void Dispose(bool disposing)
        {
            lock (asyncState)
            {
                if (!disposedValue)
                {
                    _connectionItem.InternalUnlock();
                    // Once Connection is null, every forwarding method below throws
                    // NullReferenceException instead of reaching the pooled connection.
                    this.Connection = null;
                    disposedValue = true;
                }
            }
        }

        public void Dispose()
        {
            //比如, dispose 之后,资源已经被释放了。后续再次调用connection 就会出现异常。
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public DataTable GetSchema()
        {
            return Connection.GetSchema();
        }

        public DataTable GetSchema(string collectionName)
        {
            return Connection.GetSchema(collectionName);
        }

        public TransactionWrapper BeginTransaction(IsolationLevel isolationLevel)
        {
            return Connection.BeginTransaction(isolationLevel);
        }

        public TransactionWrapper BeginTransaction()
        {
            return Connection.BeginTransaction();
        }

        public CommandWrapper SetCommand(string commandText, params SQLiteParameter[] param)
        {
            return this.Connection.SetCommand(null, commandText, param);
        }

        /// <summary>
        /// The statement is rendered with ToString, and a null first argument goes to SetCommand,
        /// the same as in the string overload.
        /// </summary>
        public CommandWrapper SetCommand(SelectStatement selectStatement, params SQLiteParameter[] param)
        {
            string sql = selectStatement.ToString();
            return this.Connection.SetCommand(null, sql, param);
        }

        public int ExecuteNonQuery(string commandText, params SQLiteParameter[] param)
        {
            return this.Connection.ExecuteNonQuery(commandText, param);
        }

        public int ExecuteNonQuery(SelectStatement selectStatement, params SQLiteParameter[] param)
        {
            string sql = selectStatement.ToString();
            return this.Connection.ExecuteNonQuery(sql, param);
        }

        public object ExecuteScalar(string commandText, params SQLiteParameter[] param)
        {
            return this.Connection.ExecuteScalar(commandText, param);
        }

        /// <summary>
        /// The count query is built with ToCount from the same statement, so the caller supplies
        /// only one statement. pageIndex and pageSize go to ConnectionWrapper unchanged.
        /// </summary>
        public DataTable GetPageDatas(SelectStatement selectStatement, int pageIndex, int pageSize, out int recordCount, params SQLiteParameter[] param)
        {
            SelectStatement ss = selectStatement.ToCount();
            return this.Connection.GetPageDatas(selectStatement.ToString(), ss.ToString(), pageIndex, pageSize, out recordCount, param);
        }

        public DataTable GetPageDatas(SelectStatement selectStatement, SelectStatement countSelectStatement, out int recordCount, params SQLiteParameter[] param)
        {
            return this.Connection.GetPageDatas(selectStatement.ToString(), countSelectStatement.ToString(), out recordCount, param);
        }

        public DataTable GetPageDatas(SelectStatement selectStatement, SelectStatement countSelectStatement, int pageIndex, int pageSize, out int recordCount, params SQLiteParameter[] param)
        {
            return this.Connection.GetPageDatas(selectStatement.ToString(), countSelectStatement.ToString(), pageIndex, pageSize, out recordCount, param);
        }

        /// <summary>
        /// This uses the same derived count query as the page-index overload, but it pages by
        /// pageInfo.OffsetSize and pageInfo.PageSize. Both statements are rendered with ToSql.
        /// </summary>
        public DataTable GetPageDatas(SelectStatement selectStatement, DataPageInfo pageInfo, out int recordCount, params SQLiteParameter[] param)
        {
            SelectStatement ss = selectStatement.ToCount();
            return this.Connection.GetPageDatasWithOffset(selectStatement.ToSql(), ss.ToSql(), pageInfo.OffsetSize, pageInfo.PageSize, out recordCount, param);
        }

        public DataTable GetPageDatas(SelectStatement selectStatement, SelectStatement countSelectStatement, DataPageInfo pageInfo, out int recordCount, params SQLiteParameter[] param)
        {
            return this.Connection.GetPageDatasWithOffset(selectStatement.ToString(), countSelectStatement.ToString(), pageInfo.OffsetSize, pageInfo.PageSize, out recordCount, param);
        }

        /// <summary>
        /// sqlCount runs first and its scalar goes into recordCount, so a count of 57 gives 57 and
        /// a null result gives 0. The method then returns the rows of sql as GetDataTable yields
        /// them.
        /// </summary>
        public DataTable GetPageDatasInRanges(string sql, string sqlCount, int pageIndex, int pageSize, out int recordCount, params SQLiteParameter[] param)
        {
            recordCount = Convert.ToInt32(this.Connection.ExecuteScalar(sqlCount, param) ?? 0);
            return this.Connection.GetDataTable(sql, param);
        }

        public DataTable GetPageDatas(string sql, string sqlCount, int pageNum, int pageSize, out int recordCount, params SQLiteParameter[] param)
        {
            return this.Connection.GetPageDatas(sql, sqlCount, pageNum, pageSize, out recordCount, param);
        }

        public DataTable GetPageDatasWithOffset(string sql, string sqlCount,  int offsetSize, int pageSize, out int recordCount, params SQLiteParameter[] param)
        {
            return this.Connection.GetPageDatasWithOffset(sql, sqlCount,  offsetSize, pageSize, out recordCount, param);
        }

        /// <summary>
        /// This overload accepts any DbParameter, unlike the SQLiteParameter overloads above.
        /// </summary>
        public DataTable GetDataTable(string commandText, params DbParameter[] param)
        {
            return this.Connection.GetDataTable(commandText, param);
        }

        public DataTable GetDataTable(SelectStatement selectStatement, params DbParameter[] param)
        {
            string sql = selectStatement.ToString();
            return this.Connection.GetDataTable(sql, param);
        }

        /// <summary>
        /// disposeConn is passed as true, so disposing the returned reader also disposes this
        /// connection. The reader keeps reading Connection until then, so do not dispose the
        /// connection separately while the reader is in use.
        /// </summary>
        public DBThreadDataReader ExecuteReader(string commandText, params SQLiteParameter[] param)
        {
            var cmd = SetCommand(commandText, param);
            return new DBThreadDataReader(this, cmd, true);
        }
    }
}
