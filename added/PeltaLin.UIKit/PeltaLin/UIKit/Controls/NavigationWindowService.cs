using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using PeltaLin.UIKit.ShortcutKey;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// Shows a WindowPage in its own window: the page's title, start location and shortcut keys
    /// are applied, and its closing hooks are called.
    /// </summary>
    public static class NavigationWindowService
    {
        /// <summary>
        /// Shows the page modally over the owner and returns when its window has closed.
        /// </summary>
        public static bool? ShowDialogWindow(WindowPage page, IWindowOwnerService owner, out INavigationWindowService navigationWindowService)
        {
            if (page == null)
            {
                throw new ArgumentNullException(nameof(page));
            }
            var window = CreateWindow(page, owner == null ? (Action<Window>)null : w => w.SetOwner(owner));
            navigationWindowService = page.NavigationWindowService;
            return window.ShowDialog();
        }

        /// <summary>
        /// Shows the page modally; setWindowOwnerCallback (when given) sets the owner of the
        /// window before it opens.
        /// </summary>
        public static bool? ShowDialogWindow(WindowPage page, Action<Window> setWindowOwnerCallback)
        {
            if (page == null)
            {
                throw new ArgumentNullException(nameof(page));
            }
            return CreateWindow(page, setWindowOwnerCallback).ShowDialog();
        }

        private static WindowEx CreateWindow(WindowPage page, Action<Window> setWindowOwnerCallback)
        {
            var frame = new Frame { NavigationUIVisibility = NavigationUIVisibility.Hidden, Focusable = false };
            frame.Navigate(page);
            var window = new WindowEx
            {
                Content = frame,
                Title = page.Title,
                SizeToContent = SizeToContent.WidthAndHeight,
                ShowInTaskbar = false
            };
            setWindowOwnerCallback?.Invoke(window);
            window.WindowStartupLocation = window.Owner != null || window.GetOwnerHandle() != IntPtr.Zero
                ? page.WindowStartupLocation
                : WindowStartupLocation.CenterScreen;

            var service = new WindowService(window, page);
            page.NavigationWindowService = service;

            window.Loaded += (s, e) =>
            {
                var keys = page.GetWindowShortcutKeys();
                if (keys == null)
                    return;
                foreach (var key in keys)
                {
                    window.AddShortcutKeyPreview(key);
                }
            };
            window.Closing += (s, e) =>
            {
                bool cancel = e.Cancel;
                page.OnWindowClosing(ref cancel);
                e.Cancel = cancel;
            };
            window.Closed += (s, e) =>
            {
                service.IsWindowClosed = true;
                page.OnWindowClosed();
                page.NavigationWindowService = null;
            };
            return window;
        }

        private sealed class WindowService : INavigationWindowService
        {
            private readonly WindowPage _page;

            public WindowService(Window window, WindowPage page)
            {
                CurrentWindow = window;
                _page = page;
            }

            public INavigationRegionService GetNavigationRegionService(string regionName)
            {
                return _page.GetNavigationRegionService(regionName);
            }

            public Window CurrentWindow { get; }

            public bool IsWindowClosed { get; internal set; }

            public void CloseWindow()
            {
                if (!IsWindowClosed)
                {
                    CurrentWindow.Close();
                }
            }
        }
    }
}
