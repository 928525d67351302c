/*
 * Pairs a provider transaction with the ConnectionWrapper that started it. Commit, Rollback,
 * IsolationLevel and Dispose pass through to the inner transaction, while the query helpers
 * forward to the ConnectionWrapper's methods, which build commands on the same inner connection.
 * Create it through ConnectionWrapper.BeginTransaction so both references belong together.
 */
using System.Data;
using System.Data.Common;

namespace PeltaLin.HostExtension.Common
{
    /// <summary>
    /// TransactionWrapper
    /// </summary>
    public class TransactionWrapper : DbTransaction
    {
        #region fields

        private DbTransaction _transaction;
        private ConnectionWrapper _connectionWrapper;
        #endregion

        #region constructors

        public TransactionWrapper(ConnectionWrapper connectionWrapper, DbTransaction transaction)
        {
            this._transaction = transaction;
            _connectionWrapper = connectionWrapper;
        }

        #endregion

        #region properties

        public override IsolationLevel IsolationLevel
        {
            get { return this._transaction.IsolationLevel; }
        }

        /// <summary>
        /// Returns the inner transaction's provider connection, not the wrapper; use Connection to
        /// reach the wrapper.
        /// </summary>
        protected override DbConnection DbConnection
        {
            get { return this._transaction.Connection; }
        }

        public ConnectionWrapper Connection
        {
            get { return _connectionWrapper; }
        }

        #endregion

        #region methods

        public override void Commit()
        {
            this._transaction.Commit();
        }

        public override void Rollback()
        {
            this._transaction.Rollback();
        }

        /// <summary>
        /// Each helper here delegates to the same-named ConnectionWrapper method with the text and
        /// parameters unchanged.
        /// </summary>
        public int ExecuteNonQuery(string commandText, params DbParameter[] param)
        {
            return this.Connection.ExecuteNonQuery(commandText, param);
        }

        public object ExecuteScalar(string commandText, params DbParameter[] param)
        {
            return this.Connection.ExecuteScalar(commandText, param);
        }

        public DataTable GetDataTable(string commandText, params DbParameter[] param)
        {
            return this.Connection.GetDataTable(commandText, param);
        }

        public DbCommand SetCommand(string commandText, params DbParameter[] param)
        {
            return this.Connection.SetCommand(commandText, param);
        }

        /// <summary>
        /// Disposes the inner transaction but not the connection, which the ConnectionWrapper still
        /// owns.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            this._transaction.Dispose();
            base.Dispose(disposing);
        }

        #endregion
    }
}
