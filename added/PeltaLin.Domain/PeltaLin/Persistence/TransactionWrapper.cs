/*
 * Wraps a provider transaction together with the ConnectionWrapper that opened it. Commit,
 * Rollback and IsolationLevel pass straight to the inner transaction. The ISQLExecutor calls all
 * go back to that ConnectionWrapper: the plain overloads pass this wrapper as the transaction, the
 * overloads that take one pass the given transaction, and the paging calls pass none.
 * CommandWrapper reads InnerTransaction to hand the provider its own transaction type.
 */
using System.Data;
using System.Data.Common;

namespace PeltaLin.Persistence
{
    /// <summary>
    /// A provider transaction opened through a ConnectionWrapper; commands run through it are bound
    /// to this transaction on the wrapper's shared connection. As an ISQLExecutor (040 DataServices
    /// take one), the plain calls run inside this transaction and the transaction overloads inside
    /// the one given.
    /// </summary>
    public class TransactionWrapper : DbTransaction, ISQLExecutor
    {
        private readonly DbTransaction _transaction;
        private readonly ConnectionWrapper _connectionWrapper;

        public TransactionWrapper(ConnectionWrapper connectionWrapper, DbTransaction transaction)
        {
            this._transaction = transaction;
            _connectionWrapper = connectionWrapper;
        }

        public override IsolationLevel IsolationLevel
        {
            get { return this._transaction.IsolationLevel; }
        }

        protected override DbConnection DbConnection
        {
            // Seen as a DbTransaction, the connection is the provider's own. The public Connection
            // property below hides the base member, so code typed as TransactionWrapper gets the
            // ConnectionWrapper instead.
            get { return this._transaction.Connection; }
        }

        public ConnectionWrapper Connection
        {
            get { return _connectionWrapper; }
        }

        /// <summary>
        /// Internal so that CommandWrapper's transaction setter can unwrap this wrapper to the
        /// provider transaction the inner command needs.
        /// </summary>
        internal DbTransaction InnerTransaction
        {
            get { return _transaction; }
        }

        public override void Commit()
        {
            this._transaction.Commit();
        }

        public override void Rollback()
        {
            this._transaction.Rollback();
        }

        /// <summary>
        /// Passing this makes the command join this transaction on the shared connection; the same
        /// holds for the plain overloads below.
        /// </summary>
        public int ExecuteNonQuery(string commandText, params DbParameter[] param)
        {
            return this.Connection.ExecuteNonQuery(this, commandText, param);
        }

        public object ExecuteScalar(string commandText, params DbParameter[] param)
        {
            return this.Connection.ExecuteScalar(this, commandText, param);
        }

        public DataTable GetDataTable(string commandText, params DbParameter[] param)
        {
            return this.Connection.GetDataTable(this, commandText, param);
        }

        public DataReaderWrapper ExecuteReader(string commandText, params DbParameter[] param)
        {
            return this.Connection.ExecuteReader(this, commandText, param);
        }

        public CommandWrapper SetCommand(string commandText, params DbParameter[] param)
        {
            return this.Connection.SetCommand(this, commandText, param);
        }

        /// <summary>
        /// These overloads ignore this wrapper's transaction and run in the one given, which may
        /// belong to another TransactionWrapper.
        /// </summary>
        public DataReaderWrapper ExecuteReader(TransactionWrapper transaction, string commandText, params DbParameter[] param)
        {
            return this.Connection.ExecuteReader(transaction, commandText, param);
        }

        public int ExecuteNonQuery(TransactionWrapper transaction, string commandText, params DbParameter[] param)
        {
            return this.Connection.ExecuteNonQuery(transaction, commandText, param);
        }

        public object ExecuteScalar(TransactionWrapper transaction, string commandText, params DbParameter[] param)
        {
            return this.Connection.ExecuteScalar(transaction, commandText, param);
        }

        public DataTable GetDataTable(TransactionWrapper transaction, string commandText, params DbParameter[] param)
        {
            return this.Connection.GetDataTable(transaction, commandText, param);
        }

        /// <summary>
        /// The paging calls pass no transaction to the ConnectionWrapper, unlike the plain
        /// overloads above.
        /// </summary>
        public DataTable GetPageDatas(string sql, string sqlCount, int pageNum, int pageSize, out int recordCount, params DbParameter[] param)
        {
            return this.Connection.GetPageDatas(sql, sqlCount, pageNum, pageSize, out recordCount, param);
        }

        public DataTable GetPageDatasWithOffset(string sql, string sqlCount, int offsetSize, int pageSize, out int recordCount, params DbParameter[] param)
        {
            return this.Connection.GetPageDatasWithOffset(sql, sqlCount, offsetSize, pageSize, out recordCount, param);
        }

        /// <summary>
        /// Only the provider transaction is disposed; the ConnectionWrapper and its connection stay
        /// open for other users.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            this._transaction.Dispose();
            base.Dispose(disposing);
        }
    }
}
