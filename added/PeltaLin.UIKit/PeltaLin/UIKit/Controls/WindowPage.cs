using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PeltaLin.UIKit.ShortcutKey;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// Page shown as the content of a UIKit window by NavigationWindowService. The window asks the
    /// page for its shortcut keys when shown and tells it when it closes.
    /// </summary>
    public class WindowPage : Page
    {
        /// <summary>
        /// Result the page reports to the code that showed it.
        /// </summary>
        public MessageBoxResult DialogResult { get; set; }

        /// <summary>
        /// Where the hosting window opens.
        /// </summary>
        public WindowStartupLocation WindowStartupLocation { get; set; } = WindowStartupLocation.CenterOwner;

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
