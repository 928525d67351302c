/*
 * Declares the notification-received event, shared through one eagerly created instance, and its
 * argument, which requires a notification and has a Handle flag that listeners can set.
 */
using PeltaLin.Domain.Objects;
using System;

namespace PeltaLin.Domain.Events
{
    /// <summary>
    /// 消息接收事件
    /// </summary>
    public class NotificationReceivedEvent : BaseEvent<NotificationReceivedEventArgs>
    {
        /// <summary>
        /// 全局实例
        /// </summary>
        public static readonly NotificationReceivedEvent Current = new NotificationReceivedEvent();
    }

    public class NotificationReceivedEventArgs
    {
        /// <summary>
        /// 消息体
        /// </summary>
        public Notification Notification { get; private set; } 

        /// <summary>
        /// 是否已处理
        /// <remarks>
        /// 若所有监听该事件的插件和集成模块都未处理，PeltaLin 会作出默认响应。处理过程务必确认处理顺序及 PeltaLin 还的默认响应处理
        /// </remarks>
        /// </summary>
        public bool Handle { get; set; }

        public NotificationReceivedEventArgs(Notification notification)
        {
            // A null notification throws ArgumentNullException, so every argument built here
            // carries a notification.
            if (notification == null)
            { throw new ArgumentNullException("notification"); }

            this.Notification = notification;
            // Handle starts false, so an argument that no listener changes reads as unhandled.
            this.Handle = false;
        }
    }
}
