/*
 * Decides whether received self-service order sync items are accepted. An item passes only when
 * the entity is one of three self-service order names and one condition holds:
 * IsReceiveSelfServiceOrder is "1", or the client is Chinese-food and
 * ShowSelfServiceOrUpdateDialogWhenPayList is not "1".
 */
using cn.dalrerio.peltalin.sync;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using System;
using System.Collections.Generic;

namespace PosTouch.Config.SyncFilters
{
    class ExtensionControllerBySyncFilter : ISyncFilter
    {
        private ISystemSettingRepository settingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>(false);

        public IEnumerable<String> FilterSyncEntitieNames
        {
            get { return new String[] { "SyncSelfServiceOrder" }; }
        }

        public SyncState FilterInState { get { return SyncState.Received; } }

        public bool Filter(SyncDefinitionItem data)
        {
            if (settingRepository.GetValue(SystemSettingKey.IsReceiveSelfServiceOrder) == "1" ||
                (PosClientContext.IsChineseFood && settingRepository.GetValue(SystemSettingKey.ShowSelfServiceOrUpdateDialogWhenPayList) != "1"))
            {
                // Besides the registered name, this check also admits the item and pay-info entity
                // names; any other name returns false.
                if (data.entityName == "SyncSelfServiceOrder" || data.entityName == "SyncSelfServiceOrderItem" || data.entityName == "SyncSelfServiceOrderPayInfo")
                {
                    return true;
                }
            }
            return false;
        }
    }
}
