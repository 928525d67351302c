using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    /// <summary>
    /// T_TableStatusLock 仓储
    /// </summary>
    public interface ITableStatusLockRepository
    {
        /// <summary>
        /// 桌台状态是否锁定
        /// </summary>
        /// <param name="tableStatusUid"></param>
        /// <returns></returns>
        bool IsLock(long tableStatusUid);

        /// <summary>
        /// 桌台锁定
        /// </summary>
        /// <param name="tableStatusUid"></param>
        /// <returns></returns>
        TableStatusLock GetTableStatusLock(long tableStatusUid);

        /// <summary>
        /// 获取锁定的桌台
        /// </summary>
        /// <param name="tableStatusUids"></param>
        /// <returns></returns>
        IEnumerable<TableStatusLock> GetTableStatusLocks(IEnumerable<long> tableStatusUids);
    }
}
