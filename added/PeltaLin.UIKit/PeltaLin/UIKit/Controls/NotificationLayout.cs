/*
 * Base class for notification layouts. A concrete layout supplies the Panel that holds the cards
 * and decides in NotifyCore which queued notifications to show. Each card gets a close callback
 * that removes it from the panel. The layout closes the host window itself when the panel is
 * empty, setting IsCompleted first so that the host window allows the close.
 */
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// Arranges notification views inside a NotificationHostWindow. Notify(NotificationService)
    /// pulls queued notifications; Notify(Notification) asks the layout to show the next one.
    /// </summary>
    public abstract class NotificationLayout
    {
        /// <summary>
        /// Stored by the first Notify overload and reused by the second.
        /// </summary>
        private NotificationService _notificationService;

        public abstract Panel HostContainer { get; }

        /// <summary>
        /// True once the layout has closed its window itself; until then the host window refuses
        /// to be closed from outside.
        /// </summary>
        public bool IsCompleted { get; private set; }

        public void Notify(NotificationService notificationService)
        {
            _notificationService = notificationService;
            IsCompleted = false;
            NotifyCore(notificationService);
        }

        public virtual void Notify(Notification notification)
        {
            IsCompleted = false;
            // The notification argument is not passed on; NotifyCore gets the service stored
            // earlier, or null if Notify(NotificationService) was never called.
            NotifyCore(_notificationService);
        }

        protected abstract void NotifyCore(NotificationService notificationService);

        protected NotificationView CreateNotificationView(Notification notification)
        {
            var view = new NotificationView { Notification = notification };
            // The notification's own Style wins; otherwise the application's default
            // NotificationView style is used if one is found. If neither exists, the control keeps
            // its default style.
            if (notification.Style != null)
            {
                view.Style = notification.Style;
            }
            else if (Application.Current?.TryFindResource(DefaultStyle.NotificationView) is Style style)
            {
                view.Style = style;
            }
            view.CloseCallback = CloseNotificationItemView;
            return view;
        }

        protected virtual void CloseNotificationItemView(NotificationView notificationItemView)
        {
            var host = HostContainer;
            if (host != null && host.Children.Contains(notificationItemView))
            {
                // The callback is cleared before the card is removed, so the card cannot close
                // itself through this layout again.
                notificationItemView.CloseCallback = null;
                host.Children.Remove(notificationItemView);
            }
            // A missing panel also counts as empty, so the window still closes.
            if (host == null || host.Children.Count == 0)
            {
                CloseWindow();
            }
        }

        protected void CloseWindow()
        {
            // IsCompleted is set before closing, because the host window refuses to close until it
            // is true.
            IsCompleted = true;
            var host = HostContainer;
            var window = host != null ? Window.GetWindow(host) as NotificationHostWindow : null;
            window?.InternalCloseWindow();
        }
    }
}
