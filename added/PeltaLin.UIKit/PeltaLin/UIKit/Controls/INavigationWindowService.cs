using System.Windows;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// The window a WindowPage is shown in.
    /// </summary>
    public interface INavigationWindowService
    {
        Window CurrentWindow { get; }

        bool IsWindowClosed { get; }

        void CloseWindow();

        /// <summary>
        /// The navigation of the region regionName of the shown page (see
        /// WindowPage.ConfigureRegions), or null when the page has no such region.
        /// </summary>
        INavigationRegionService GetNavigationRegionService(string regionName);
    }
}
