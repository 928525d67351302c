using System.Data;
using System.Data.Common;

namespace PeltaLin.Persistence
{
    /// <summary>
    /// A provider transaction opened through a ConnectionWrapper; commands run through it are bound
    /// to this transaction on the wrapper's shared connection.
    /// </summary>
    public class TransactionWrapper : DbTransaction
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
            get { return this._transaction.Connection; }
        }

        public ConnectionWrapper Connection
        {
            get { return _connectionWrapper; }
        }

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

        protected override void Dispose(bool disposing)
        {
            this._transaction.Dispose();
            base.Dispose(disposing);
        }
    }
}
