/*
 * Processes SelectResult rows for a named entity type during first sync, reporting progress
 * through a callback.
 */
using cn.dalrerio.peltalin.sync;
using cn.dalrerio.peltalin.sync.query;
using cn.dalrerio.peltalin.sync.subscription;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Sqlite;
using System;

namespace PeltaLin.Domain.Services
{
    public interface IFirstSyncProcessor
    {
        /// <summary>
        /// The entity types this processor handles.
        /// </summary>
        string[] EntitieTypes { get; }
        /// <summary>
        /// The unit of work must be both ISqliteUnitOfWork and SQLExecutor.
        /// </summary>
        void Process<TUnitOfWork>(TUnitOfWork unitOfWork, string entitieType, SelectResult rows, Action<ProgressStep> callBack)
            where TUnitOfWork : ISqliteUnitOfWork, SQLExecutor;
    }
}
