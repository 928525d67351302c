/*
 * Tracks tables in use. Adds, replaces, reads and deletes usage records, moves a record to another
 * table uid, and updates its state; some calls run inside a caller's TransactionWrapper.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Persistence;
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    public interface IUsingTableRepository
    {
        /// <summary>
        /// The old table uid comes first and the new one second.
        /// </summary>
        bool ChangeTableUId(long orignal_tableUid, long new_tableUid);

        /// <summary>
        /// 抛弃使用
        /// </summary>
        /// <param name="tableUId"></param>
        /// <returns></returns>
        bool DeleteUsingTable(long tableUId);

        /// <summary>
        /// 清除用餐记录缓存
        /// </summary>
        void ClearUsingTableCache();

        bool AddUsingTable(UsingTable usingTable);

        bool ReplaceUsingTables(IEnumerable<UsingTable> usingTables);

        List<UsingTable> GetUsingTable();

        [Obsolete]
        bool DeleteUsingTableFromDB(long tableUId, TransactionWrapper trans);

        bool UpdateUsingTableState(long tableUId, int tableState);

        /// <summary>
        /// This overload takes a TransactionWrapper, so the state change commits or rolls back
        /// together with the caller's other writes.
        /// </summary>
        bool UpdateUsingTableState(long tableUId, int tableState, TransactionWrapper trans);

        /// <summary>
        /// 删除所有格式信息
        /// 清台使用
        /// </summary>
        /// <returns></returns>
        bool DeleteUsingTable();
    }
}
