/*
 * For each received SyncStockFlowOutNotify item, passes the whole sync content stored by
 * InitContent to SyncManager.DoStockFlowOutNotify. It always returns false.
 */
using cn.dalrerio.peltalin.sync;
using PeltaLin.Domain.Objects;
using System;
using System.Collections.Generic;

namespace PosTouch.Config.SyncFilters
{
    class StockFlowOutNotifySyncFilter : ISyncFilter,IFullSyncDataFilter
    {
		/// <summary>
		/// Must be set by InitContent before Filter runs.
		/// </summary>
		private SyncContent sync;


		public IEnumerable<String> FilterSyncEntitieNames
        {
            get { return new String[] { "SyncStockFlowOutNotify" }; }
        }

        public SyncState FilterInState { get { return SyncState.Received; } }

        public bool Filter(SyncDefinitionItem data)
        {
			SyncManager.DoStockFlowOutNotify(sync);
			return false;
        }


        public void InitContent(SyncContent sync)
        {
            this.sync = sync;
        }
    }
}
