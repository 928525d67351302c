/*
 * Accepts received SyncStockFlowOutReturnNotify items only when StockFlowControllerEnable holds a
 * value other than "1". When the setting is unset it defaults to "1", so items are rejected.
 */
using cn.dalrerio.peltalin.sync;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using System;
using System.Collections.Generic;

namespace PosTouch.Config.SyncFilters
{
    class StockFlowControllerSyncFilter : ISyncFilter
    {
        private ISystemSettingRepository settingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>(false);

        public IEnumerable<String> FilterSyncEntitieNames
        {
            get { return new String[] { "SyncStockFlowOutReturnNotify" }; }
        }

        public SyncState FilterInState { get { return SyncState.Received; } }

        public bool Filter(SyncDefinitionItem data)
        {
            if (settingRepository.GetValue(SystemSettingKey.StockFlowControllerEnable, "1") != "1")
            {
                // Any other entity name returns false, even with the setting off.
                if (data.entityName == "SyncStockFlowOutReturnNotify")
                {
                    return true;
                }
            }
            return false;
        }
    }
}
