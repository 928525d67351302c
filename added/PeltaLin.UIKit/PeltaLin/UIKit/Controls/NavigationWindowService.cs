/*
 * Shows a WindowPage as a modal dialog: every ShowDialogWindow overload first turns its owner (a
 * Window, a native handle or an IWindowOwnerService) into a callback that sets the owner, and
 * CreateWindow then hosts the page in a hidden-chrome Frame inside a WindowEx. CreateWindow gives
 * the page a WindowService before the window is shown, and hooks Loaded, Closing and Closed to
 * apply shortcut keys, let the page veto closing and detach the service afterwards. The
 * WindowService follows the Frame's navigation so that its current page always carries the
 * service. It can also open owned child dialogs, which go back through CreateWindow.
 */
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
            // A null owner gives a null callback, so the window has no owner and CreateWindow
            // centres it on the screen.
            var window = CreateWindow(page, owner == null ? (Action<Window>)null : w => w.SetOwner(owner));
            // This is read after CreateWindow, because that call assigns the service. It is also
            // read before ShowDialog, because the Closed handler sets the page's service back to
            // null. The caller therefore gets the service even after the window has closed, and
            // can check IsWindowClosed on it.
            navigationWindowService = page.NavigationWindowService;
            // ShowDialog blocks until the window closes and returns its DialogResult.
            return window.ShowDialog();
        }

        /// <summary>
        /// Shows the page modally without an owner, centred on the screen.
        /// </summary>
        public static bool? ShowDialogWindow(WindowPage page)
        {
            return ShowDialogWindow(page, (IWindowOwnerService)null, out _);
        }

        public static bool? ShowDialogWindow(WindowPage page, IWindowOwnerService owner)
        {
            return ShowDialogWindow(page, owner, out _);
        }

        public static bool? ShowDialogWindow(WindowPage page, Window owner)
        {
            return ShowDialogWindow(page, owner, out _);
        }

        public static bool? ShowDialogWindow(WindowPage page, Window owner, out INavigationWindowService navigationWindowService)
        {
            // A Window owner is wrapped in BaseWindowOwner, so it takes the same
            // IWindowOwnerService path as the other overloads.
            return ShowDialogWindow(page, owner == null ? null : new BaseWindowOwner(owner), out navigationWindowService);
        }

        /// <summary>
        /// Shows the page modally over the window behind ownerHandle (no owner when it is zero).
        /// </summary>
        public static bool? ShowDialogWindow(WindowPage page, IntPtr ownerHandle)
        {
            return ShowDialogWindow(page, ownerHandle, out _);
        }

        public static bool? ShowDialogWindow(WindowPage page, IntPtr ownerHandle, out INavigationWindowService navigationWindowService)
        {
            // IntPtr.Zero is taken to mean no owner rather than being wrapped, which leads to the
            // CenterScreen start location.
            return ShowDialogWindow(page, ownerHandle == IntPtr.Zero ? null : new BaseWindowOwner(ownerHandle), out navigationWindowService);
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
            // Unlike the owner overloads, this one hands out no service; callers can still read
            // page.NavigationWindowService while the window is open.
            return CreateWindow(page, setWindowOwnerCallback).ShowDialog();
        }

        private static WindowEx CreateWindow(WindowPage page, Action<Window> setWindowOwnerCallback)
        {
            // Hidden navigation UI keeps the Frame's back and forward bar out of the dialog, and a
            // non-focusable Frame adds no focus stop of its own.
            var frame = new Frame { NavigationUIVisibility = NavigationUIVisibility.Hidden, Focusable = false };
            frame.Navigate(page);
            var window = new WindowEx
            {
                Content = frame,
                Title = page.Title,
                SizeToContent = SizeToContent.WidthAndHeight,
                ShowInTaskbar = false
            };
            // The owner must be set before the start location is chosen, because that choice
            // depends on whether an owner exists.
            setWindowOwnerCallback?.Invoke(window);
            // The page's own location is used only when an owner exists. For example, a page
            // asking for CenterOwner that is shown without an owner and with a zero handle still
            // opens CenterScreen.
            window.WindowStartupLocation = window.Owner != null || window.GetOwnerHandle() != IntPtr.Zero
                ? page.WindowStartupLocation
                : WindowStartupLocation.CenterScreen;
            window.WindowState = page.WindowState;

            // The service is attached before the window is shown, so the page can already use it
            // while it loads.
            var service = new WindowService(window, frame, page);
            page.NavigationWindowService = service;

            // Shortcut keys are read when the window loads and added as preview keys to this
            // window only; a null list adds none.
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
            // The page starts from the current Cancel value, so a cancel set by an earlier handler
            // stays unless the page clears it.
            window.Closing += (s, e) =>
            {
                bool cancel = e.Cancel;
                page.OnWindowClosing(ref cancel);
                e.Cancel = cancel;
            };
            // This is the page passed to CreateWindow. After Navigate it may no longer be the page
            // shown, but it is the one that gets OnWindowClosed and loses its service.
            window.Closed += (s, e) =>
            {
                // Closed is set first, so CloseWindow becomes a no-op and IsWindowClosed reports
                // true even inside OnWindowClosed.
                service.Closed = true;
                page.OnWindowClosed();
                page.NavigationWindowService = null;
            };
            return window;
        }

        /// <summary>
        /// Per-window service shared by every page shown in this window's Frame.
        /// </summary>
        private sealed class WindowService : INavigationWindowService
        {
            private readonly Frame _frame;
            /// <summary>
            /// Tracks the page currently shown, not just the first one, so region lookups go to the
            /// visible page.
            /// </summary>
            private WindowPage _page;

            public WindowService(Window window, Frame frame, WindowPage page)
            {
                CurrentWindow = window;
                _frame = frame;
                _page = page;
                // Runs for every completed navigation, including GoBack, so a page returned to
                // from history gets this service again.
                _frame.Navigated += (s, e) =>
                {
                    if (e.Content is WindowPage shown)
                    {
                        _page = shown;
                        shown.NavigationWindowService = this;
                    }
                };
            }

            public INavigationRegionService GetNavigationRegionService(string regionName)
            {
                return _page.GetNavigationRegionService(regionName);
            }

            public Window CurrentWindow { get; }

            internal bool Closed { get; set; }

            public bool IsWindowClosed()
            {
                return Closed;
            }

            /// <summary>
            /// After the window has closed this does nothing, so calling it twice is harmless.
            /// </summary>
            public void CloseWindow()
            {
                if (!Closed)
                {
                    CurrentWindow.Close();
                }
            }

            public void Navigate(WindowPage page)
            {
                if (page == null)
                {
                    throw new ArgumentNullException(nameof(page));
                }
                // The service is set before navigating so the page has it while it loads; the
                // Navigated handler sets it again once navigation completes.
                page.NavigationWindowService = this;
                _frame.Navigate(page);
            }

            public void GoBack()
            {
                // Without back history this does nothing rather than throwing.
                if (_frame.CanGoBack)
                {
                    _frame.GoBack();
                }
            }

            public MessageBoxResult ShowMessageBox(string message, string caption, MessageBoxButton button = MessageBoxButton.OK)
            {
                // Passing CurrentWindow as the owner keeps the message box modal over this window.
                return MessageBox.Show(CurrentWindow, message, caption, button);
            }

            public bool? ShowChildWindow(WindowPage page, bool isMaskEnabled = false)
            {
                return ShowChildWindow(page, isMaskEnabled, out _);
            }

            public bool? ShowChildWindow(WindowPage page, bool isMaskEnabled, out INavigationWindowService childWindowService)
            {
                if (page == null)
                {
                    throw new ArgumentNullException(nameof(page));
                }
                // The mask applies only when the current window is a WindowEx, which is always
                // true for windows made by CreateWindow.
                var maskWindow = isMaskEnabled ? CurrentWindow as WindowEx : null;
                // The previous mask state is remembered so that it can be restored. For example,
                // if this window is already masked by an outer dialog, wasMasked is true and the
                // mask stays on when this child closes.
                var wasMasked = maskWindow != null && maskWindow.IsMaskEnabled;
                if (maskWindow != null)
                {
                    maskWindow.IsMaskEnabled = true;
                }
                try
                {
                    // The child is owned by this window, so it opens at the page's requested start
                    // location rather than CenterScreen.
                    var window = CreateWindow(page, w => w.Owner = CurrentWindow);
                    childWindowService = page.NavigationWindowService;
                    return window.ShowDialog();
                }
                finally
                {
                    if (maskWindow != null)
                    {
                        // This runs in finally, so the mask is restored even if creating or
                        // showing the child throws.
                        maskWindow.IsMaskEnabled = wasMasked;
                    }
                }
            }

            /// <summary>
            /// These interface members call the static service, so the dialog is not owned by this
            /// window unless an owner is passed in.
            /// </summary>
            bool? INavigationWindowService.ShowDialogWindow(WindowPage page)
            {
                return NavigationWindowService.ShowDialogWindow(page);
            }

            bool? INavigationWindowService.ShowDialogWindow(WindowPage page, IntPtr ownerHandle)
            {
                return NavigationWindowService.ShowDialogWindow(page, ownerHandle);
            }

            bool? INavigationWindowService.ShowDialogWindow(WindowPage page, Window owner, out INavigationWindowService navigationWindowService)
            {
                return NavigationWindowService.ShowDialogWindow(page, owner, out navigationWindowService);
            }

            public bool? ShowMaskModalWindow(WindowPage page)
            {
                return ShowChildWindow(page, true);
            }
        }
    }
}
