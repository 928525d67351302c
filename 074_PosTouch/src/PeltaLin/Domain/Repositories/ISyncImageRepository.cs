/*
 * Declares adding sync images inside a SQLite unit of work supplied by the caller, with any number
 * of images passed through params.
 */
namespace PeltaLin.Domain.Repositories
{
    using PeltaLin.Domain.Objects;
    using PeltaLin.Infrastructure.Data.Sqlite;

    public interface ISyncImageRepository
    {
        void AddInUnitOfWork(ISqliteUnitOfWork unitOfWork, params SyncImage[] images);
    }
}
