/*
 * Opens the appointment list window as a single non-modal instance. Show claims a static flag
 * under a lock before building the window. A call made while the flag is set only brings the
 * existing window, or a minimized AppointmentDetailWindow, back to the front. The window's Closed
 * handler and the failure path both clear the flag and the stored window, so a later call can open
 * a new one.
 */
using System;
using System.Windows;

namespace PosTouch.Views.ChildViews.Appointment.AppointmentForBaking.WPF
{
    /// <summary>
    /// 烤房预约列表窗口只允许存在一个实例，连续点击时聚焦已打开窗口。
    /// </summary>
    internal static class AppointmentListWindowLauncher
    {
        private static readonly object SyncState = new object();
        private static bool hasOpenWindow;
        private static AppointmentListWindow currentWindow;

        /// <summary>
        /// 打开预约列表窗口；若窗口已打开则不会创建第二个窗口。
        /// </summary>
        public static void Show(string tagValue = null, Action<AppointmentListWindow> beforeShow = null, Action afterClose = null)
        {
            lock (SyncState)
            {
                if (hasOpenWindow)
                {
                    RestoreCurrentWindow();
                    return;
                }
                // The flag is claimed before the window exists, so a repeated click during
                // construction only restores instead of creating a second window.
                hasOpenWindow = true;
            }

            try
            {
                var window = new AppointmentListWindow(tagValue);
                currentWindow = window;
                // Hooked before beforeShow and Show so the flag is cleared however the window is
                // closed.
                window.Closed += (_, __) =>
                {
                    currentWindow = null;
                    lock (SyncState)
                    {
                        hasOpenWindow = false;
                    }
                    afterClose?.Invoke();
                };
                beforeShow?.Invoke(window);
                ShowNonModal(window);
            }
            catch
            {
                currentWindow = null;
                lock (SyncState)
                {
                    hasOpenWindow = false;
                }
                throw;
            }
        }

        internal static void ShowNonModal(Window window)
        {
            if (window == null)
            {
                return;
            }

            // Topmost brings the window in front for its first show and is cleared in the
            // Render-priority callback after activation, so the window does not stay above others.
            window.Topmost = true;
            window.SetWindowStartupLocationToPrimaryScreenCenter();
            window.Show();
            window.Dispatcher.BeginInvoke(new Action(() =>
            {
                window.Activate();
                window.Topmost = false;
                window.Focus();
            }), System.Windows.Threading.DispatcherPriority.Render);
        }

        private static void RestoreCurrentWindow()
        {
            // A minimized detail window takes priority; when it is restored, the list window is
            // left as it is.
            if (AppointmentDetailWindow.RestoreCurrentMinimizedWindow())
            {
                return;
            }

            var window = currentWindow;
            // There is nothing to restore if no window is stored or the stored one is hidden.
            if (window == null || !window.IsVisible)
            {
                return;
            }

            if (window.WindowState == WindowState.Minimized)
            {
                window.WindowState = WindowState.Normal;
            }

            window.Activate();
            // Toggling Topmost raises the window to the front without leaving it pinned on top.
            window.Topmost = true;
            window.Topmost = false;
        }
    }
}
