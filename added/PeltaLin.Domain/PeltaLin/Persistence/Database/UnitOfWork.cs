using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Sqlite;

namespace PeltaLin.Persistence.Database
{
    /// <summary>
    /// Queues commands and runs them in one transaction on a pooled thread connection when saved.
    /// Disposing drops unsaved commands and hands the connection back.
    /// </summary>
    public class UnitOfWork : SqliteUnitOfWork
    {
        private readonly DBThreadConnection _connection;

        public UnitOfWork(DBThreadConnection connection)
        {
            _connection = connection;
        }

        public override bool SaveChanges()
        {
            using (var transaction = _connection.BeginTransaction())
            {
                try
                {
                    foreach (var step in Steps)
                    {
                        transaction.ExecuteNonQuery(step.CommandText, step.Parameters);
                    }
                    transaction.Commit();
                }
                catch
                {
                    transaction.Rollback();
                    throw;
                }
            }
            Steps.Clear();
            return true;
        }

        public override void Dispose()
        {
            base.Dispose();
            _connection.Dispose();
        }
    }
}
