/*
 * Holds a notification type number and a callback, and Process hands each SyncSystemNotification
 * to that callback; it does nothing when the callback given to the constructor was null.
 */
using cn.dalrerio.peltalin.sync.entity;
using System;

namespace PeltaLin.Domain.Objects
{
    public class SystemNotificationSubscriber : ISystemNotificationSubscriber
    {
        public SystemNotificationSubscriber(int typeNumber,Action<SyncSystemNotification> callback)
        {
            this.callback = callback;
            this.TypeNumber = typeNumber;
        }
        public int TypeNumber
        {
            get;
            private set;
        }

        public void Process(SyncSystemNotification notification) 
        {
            callback?.Invoke(notification);
        }

        private Action<SyncSystemNotification> callback;
    }
}
