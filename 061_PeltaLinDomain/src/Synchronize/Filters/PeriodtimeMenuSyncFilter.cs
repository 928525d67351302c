/*
 * Sync filter for SyncPeriodtimeMenu data that has reached the save-to-database state. Its Filter
 * raises a PeriodTimeMenu changed event and returns false.
 */
using System.Collections.Generic;
using cn.dalrerio.peltalin.sync;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Synchronize.Filters
{
    internal class PeriodtimeMenuSyncFilter : ISyncFilter
    {
       public SyncState FilterInState
       {
           get
           {
               return SyncState.SaveToDatabase;
           }
       }

        public IEnumerable<string> FilterSyncEntitieNames
        {
            get { return new[] { "SyncPeriodtimeMenu" }; }
        }

        public bool Filter(SyncDefinitionItem data)
        {
            // The event carries an empty argument object, so listeners learn only that a change
            // happened and not which menu changed.
            PeltaLin.Infrastructure.Event.WeakEventSource<PeriodTimeMenu, PeriodTimeMenuChangedEventArgs>.Current.RaiseEvent(new PeriodTimeMenuChangedEventArgs());
            return false;
        }
    }
}
