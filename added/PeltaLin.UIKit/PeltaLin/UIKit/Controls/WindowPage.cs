using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PeltaLin.UIKit.ShortcutKey;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// Page shown as the content of a UIKit window by NavigationWindowService. The window asks the
    /// page for its shortcut keys when shown and tells it when it closes; the page carries its own
    /// Toast and LoadingView (shown over its content).
    /// </summary>
    public partial class WindowPage : Page
    {
        private readonly Toast _toast = new Toast();
        private readonly LoadingView _loadingView = new LoadingView();
        private OverlayAdorner _overlay;

        public WindowPage()
        {
            _toast.Presenter.Visibility = Visibility.Collapsed;
            _loadingView.Presenter.Visibility = Visibility.Collapsed;
            Loaded += WindowPageLoaded;
            Unloaded += WindowPageUnloaded;
        }

        /// <summary>
        /// Toast shown over the page's content.
        /// </summary>
        public Toast Toast => _toast;

        /// <summary>
        /// Loading view shown over the page's content.
        /// </summary>
        public LoadingView LoadingView => _loadingView;

        public void ShowToast(string text)
        {
            _toast.Show(text);
        }

        /// <summary>
        /// The window hosting the page: its service's window, else the window the page is in.
        /// </summary>
        public Window CurrentWindow => NavigationWindowService?.CurrentWindow ?? Window.GetWindow(this);

        /// <summary>
        /// The title bar height of the hosting UIKit window (0 when there is none).
        /// </summary>
        public double TitleBarHeight => (CurrentWindow as WindowEx)?.TitleBarHeight ?? 0d;

        /// <summary>
        /// Shows page in this page's window (see INavigationWindowService.Navigate); nothing
        /// happens while this page is not shown.
        /// </summary>
        public void Navigate(WindowPage page)
        {
            NavigationWindowService?.Navigate(page);
        }

        public void GoBack()
        {
            NavigationWindowService?.GoBack();
        }

        /// <summary>
        /// Minimizes the window hosting the page.
        /// </summary>
        public void MinimizeWindow()
        {
            var window = CurrentWindow;
            if (window != null)
            {
                window.WindowState = WindowState.Minimized;
            }
        }

        private void WindowPageLoaded(object sender, RoutedEventArgs e)
        {
            if (_overlay == null)
            {
                _overlay = OverlayAdorner.Attach(Content as UIElement, _toast.Presenter, _loadingView.Presenter);
            }
            OnLoaded();
        }

        private void WindowPageUnloaded(object sender, RoutedEventArgs e)
        {
            OnUnloaded();
        }

        /// <summary>
        /// Runs each time the page is loaded (shown in its frame).
        /// </summary>
        protected virtual void OnLoaded()
        {
        }

        /// <summary>
        /// Runs each time the page is unloaded (its window closes or another page replaces it).
        /// </summary>
        protected virtual void OnUnloaded()
        {
        }

        /// <summary>
        /// Result the page reports to the code that showed it.
        /// </summary>
        public MessageBoxResult DialogResult { get; set; }

        /// <summary>
        /// Where the hosting window opens.
        /// </summary>
        public WindowStartupLocation WindowStartupLocation { get; set; } = WindowStartupLocation.CenterOwner;

        /// <summary>
        /// The state the page's window opens in (e.g. maximized).
        /// </summary>
        public WindowState WindowState { get; set; } = WindowState.Normal;

        /// <summary>
        /// When true (the default) Esc closes the window.
        /// </summary>
        public bool CloseWindowOnPressEscEnabled { get; set; } = true;

        /// <summary>
        /// The service of the window hosting this page; null while the page is not shown.
        /// </summary>
        public INavigationWindowService NavigationWindowService { get; internal set; }

        public void CloseWindow()
        {
            NavigationWindowService?.CloseWindow();
        }

        private Dictionary<string, Frame> _regions;

        /// <summary>
        /// The named navigation regions (frames) of the page; asked once, when a region is first
        /// looked up.
        /// </summary>
        protected virtual Dictionary<string, Frame> ConfigureRegions()
        {
            return null;
        }

        internal INavigationRegionService GetNavigationRegionService(string regionName)
        {
            if (_regions == null)
            {
                _regions = ConfigureRegions() ?? new Dictionary<string, Frame>();
            }
            if (regionName != null && _regions.TryGetValue(regionName, out var frame) && frame != null)
            {
                return new NavigationRegionService(frame);
            }
            return null;
        }

        protected virtual IEnumerable<ShortcutKeyInfo> ConfigureWindowShortcutKeys()
        {
            var keys = new List<ShortcutKeyInfo>();
            if (CloseWindowOnPressEscEnabled)
            {
                keys.Add(new ShortcutKeyInfo(new KeyGesture(Key.Escape), CloseWindow));
            }
            return keys;
        }

        internal IEnumerable<ShortcutKeyInfo> GetWindowShortcutKeys()
        {
            return ConfigureWindowShortcutKeys();
        }

        /// <summary>
        /// Called before the hosting window closes; setting cancel keeps it open.
        /// </summary>
        protected internal virtual void OnWindowClosing(ref bool cancel)
        {
        }

        /// <summary>
        /// Called after the hosting window has closed.
        /// </summary>
        protected internal virtual void OnWindowClosed()
        {
        }
    }
}
