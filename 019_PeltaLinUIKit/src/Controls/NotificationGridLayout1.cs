/*
 * Shows notifications one at a time in a single grid. NotifyCore adds a view for the next queued
 * notification only while the grid is empty, and closes the window when the service has nothing
 * left. Closing a view removes it and passes its notification back to the base layout's Notify.
 * Notifications flagged for a web page window open in a separate browser window and leave the grid
 * empty. Views are shifted by the taskbar's size when the taskbar sits on the right or at the
 * bottom of the primary screen.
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
    internal class NotificationGridLayout1 : NotificationLayout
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
            // While a view is shown, further requests are ignored and queued notifications wait
            // until it closes.
            if (_hostContainer.Children.Any())
            {
                return;
            }

            Notification notification = notificationService?.GetNotification();
            if (notification != null)
            {
                // The web window does not take the grid slot, so the next notification is pulled
                // only on a later call.
                if (notification.UseH5MessageWindow)
                {
                    WebViewWindow.OpenBrowserWithoutOwner(notification.WebPageInfo, NotificationService.GetWithWindowHandle().GetValueOrDefault(), notification.StartupLocation);
                    return;
                }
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
            else
            {
                // No queued notification is left, so the host window is closed.
                CloseWindow();
            }
        }

        private NotificationView CreateNotificationItemView(Notification notification)
        {
            var notificationItemView = CreateNotificationView(notification);

            //支持各种位置的任务栏

            if (Screen.PrimaryScreen.GetTaskBarLocation() == TaskBarLocation.Right)
            {
                // For example, a screen 1920 wide with a work area 1860 wide gives an OffsetX of
                // -60, the width of a taskbar on the right edge.
                notificationItemView.OffsetX = -(SystemParameters.PrimaryScreenWidth - SystemParameters.WorkArea.Width);
            }
            if (Screen.PrimaryScreen.GetTaskBarLocation() == TaskBarLocation.Bottom)
            {
                // Likewise for the bottom: a screen height of 1080 and a work area of 1040 give an
                // OffsetY of -40.
                notificationItemView.OffsetY = -(SystemParameters.PrimaryScreenHeight - SystemParameters.WorkArea.Height);
            }

            return notificationItemView;
        }

        /// <summary>
        /// A null view throws. CloseCallback is cleared before the view is removed, and Notify runs
        /// even when the view was no longer in the grid.
        /// </summary>
        protected override void CloseNotificationItemView(NotificationView notificationItemView)
        {
            if (notificationItemView == null)
            {
                throw new ArgumentNullException("notificationItemView");
            }

            if (_hostContainer.Children.Contains(notificationItemView))
            {
                notificationItemView.CloseCallback = null;
                _hostContainer.Children.Remove(notificationItemView);
            }

            Notify(notificationItemView.Notification);
        }
    }
}
