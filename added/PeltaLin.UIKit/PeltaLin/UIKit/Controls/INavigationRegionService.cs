using System.Windows;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// Navigation inside one named region (a Frame) of a window page.
    /// </summary>
    public interface INavigationRegionService : INavigationService
    {
        /// <summary>
        /// Shows content in the region with viewModel as its DataContext.
        /// </summary>
        void Navigate(FrameworkElement content, object viewModel);
    }
}
