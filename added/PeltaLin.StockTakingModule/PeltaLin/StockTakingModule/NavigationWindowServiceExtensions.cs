using System.Windows;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.StockTakingModule
{
    /// <summary>
    /// The count window's own window actions on its navigation service.
    /// </summary>
    internal static class NavigationWindowServiceExtensions
    {
        /// <summary>
        /// Shows the window of the service maximized.
        /// </summary>
        internal static void MaximizeWindow(this INavigationWindowService service)
        {
            if (service?.CurrentWindow != null)
            {
                service.CurrentWindow.WindowState = WindowState.Maximized;
            }
        }
    }
}
