using System;
using System.Windows;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// The window a WindowPage is shown in.
    /// </summary>
    public interface INavigationWindowService
    {
        Window CurrentWindow { get; }

        bool IsWindowClosed();

        void CloseWindow();

        /// <summary>
        /// The navigation of the region regionName of the shown page (see
        /// WindowPage.ConfigureRegions), or null when the page has no such region.
        /// </summary>
        INavigationRegionService GetNavigationRegionService(string regionName);

        /// <summary>
        /// Shows page in place of the current page, in the same window; GoBack returns to it.
        /// </summary>
        void Navigate(WindowPage page);

        /// <summary>
        /// Returns to the page shown before the last Navigate; does nothing when there is none.
        /// </summary>
        void GoBack();

        /// <summary>
        /// Shows a message box owned by this window and returns the button chosen.
        /// </summary>
        MessageBoxResult ShowMessageBox(string message, string caption, MessageBoxButton button = MessageBoxButton.OK);

        /// <summary>
        /// Shows page in its own window, modal over this one, and returns when it has closed;
        /// isMaskEnabled masks this window meanwhile.
        /// </summary>
        bool? ShowChildWindow(WindowPage page, bool isMaskEnabled = false);

        /// <summary>
        /// As ShowChildWindow; childWindowService is the service of the child window.
        /// </summary>
        bool? ShowChildWindow(WindowPage page, bool isMaskEnabled, out INavigationWindowService childWindowService);

        /// <summary>
        /// The same as the static NavigationWindowService.ShowDialogWindow overloads (pages call
        /// them through their NavigationWindowService property).
        /// </summary>
        bool? ShowDialogWindow(WindowPage page);

        bool? ShowDialogWindow(WindowPage page, IntPtr ownerHandle);

        bool? ShowDialogWindow(WindowPage page, Window owner, out INavigationWindowService navigationWindowService);

        /// <summary>
        /// ShowChildWindow with this window masked.
        /// </summary>
        bool? ShowMaskModalWindow(WindowPage page);
    }
}
