/*
 * Wraps a provider DbCommand, passing every property and call through to it while holding a
 * TransactionWrapper and a performance counter that starts when the wrapper is built. Setting
 * Transaction to a TransactionWrapper hands the inner command that wrapper's provider transaction,
 * so the provider only sees its own transaction type. ExecuteNonQuery and ExecuteScalar label and
 * stop the counter after the call. Readers are timed by DataReaderWrapper instead, which sets its
 * own label and stops the counter when it closes. Dispose stops the counter once more and disposes
 * the inner command.
 */
using System.Data;
using System.Data.Common;
using PeltaLin.Persistence.Database;

namespace PeltaLin.Persistence
{
    /// <summary>
    /// A provider command made by ConnectionWrapper.SetCommand. It runs inside the given transaction
    /// (when there is one) and carries the performance counter of its SQL.
    /// </summary>
    public class CommandWrapper : DbCommand
    {
        private readonly DbCommand _command;
        private readonly DbProviderFactory _factory;
        private readonly ConnectionWrapper _connectionWrapper;
        private TransactionWrapper _transaction;

        public CommandWrapper(ConnectionWrapper connectionWrapper, TransactionWrapper transaction, DbCommand command, DbProviderFactory factory)
        {
            _connectionWrapper = connectionWrapper;
            _command = command;
            _factory = factory;
            // The counter starts here, so the measured time runs from construction, including any
            // parameter setup, until the first Stop.
            Counter = new SqlitePerformanceCounter(SqlitePerformanceType.SqlTimeSpent, true);
            // This goes through the DbTransaction setter below, so the inner command also gets the
            // provider transaction; a null transaction leaves both null.
            Transaction = transaction;
        }

        public SqlitePerformanceCounter Counter { get; private set; }

        public override string CommandText { get => _command.CommandText; set => _command.CommandText = value; }
        public override int CommandTimeout { get => _command.CommandTimeout; set => _command.CommandTimeout = value; }
        public override CommandType CommandType { get => _command.CommandType; set => _command.CommandType = value; }
        public override bool DesignTimeVisible { get => _command.DesignTimeVisible; set => _command.DesignTimeVisible = value; }
        public override UpdateRowSource UpdatedRowSource { get => _command.UpdatedRowSource; set => _command.UpdatedRowSource = value; }

        protected override DbConnection DbConnection
        {
            get => _command.Connection;
            set => _command.Connection = value;
        }

        protected override DbParameterCollection DbParameterCollection => _command.Parameters;

        protected override DbTransaction DbTransaction
        {
            get => _transaction;
            set
            {
                // A TransactionWrapper is unwrapped to its InnerTransaction. Any other
                // DbTransaction goes to the inner command as it is, and the getter then returns
                // null because the cast fails.
                _transaction = value as TransactionWrapper;
                _command.Transaction = _transaction != null ? _transaction.InnerTransaction : value;
            }
        }

        /// <summary>
        /// An adapter from the command's provider whose select command is this command.
        /// </summary>
        public DbDataAdapter CreateAdapter()
        {
            var adapter = _factory.CreateDataAdapter();
            // The adapter's select command is the inner command, not this wrapper, so a fill
            // through the adapter does not touch Counter.
            adapter.SelectCommand = _command;
            return adapter;
        }

        public override void Cancel()
        {
            _command.Cancel();
        }

        public override int ExecuteNonQuery()
        {
            try
            {
                return _command.ExecuteNonQuery();
            }
            finally
            {
                // This is in finally, so the counter is labelled and stopped even when the
                // provider throws.
                Counter.Entry = "ExecuteNonQuery";
                Counter.Stop();
            }
        }

        public override object ExecuteScalar()
        {
            try
            {
                return _command.ExecuteScalar();
            }
            finally
            {
                Counter.Entry = "ExecuteScalar";
                Counter.Stop();
            }
        }

        public override void Prepare()
        {
            _command.Prepare();
        }

        protected override DbParameter CreateDbParameter()
        {
            return _command.CreateParameter();
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            // No Stop here: DataReaderWrapper calls ExecuteReader, sets the "DbDataReader" label
            // beforehand, and stops the counter when it closes or is disposed.
            return _command.ExecuteReader(behavior);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // A command that is created and disposed without executing still ends its timing
                // here.
                Counter.Stop();
                _command.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
