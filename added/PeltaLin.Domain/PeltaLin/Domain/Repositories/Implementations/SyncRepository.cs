/*
 * Reads and changes the State column of SyncRecords rows, passing every value as an SQLite
 * parameter through PosDbRows. Keys are read by state in Id order. State changes are made by key,
 * given either directly or as SyncRecord objects, and both routes end in the same UPDATE.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories.Implementations
{
    /// <summary>
    /// 同步记录 (table SyncRecords: Key, State ...): the keys of the records in given states and their
    /// state changes. The sync message log is called by no built file.
    /// </summary>
    public class SyncRepository : ISyncRepository
    {
        public bool SaveSyncToSyncLog(string msgType, string json)
        {
            throw new NotSupportedException("called by no built file");
        }

        public IEnumerable<string> GetSyncRecordKeyByState(bool asc, params int[] states)
        {
            var parameters = new List<SQLiteParameter>();
            // Id order is ascending or descending by asc. InList fills the shared parameters list
            // while the SQL string is built, so the array is taken only afterwards.
            string sql = "SELECT * FROM SyncRecords WHERE State IN (" + PosDbRows.InList(states, parameters) + ") ORDER BY Id " + (asc ? "ASC" : "DESC");
            // Whole rows are mapped to SyncRecord and only Key is kept; ToList materialises the
            // keys before returning.
            return PosDbRows.Query<SyncRecord>(sql, parameters.ToArray()).Select(r => r.Key).ToList();
        }

        public bool SetSyncRecordState(IEnumerable<SyncRecord> syncs, int state)
        {
            // A null collection becomes empty, which UpdateSyncRecordStateByKeys reports as
            // success without touching the database.
            return UpdateSyncRecordStateByKeys(state, (syncs ?? Enumerable.Empty<SyncRecord>()).Select(s => s.Key).ToArray());
        }

        public bool UpdateSyncRecordStateByKeys(int state, params string[] syncKeys)
        {
            // With no keys there is no IN list to build, so nothing is updated and true is
            // returned.
            if (syncKeys == null || syncKeys.Length == 0)
            {
                return true;
            }
            // @State goes into the same list that InList then receives for the keys.
            var parameters = new List<SQLiteParameter> { new SQLiteParameter("@State", state) };
            string sql = "UPDATE SyncRecords SET State = @State WHERE Key IN (" + PosDbRows.InList(syncKeys, parameters) + ")";
            return PosDbRows.Execute(sql, parameters.ToArray());
        }
    }
}
