using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    /// <summary>
    /// Product pack sync records. Unexecuted rows are loaded for processing. DeleteRecords takes a
    /// day count, so old rows are purged by age.
    /// </summary>
    public interface ISyncProductPackRepository
    {
        /// <summary>
        /// 查询未执行数据
        /// </summary>
        /// <returns></returns>
        IEnumerable<SyncProductPack> LoadNotExecuteData();

        /// <summary>
        /// 插入记录
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        bool InsertSyncProductPack(List<SyncProductPack> item);

        /// <summary>
        /// 更新记录
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        bool UpdateRecords(List<SyncProductPack> list);

        /// <summary>
        /// 清除条件之前的记录
        /// </summary>
        /// <param name="days">天数</param>
        /// <returns></returns>
        bool DeleteRecords(int days);
    }
}
