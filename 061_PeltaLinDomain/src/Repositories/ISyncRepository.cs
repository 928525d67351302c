using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    /// <summary>
    /// Sync log storage. Records are addressed by string keys and their states are int codes. If
    /// GetSyncRecordKeyByState or UpdateSyncRecordStateByKeys gets no params values, it receives an
    /// empty array, not null.
    /// </summary>
    public interface ISyncRepository
    {
        /// <summary>
        /// 将Sync保存至SyncLog中
        /// </summary>
        /// <param name="msgType"></param>
        /// <param name="json">SyncJson</param>
        /// <returns></returns>
        bool SaveSyncToSyncLog(string msgType, string json);

        /// <summary>
        /// 根据记录的状态选出指定的记录
        /// </summary>
        /// <param name="asc">true 升序, false 降序</param>
        /// <param name="states">状态数组</param>
        /// <returns></returns>
        IEnumerable<string> GetSyncRecordKeyByState(bool asc, params int[] states);

        /// <summary>
        /// 修改同步记录状态
        /// </summary>
        /// <param name="state">记录</param>
        /// <param name="syncs">待查询的同步记录</param>
        /// <returns></returns>
        bool SetSyncRecordState(IEnumerable<SyncRecord> syncs, int state);

        /// <summary>
        /// 通过条件修改指定同步记录的状态
        /// </summary>
        /// <param name="state">记录</param>
        /// <param name="syncKeys">待查询的同步记录</param>
        /// <returns></returns>
        bool UpdateSyncRecordStateByKeys(int state, params string[] syncKeys);
    }
}
