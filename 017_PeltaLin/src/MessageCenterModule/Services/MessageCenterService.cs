/*
 * Keeps one registry of message components and forwards notifications as an event. Components are
 * added under a lock, and a component whose Id is already present is rejected. Notify wraps each
 * non-null notification in event arguments and raises them through
 * NotificationReceivedEvent.Current.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Common.Extensions;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;

namespace PeltaLin.MessageCenterModule.Services
{
    class MessageCenterService : IMessageCenterService
    {
        /// <summary>
        /// The list is static, so every instance of the service shares the same registry.
        /// </summary>
        private static List<IMessageComponent> _messageComponents = new List<IMessageComponent>();

        public List<IMessageComponent> Get()
        {
            // ToList returns a new list, so a caller can change the result without touching the
            // registry.
            return _messageComponents.ToList();
        }

        public void Register(IMessageComponent messageComponent)
        {
            if(messageComponent == null)
                return;
            lock (((ICollection)_messageComponents).SyncRoot)
            {
                // Ids are compared with ==. A second component with an equal Id throws, and the
                // registry is left unchanged.
                if (_messageComponents.FirstOrDefault(o => o.Id == messageComponent.Id) != null)
                {
                    throw new ArgumentException(LocalizeExtensions.Localize("重复注册消息组件"));
                }
                _messageComponents.Add(messageComponent);
            }
        }

        public void ClearRegisteredMessageComponent()
        {
            lock (((ICollection)_messageComponents).SyncRoot)
            {
                _messageComponents.Clear();
            }
        }

        public void Notify(Notification notification)
        {
            if(notification == null)
                return;
            var eventArgs = new NotificationReceivedEventArgs(notification);
            NotificationReceivedEvent.Current.RaiseEvent(eventArgs);
            if (eventArgs.Handle)
            {
                // nothing
            }
        }
    }
}
