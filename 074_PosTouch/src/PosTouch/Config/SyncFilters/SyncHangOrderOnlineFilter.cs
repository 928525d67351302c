/*
 * Routes SyncHangOrderOnline data-change items to the self-service online payment handler. This
 * happens only on the device configured as the self-service order receiver. Other devices accept
 * the item and do nothing with it.
 */
using System.Collections.Generic;
using cn.dalrerio.peltalin.sync;
using cn.dalrerio.peltalin.sync.entity;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.MsgFramework.Core.Interfaces;
using PosTouch.ViewModels.ChineseFoodPage;
using PosTouch.ViewModels.ChineseFoodPage.SelfOrder;

namespace PosTouch.Config.SyncFilters
{
    class SyncHangOrderOnlineFilter : ISyncFilter
    {
        public IEnumerable<string> FilterSyncEntitieNames
        {
            get
            {
                return new string[] { typeof(SyncHangOrderOnline).Name };
            }
        }
        public SyncState FilterInState => SyncState.DataChange;
        public bool Filter(SyncDefinitionItem data)
        {
            if (data == null)
                return false;
            // Non-receiver devices return true without paying. An item whose entity cannot be read
            // is also accepted (true) on the receiver.
            if (!SelfServiceOrderReceiverSettingHelper.IsCurrentDeviceSelfServiceOrderReceiver())
                return true;
            var hangOrderOnline = data.ToSyncEntity<SyncHangOrderOnline>();
            if (hangOrderOnline != null)
            {
                SelfServiceOrderPayManager.PayOnline(hangOrderOnline, true);
            }
            return true;
        }
    }
}
