/*
 * Declares in-use table records: add, replace a set, move a record to another table uid, update
 * its state, delete, and clear the cache.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;
using System.Data.SQLite;

namespace PeltaLin.Domain.Repositories
{
    public interface IUsingTableRepository
    {
        bool ChangeTableUId(long orignal_tableUid, long new_tableUid);

        bool DeleteUsingTable(long tableUId);

        void ClearUsingTableCache();

        bool AddUsingTable(UsingTable usingTable);

        bool ReplaceUsingTables(IEnumerable<UsingTable> usingTables);

        List<UsingTable> GetUsingTable();

        /// <summary>
        /// Marked Obsolete. It takes the caller's SQLiteTransaction so that the delete runs inside
        /// that outer transaction.
        /// </summary>
        [System.Obsolete()]
        bool DeleteUsingTableFromDB(long tableUId, SQLiteTransaction trans);

        bool UpdateUsingTableState(long tableUId, int tableState);

        bool UpdateUsingTableState(long tableUId, int tableState, SQLiteTransaction trans);

        /// <summary>
        /// Parameterless overload of DeleteUsingTable that takes no table uid.
        /// </summary>
        bool DeleteUsingTable();
    }
}
