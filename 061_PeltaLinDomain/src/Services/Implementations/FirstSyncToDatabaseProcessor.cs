/*
 * Saves one batch of rows from the first sync into the local SQLite unit of work by passing them
 * to SyncService.persistSelectResult. The unit of work must be both an ISqliteUnitOfWork and a
 * SQLExecutor, and EntitieTypes returns null.
 */
using cn.dalrerio.peltalin.sync;
using cn.dalrerio.peltalin.sync.query;
using cn.dalrerio.peltalin.sync.subscription;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Sqlite;
using System;

namespace PeltaLin.Domain.Services.Implementations
{
    public class FirstSyncToDatabaseProcessor : IFirstSyncProcessor
    {
        public string[] EntitieTypes
        {
            get
            {
                return null;
            }
        }

        public void Process<TUnitOfWork>(
                TUnitOfWork unitOfWork,
                string entitieType,
                SelectResult rows,
                Action<ProgressStep> callBack) where TUnitOfWork : ISqliteUnitOfWork, SQLExecutor
        {
            try
            {   //保存
                // The unit of work, entity type and rows are forwarded unchanged, and callBack is
                // not used.
                SyncService.persistSelectResult(unitOfWork, entitieType, rows);
            }
            catch(Exception ex)//泛型,异常处理
            {
                // A failure is written to the console and rethrown to the caller;
                // the callback is never invoked here.
                System.Console.WriteLine(ex.ToString());
                throw;
            }
        }
    }
}
