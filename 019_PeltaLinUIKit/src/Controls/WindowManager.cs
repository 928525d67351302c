/*
 * Creates the top-level windows that host UI content, and raises static events when a window is
 * shown or closed. GetWindowEx wraps an element in a new WindowEx. GetNavigationWindow picks a
 * transparent or opaque ManagedNavigationWindow using the page's
 * WindowBackgroundTransparentEnabled flag and navigates it to the content. Each overload family
 * turns an owner handle or owner Window into one callback. Three sets track idle and activated
 * windows for reuse, and every method that updates them returns early while WindowCacheEnabled is
 * false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Threading;
using System.Windows.Forms;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// Holds either a WPF Window or a Windows Forms Form. Each constructor sets only one of them,
    /// so the other property stays null and handlers must check which one is present.
    /// </summary>
    internal class WindowShownEventArgs : EventArgs
    { 
        public Window Window { get; }

        public System.Windows.Forms.Form Form { get; }

        public WindowShownEventArgs(System.Windows.Forms.Form form)
        {
            if (form == null)
            {
                throw new ArgumentNullException(nameof(form));
            }

            Form = form;
        }

        public WindowShownEventArgs(Window window)
        {
            if (window == null)
            {
                throw new ArgumentNullException(nameof(window));
            }

            Window = window;
        }
    }

    internal class WindowManager
    {
        /// <summary>
        ///     Numbers of windows haven't been in activate state removed by Window Manager
        ///     if this value is exceeded.
        /// </summary>
        const int IDLE_WINDOW_QUANTITY_LIMIT = 5;

        /// <summary>
        /// Declared static, so it is shared by every manager instance. It is raised with a null
        /// sender, so the window reaches handlers only through the event arguments.
        /// </summary>
        public static event EventHandler<WindowShownEventArgs> WindowShown;

        /// <summary>
        /// A null form is dropped here, because the WindowShownEventArgs constructor would throw
        /// ArgumentNullException for it.
        /// </summary>
        internal static void RaiseWindowShown(System.Windows.Forms.Form form)
        {
            if (form == null)
            {
                return;
            }
            if (WindowShown != null)
            {
                WindowShown(null, new WindowShownEventArgs(form));
            }
        }

        internal static void RaiseWindowShown(Window window)
        {
            if (window == null)
            {
                return;
            }
            if (WindowShown != null)
            {
                WindowShown(null, new WindowShownEventArgs(window));
            }
        }

        public static event EventHandler<WindowClosedEventArgs> WindowClosed;

        internal static void RaiseWindowClosed(IntPtr windowHandle)
        {
            if (WindowClosed != null)
            {
                WindowClosed(null, new WindowClosedEventArgs(windowHandle));
            }
        }

        public WindowEx GetWindowEx(UIElement content, IntPtr ownerWindowHandle)
        {
            return GetWindowEx(content, win => win.SetOwner(ownerWindowHandle));
        }

        public WindowEx GetWindowEx(UIElement content, Window owner)
        {
            return GetWindowEx(content, win => win.Owner = owner);
        }

        /// <summary>
        /// Page content throws NotSupportedException and Window content throws ArgumentException.
        /// The owner callback runs before Content is assigned, and passing a null callback skips
        /// owner setup.
        /// </summary>
        public WindowEx GetWindowEx(UIElement content, Action<Window> setWindowOwnerCallback)
        {
            if (content is Page)
            {
                throw new NotSupportedException();
            }

            if (content is Window)
            {
                throw new ArgumentException();
            }

            var windowEx = new WindowEx();
            if (setWindowOwnerCallback != null)
            {
                setWindowOwnerCallback(windowEx);
            }
            windowEx.Content = content;
            return windowEx;
        }

        /// <summary>
        /// A request reuses only a window from the set that matches the page's transparency flag.
        /// Which set a window joins is decided by its AllowsTransparency value.
        /// </summary>
        HashSet<ManagedNavigationWindow> _idleTransparentWindows = new HashSet<ManagedNavigationWindow>();
        HashSet<ManagedNavigationWindow> _idleNonTransparentWindows = new HashSet<ManagedNavigationWindow>();
        HashSet<ManagedNavigationWindow> _activatedWindows = new HashSet<ManagedNavigationWindow>();

        /// <summary>
        /// While this is false, GetNavigationWindow builds a new window with KeepAlive off on every
        /// call, and MarkAsIdle, MarkAsActivated and RemoveWindowRecord return at once.
        /// </summary>
        bool WindowCacheEnabled = false;

        public ManagedNavigationWindow GetNavigationWindow(UIElement content, IntPtr ownerWindowHandle)
        {
            return GetNavigationWindow(content, win => win.SetOwner(ownerWindowHandle));
        }

        public ManagedNavigationWindow GetNavigationWindow(UIElement content, Window owner)
        {
            return GetNavigationWindow(content, win => win.Owner = owner);
        }

        public ManagedNavigationWindow GetNavigationWindow(UIElement content, Action<Window> setWindowOwnerCallback)
        {
            if (content == null)
            {
                throw new ArgumentNullException();
            }

            ManagedNavigationWindow navWindow = null;
            // Content that is not a WindowPage casts to null and takes the opaque branch. For
            // example, a WindowPage with WindowBackgroundTransparentEnabled set to true gets a
            // window constructed with true.
            var page = content as WindowPage;

            if (page != null && page.WindowBackgroundTransparentEnabled)
            {
                if (WindowCacheEnabled)
                {
                    // Find idle window
                    if (_idleTransparentWindows.Any())
                    {
                        // First() only reads the set. The window stays in the idle set until
                        // MarkAsActivated or RemoveWindowRecord is called for it.
                        navWindow = _idleTransparentWindows.First();
                    }
                    else
                    {
                        navWindow = new ManagedNavigationWindow(this, true);
                    }
                }
                else
                {
                    navWindow = new ManagedNavigationWindow(this, true) { KeepAlive = false };
                }
            }
            else
            {
                if (WindowCacheEnabled)
                {
                    if (_idleNonTransparentWindows.Any())
                    {
                        navWindow = _idleNonTransparentWindows.First();
                    }
                    else
                    {
                        navWindow = new ManagedNavigationWindow(this, false);
                    }
                }
                else
                {
                    navWindow = new ManagedNavigationWindow(this, false) { KeepAlive = false };
                }
            }

            if (setWindowOwnerCallback != null)
            {
                setWindowOwnerCallback(navWindow);
            }
            navWindow.Navigate(content);
            // The automation id is the content's runtime type name without its namespace, so
            // windows showing the same content type share an id.
            AutomationProperties.SetAutomationId(navWindow, content.GetType().Name);

            return navWindow;
        }

        internal void MarkAsIdle(ManagedNavigationWindow window)
        {
            if (!WindowCacheEnabled)
            {
                return; // Bypass cache operations.
            }

            if (window == null)
            {
                return;
            }

            if (window.AllowsTransparency)
            {
                // The limit is checked before adding, so up to six idle windows are kept. With 5
                // in the set, 5 > 5 is false and the window is added, making 6. The next window
                // finds 6 > 5 and is force-closed instead of cached.
                if (_idleTransparentWindows.Count > IDLE_WINDOW_QUANTITY_LIMIT)
                {
                    window.InternalForceClose();
                }
                else
                {
                    _idleTransparentWindows.Add(window);
                }
            }
            else
            {
                if (_idleNonTransparentWindows.Count > IDLE_WINDOW_QUANTITY_LIMIT)
                {
                    window.InternalForceClose();
                }
                else
                {
                    _idleNonTransparentWindows.Add(window);
                }
            }

            // This runs after either branch, so a window that was force-closed also leaves the
            // activated set.
            _activatedWindows.Remove(window);
        }

        internal void MarkAsActivated(ManagedNavigationWindow window)
        {
            if (!WindowCacheEnabled)
            {
                return; // Bypass cache operations.
            }

            if (window == null)
            {
                return;
            }

            if (window.AllowsTransparency)
            {
                _idleTransparentWindows.Remove(window);
            }
            else
            {
                _idleNonTransparentWindows.Remove(window);
            }

            // A HashSet ignores duplicates, so marking the same window twice leaves one record.
            _activatedWindows.Add(window);
        }

        internal void RemoveWindowRecord(ManagedNavigationWindow window)
        {
            if (!WindowCacheEnabled)
            {
                return; // Bypass cache operations.
            }

            if (window == null)
            {
                return;
            }

            // Removes the window from all three sets without checking its transparency; Remove on
            // a set that lacks the window does nothing.
            _idleTransparentWindows.Remove(window);
            _idleNonTransparentWindows.Remove(window);
            _activatedWindows.Remove(window);
        }
    }
}
