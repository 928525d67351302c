/*
 * Tracks which window of an application is active. At start it hooks Deactivated on the already
 * active window, or Activated on every admitted window if none is active. An activation swaps that
 * window from Activated to Deactivated, and a deactivation puts Activated back on all admitted
 * windows. LastActiveWindow and ActiveWindowChanged report each change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// Follows the active WPF window of an application the way FormMonitor follows forms: hooks
    /// Activated on candidate windows and Deactivated only on the window holding focus.
    /// </summary>
    internal class WindowMonitor
    {
        private readonly Application _application;
        /// <summary>
        /// When null, every window of the application is admitted.
        /// </summary>
        private readonly Predicate<Window> _windowFilter;

        public WindowMonitor(Application application, Predicate<Window> windowFilter = null)
        {
            _application = application;
            _windowFilter = windowFilter;
            InitializeActivation();
        }

        public Window LastActiveWindow { get; private set; }

        public event EventHandler<ActiveWindowChangedEventArgs> ActiveWindowChanged;
        internal Action OnWindowDeactivatedCallback { get; set; }

        /// <summary>
        /// Runs after focus leaves the tracked window. Windows opened since the last pass are
        /// picked up here too.
        /// </summary>
        internal void OnWindowDeactivated()
        {
            foreach (var window in GetAvailableWindows())
            {
                window.Deactivated -= WindowDeactivatedHandler;
                // Removing before adding keeps a window from getting the handler twice.
                window.Activated -= WindowActivatedHandler;
                window.Activated += WindowActivatedHandler;
            }
        }

        private void InitializeActivation()
        {
            var windows = GetAvailableWindows();
            var activeWindow = windows.FirstOrDefault(o => o.IsActive);
            if (activeWindow == null)
            {
                foreach (var window in windows)
                {
                    window.Activated -= WindowActivatedHandler;
                    window.Activated += WindowActivatedHandler;
                }
            }
            else
            {
                activeWindow.Deactivated -= WindowDeactivatedHandler;
                activeWindow.Deactivated += WindowDeactivatedHandler;
                UpdateActiveWindow(activeWindow);
            }
        }

        private void WindowActivatedHandler(object sender, EventArgs e)
        {
            var window = (Window)sender;
            // Unhooked so that only one activation per window is seen until the next deactivation.
            window.Activated -= WindowActivatedHandler;
            window.Deactivated -= WindowDeactivatedHandler;
            window.Deactivated += WindowDeactivatedHandler;
            UpdateActiveWindow(window);
        }

        private void WindowDeactivatedHandler(object sender, EventArgs e)
        {
            // The hooks are re-armed before the callback runs.
            OnWindowDeactivated();
            OnWindowDeactivatedCallback?.Invoke();
        }

        private void UpdateActiveWindow(Window window)
        {
            // Reactivating the same window raises nothing.
            if (!Equals(window, LastActiveWindow))
            {
                try
                {
                    ActiveWindowChanged?.Invoke(this, new ActiveWindowChangedEventArgs(LastActiveWindow, window));
                }
                finally
                {
                    // Set in finally, so the window is recorded even when a subscriber throws. The
                    // event gets the old LastActiveWindow and the new window.
                    LastActiveWindow = window;
                }
            }
        }

        private IList<Window> GetAvailableWindows()
        {
            // With no application there are no windows, so nothing is watched.
            if (_application == null)
                return new List<Window>();
            return _application.Windows.OfType<Window>()
                .Where(w => _windowFilter == null || _windowFilter(w))
                .ToList();
        }
    }
}
