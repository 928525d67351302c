/*
 * Filters the selected rows of the named sync entities for one SyncState. Filter is called with
 * one entity name and that entity's rows.
 */
using System.Collections.Generic;
using cn.dalrerio.peltalin.sync.query;

namespace PeltaLin.Domain.Objects
{
    public interface IFirstSyncFilter
    {
        IEnumerable<string> FilterSyncEntitieNames { get; }
        SyncState FilterInState { get; }
        SyncEntry SyncEntry { get; set; }
        void Filter(string syncEntityName, SelectResult rows);
    }
}
