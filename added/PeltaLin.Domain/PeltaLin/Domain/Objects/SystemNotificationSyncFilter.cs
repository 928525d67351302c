using System;
using System.Collections.Generic;
using cn.dalrerio.peltalin.sync;
using cn.dalrerio.peltalin.sync.entity;
using PeltaLin.Core;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Hands the system notifications that arrive through sync (entity SyncSystemNotification) to
    /// the subscribers of their type registered on the SyncConfiguration (AddSubscriber: the
    /// record upload, print history reprint ... subscribers the host tool adds). Each notification
    /// is passed on as it is received; it is claimed (not stored as a row) once a subscriber took it.
    /// A subscriber's error is logged and the others still run.
    /// </summary>
    public class SystemNotificationSyncFilter : ISyncFilter
    {
        public IEnumerable<string> FilterSyncEntitieNames
        {
            get { return new[] { "SyncSystemNotification" }; }
        }

        public SyncState FilterInState
        {
            get { return SyncState.Received; }
        }

        public bool Filter(SyncDefinitionItem data)
        {
            var notification = data?.ToSyncEntity<SyncSystemNotification>();
            if (notification == null)
            {
                return false;
            }
            var configuration = InstanceFactory.Current.GetInstance<SyncConfiguration>();
            bool handled = false;
            foreach (var subscriber in configuration.GetSubscribers(notification.typeNumber))
            {
                try
                {
                    subscriber.Process(notification);
                    handled = true;
                }
                catch (Exception ex)
                {
                    LoggerFactory.GetLogger().ErrorAsync("处理系统通知失败：" + notification.typeNumber, ex);
                }
            }
            return handled;
        }
    }
}
