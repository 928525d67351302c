/*
 * Holds optional position, size and state for a browser window, which WebView reads when it builds
 * a window for a page's open-new-window request.
 */
using System.Windows;
using Newtonsoft.Json;

namespace PeltaLin.MessageCenterModule.ViewModels
{
    internal class BrowserWindowSettings
    {
        public double? X { get; set; }

        public double? Y { get; set; }

        public double? Width { get; set; }

        public double? Height { get; set; }

        public string BrowserWindowState { get; set; }

        /// <summary>
        /// Excluded from JSON. Any text other than the three exact, case-sensitive names, including
        /// null, gives null, so the window keeps its default state.
        /// </summary>
        [JsonIgnore]
        public WindowState? WindowState
        {
            get
            {
                switch (BrowserWindowState)
                {
                    case "Normal":
                        return System.Windows.WindowState.Normal;
                    case "Minimized":
                        return System.Windows.WindowState.Minimized;
                    case "Maximized":
                        return System.Windows.WindowState.Maximized;
                    default:
                        return null;
                }
            }
        }

    }
}
