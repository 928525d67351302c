/*
 * Wraps a WPF window of type TWindow behind IWindowService so it can be registered by id and then
 * shown, owned, activated or closed through WindowServiceManager. The window is created when the
 * service is constructed, held only through a weak reference, and watched through its Closed
 * event. GetWindow returns null once the window is closed or collected, and every operation then
 * does nothing or returns null or false. Ownership is set through the owner service's SetOwned, so
 * WPF and WinForms owners are both handled.
 */
using System;
using System.Windows;
using System.Windows.Forms;

namespace PeltaLin.Core
{
    public class WindowService<TWindow> : IWindowService where TWindow : Window, new()
    {
        object windowId;
        /// <summary>
        /// Field initializers run before the constructor body, so the window already exists when
        /// the constructor subscribes to Closed. Only a weak reference is held here.
        /// </summary>
        WeakReference windowReference = new WeakReference(new TWindow());
        /// <summary>
        /// Set by the Closed handler and never reset, so a closed service stays dead.
        /// </summary>
        bool windowClosed;

        public WindowService(object id)
        {
            windowId = id;
            // The handler lets GetWindow report the window as gone as soon as it closes, before it
            // is collected.
            TWindow window = GetWindow();
            if (window != null)
                window.Closed += OnWindowClosed;
        }

        void OnWindowClosed(object sender, EventArgs e)
        {
            windowClosed = true;
        }

        /// <summary>
        /// Constructs and registers in one step; registering also prunes services that are no
        /// longer alive.
        /// </summary>
        public static WindowService<TWindow> Create(object id)
        {
            WindowService<TWindow> windowService = new WindowService<TWindow>(id);
            WindowServiceManager.Current.SetWindowService(windowService);
            return windowService;
        }

        /// <summary>
        /// Returns null when no alive service is registered under id or when that service wraps a
        /// different window type.
        /// </summary>
        public static WindowService<TWindow> GetCurrent(object id)
        {
            return WindowServiceManager.Current.GetWindowService(id) as WindowService<TWindow>;
        }

        public object GetWindowId()
        {
            return windowId;
        }

        TWindow GetWindow()
        {
            // A closed WPF window cannot be shown again, so it counts as gone.
            if (windowClosed)
                return null;
            return windowReference.Target as TWindow;
        }

        public void SetDataContext(object dataContext)
        {
            TWindow window = GetWindow();
            SetDataContext(window, dataContext);
        }

        public void SetDataContext(Window window, object dataContext)
        {
            if (window == null)
                return;

            window.DataContext = dataContext;
        }

        public void SetOwned(Window child)
        {
            if (child == null)
                return;
            TWindow window = GetWindow();
            if (window == null)
            {
                return;
            }
            // A window cannot own itself, so that case is skipped.
            if (child == window) return;
            child.Owner = window;
        }

        public void Show(object ownerId, object dataContext)
        {
            IWindowService ownerService = WindowServiceManager.Current.GetWindowService(ownerId);
            Show(ownerService, dataContext);
        }

        public void ShowInMainWindow(IWindowService owner, object dataContext)
        {
            TWindow window = GetWindow();
            if (window == null)
                return;
            if (owner != null)
            {
                // Ownership goes through the owner service, so the owner can be either a WPF
                // window or a WinForms form.
                owner.SetOwned(window);
            }
            if (dataContext != null)
            {
                SetDataContext(window, dataContext);
            }

            // Positioned before Show so the location applies when the window first appears.
            window.WindowStartupLocationWithMainWindow();


            window.Show();
        }

        public void Show(IWindowService owner, object dataContext)
        {
            TWindow window = GetWindow();
            if (window == null)
                return;
            if (owner != null)
            {
                owner.SetOwned(window);
            }
            if (dataContext != null)
            {
                SetDataContext(window, dataContext);
            }

            window.Show();
        }

        public bool? ShowDialog(object ownerId, object dataContext)
        {
            IWindowService ownerService = WindowServiceManager.Current.GetWindowService(ownerId);
            return ShowDialog(ownerService, dataContext);
        }

        /// <summary>
        /// Returns null when the window is gone, a value ShowDialog itself can also return.
        /// </summary>
        public bool? ShowDialog(IWindowService owner, object dataContext)
        {
            TWindow window = GetWindow();
            if (window == null)
                return null;
            if (owner != null)
            {
                owner.SetOwned(window);
            }
            if (dataContext != null)
            {
                SetDataContext(window, dataContext);
            }

            return window.ShowDialog();
        }

        public bool Activate()
        {
            TWindow window = GetWindow();
            if (window == null)
                return false;
            // Passes on Window.Activate's own result, which can be false even when the window
            // exists.
            return window.Activate();
        }

        public void Close()
        {
            TWindow window = GetWindow();
            if (window == null)
                return;
            window.Close();
        }

        public void Hide()
        {
            TWindow window = GetWindow();
            if (window == null)
                return;
            window.Hide();
        }

        public IWin32Window GetWin32Window()
        {
            TWindow window = GetWindow();
            if (window == null)
                return null;
            // Wraps the WPF window so WinForms forms can take it as their owner.
            return new WinFormWin32WindowWrapper(window);
        }

        public bool IsAlive
        {
            get
            {
                // Alive means not yet closed or collected.
                return GetWindow() != null;
            }
        }
    }
}
