using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;
using PeltaLin.UIKit.Common;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// Queues desktop notifications and shows them in one NotificationHostWindow on the
    /// application's UI thread; the host window's layout pulls them with GetNotification.
    /// </summary>
    public class NotificationService
    {
        private static readonly NotificationService _instance = new NotificationService();
        private static NotificationHostWindow _hostWindow;
        private static NotificationWindowMonitor _windowMonitor;
        private static DispatcherTimer _autoStartTimer;

        private readonly Queue<Notification> _notifications = new Queue<Notification>();
        private readonly object _syncRoot = new object();

        /// <summary>
        /// Takes the next queued notification, or null when the queue is empty.
        /// </summary>
        public Notification GetNotification()
        {
            lock (_syncRoot)
            {
                return _notifications.Count > 0 ? _notifications.Dequeue() : null;
            }
        }

        /// <summary>
        /// Queues the notification unless the registered INotificationFilter refuses it, then shows
        /// the host window.
        /// </summary>
        public static void Notify(Notification notification)
        {
            if (notification == null)
            {
                throw new ArgumentNullException(nameof(notification));
            }
            var filter = PeltaLin.Core.InstanceFactory.Current.GetInstance<INotificationFilter>(null, true);
            if (filter != null && !filter.EnableShowNotify(notification))
            {
                return;
            }
            lock (_instance._syncRoot)
            {
                _instance._notifications.Enqueue(notification);
            }
            PeltalinApplication.Invoke(ShowHostWindow);
        }

        /// <summary>
        /// Handle of the window notifications belong to: the application's main window.
        /// </summary>
        public static IntPtr? GetWithWindowHandle()
        {
            IntPtr? handle = null;
            PeltalinApplication.Invoke(() =>
            {
                var mainWindow = Application.Current?.MainWindow;
                if (mainWindow != null)
                {
                    handle = new WindowInteropHelper(mainWindow).Handle;
                }
            });
            return handle;
        }

        /// <summary>
        /// Hides the notifications while a modal window disables the main window, and shows them
        /// again once the main window is enabled.
        /// </summary>
        public static void HiddenAndAutoStart()
        {
            PeltalinApplication.Invoke(() =>
            {
                if (_hostWindow == null)
                    return;
                _hostWindow.Hide();
                if (_autoStartTimer == null)
                {
                    _autoStartTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
                    _autoStartTimer.Tick += (s, e) =>
                    {
                        var owner = _windowMonitor != null ? _windowMonitor.OwnerHandle : IntPtr.Zero;
                        if (owner != IntPtr.Zero && !NativeMethods.IsWindowEnabled(owner))
                            return;
                        _autoStartTimer.Stop();
                        _hostWindow?.ShowOnTop();
                    };
                }
                _autoStartTimer.Start();
            });
        }

        /// <summary>
        /// Drops queued notifications and closes the host window when the application exits.
        /// </summary>
        public static void ApplicationExit()
        {
            lock (_instance._syncRoot)
            {
                _instance._notifications.Clear();
            }
            _autoStartTimer?.Stop();
            var window = _hostWindow;
            _hostWindow = null;
            window?.InternalCloseWindow();
        }

        private static void ShowHostWindow()
        {
            if (_hostWindow == null)
            {
                var window = new NotificationHostWindow();
                window.Closed += (s, e) =>
                {
                    if (_hostWindow == s)
                        _hostWindow = null;
                };
                _hostWindow = window;
            }
            if (_windowMonitor == null)
            {
                _windowMonitor = new NotificationWindowMonitor();
            }
            var mainWindow = Application.Current?.MainWindow;
            if (mainWindow != null && mainWindow != _hostWindow)
            {
                _windowMonitor.OwnerHandle = new WindowInteropHelper(mainWindow).Handle;
            }
            _hostWindow.ShowOnTop();
            _hostWindow.Notify(_instance);
        }
    }
}
