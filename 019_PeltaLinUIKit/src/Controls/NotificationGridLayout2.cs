/*
 * Shows every queued notification at once in a shared grid. NotifyCore drains the service in a
 * loop, adding a view for each notification or opening a web page window for those flagged to use
 * one. The window closes when the queue is already empty at the start of a call, or when closing a
 * view leaves the grid with no children. Unlike NotificationGridLayout1, it applies no taskbar
 * offset and does not wait for the grid to empty before adding views.
 */
using PeltaLin.UIKit.Common;
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit.Util;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.UIKit.Controls
{
    internal class NotificationGridLayout2 : NotificationLayout
    {
        private Grid _hostContainer = new Grid();

        public override Panel HostContainer
        {
            get
            {
                return _hostContainer;
            }
        }

        protected override void NotifyCore(NotificationService notificationService)
        {
            Notification notification = notificationService?.GetNotification();
            if (notification == null)
            {
                CloseWindow();
            }
            else
            {
                // The loop pulls until the service returns null, so a single call shows everything
                // that is queued.
                do
                {
                    if (notification.UseH5MessageWindow)
                    {
                        // After the web window opens, the loop goes on to the next notification.
                        // If only web windows were queued, the grid stays empty and this path does
                        // not close the window.
                        WebViewWindow.OpenBrowserWithoutOwner(notification.WebPageInfo, NotificationService.GetWithWindowHandle().GetValueOrDefault(), notification.StartupLocation);
                    }
                    else
                    {
                        NotificationView notificationItemView = CreateNotificationItemView(notification);
                        if (notificationItemView != null)
                        {
                            _hostContainer.Children.Add(notificationItemView);
                        }
                        else
                        {
                            throw new Exception();
                        }
                    }

                    notification = notificationService?.GetNotification();
                } while (notification != null);
            }
        }

        /// <summary>
        /// Returns the base layout's view as it is, with no taskbar offset.
        /// </summary>
        private NotificationView CreateNotificationItemView(Notification notification)
        {
            var notificationItemView = CreateNotificationView(notification);
            return notificationItemView;
        }

        protected override void CloseNotificationItemView(NotificationView notificationItemView)
        {
            if (notificationItemView == null)
            {
                throw new ArgumentNullException("notificationItemView");
            }

            // The view is removed only if it is still in the grid, so closing the same view twice
            // changes nothing except re-running the empty check.
            if (_hostContainer.Children.Contains(notificationItemView))
            {
                notificationItemView.CloseCallback = null;
                _hostContainer.Children.Remove(notificationItemView);
            }

            //检查是否执行通知窗口的关闭
            if (!_hostContainer.Children.Any())
            {
                CloseWindow();
            }
        }
    }
}
