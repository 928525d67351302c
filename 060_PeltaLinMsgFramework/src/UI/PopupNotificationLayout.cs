using PeltaLin.UIKit.Controls;
using System;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace PeltaLin.MsgFramework.UI
{
    /// <summary>
    /// 专用于显示消息通知的布局，继承自NotificationLayout以复用容器管理
    /// </summary>
    internal class PopupNotificationLayout : NotificationLayout
    {
        /// <summary>
        /// Exposed as HostContainer; every notification view is added to this panel.
        /// </summary>
        private Grid? _hostContainer = new Grid();

        private Notification _notification;

        public override Panel? HostContainer => _hostContainer;

        /// <summary>
        /// Stores the notification before NotifyCore runs, because NotifyCore reads this field
        /// rather than a parameter.
        /// </summary>
        public override void Notify(Notification notification)
        {
            if (notification == null)
                throw new ArgumentNullException(nameof(notification));
            _notification = notification;
            NotifyCore(null);
        }

        /// <summary>
        /// Ignores notificationService and builds a view from the last notification passed to
        /// Notify. Each call appends another view, and none are removed here.
        /// </summary>
        protected override void NotifyCore(NotificationService? notificationService = null)
        {
            // 创建单个通知项
            var itemView = CreateNotificationItemView(_notification);
            // 添加到容器
            _hostContainer.Children.Add(itemView);
        }

        private NotificationView CreateNotificationItemView(Notification notification)
        {
            var view = base.CreateNotificationView(notification);
            return view;
        }
    }
}
