/*
 * Declares a first-sync processor that lists the entity types it handles and processes their rows
 * inside a SQLite unit of work, reporting progress through a callback.
 */
namespace PeltaLin.Domain.Services
{
    using PeltaLin.Domain.Objects;
    using PeltaLin.Infrastructure.Data.Sqlite;
    using System;
    using cn.dalrerio.peltalin.sync.query;

    public interface IFirstSyncProcessor
    {
        string[] EntitieTypes { get; }
        void Process(ISqliteUnitOfWork unitOfWork, string EntitieType, SelectResult rows, Action<ProgressStep> callBack);
    }
}
