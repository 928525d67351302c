using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    /// <summary>
    /// Sync logs and records; each record has an integer state.
    /// </summary>
    public interface ISyncRepository
    {
        /// <summary>
        /// Save sync items to syncLog and syncRecord tables, the state of sync items will be seted to 0 or 1
        /// </summary>
        /// <param name="msgType"></param>
        /// <param name="json"></param>
        /// <returns></returns>
        bool SaveSyncToSyncLog(string msgType, string json);

        /// <summary>
        /// Set syncKeys state
        /// </summary>
        /// <param name="syncs"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        bool SetSyncRecordState(IEnumerable<SyncRecord> syncs, int state);

        /// <summary>
        /// Returns keys whose state is in any of the given states, sorted ascending or descending
        /// by the asc flag.
        /// </summary>
        IEnumerable<string> GetSyncRecordKeyByState(bool asc, params int[] states);

        /// <summary>
        /// Sets one state on all of the given keys at once.
        /// </summary>
        bool UpdateSyncRecordStateByKeys(int state, params string[] syncKeys);
    }
}
