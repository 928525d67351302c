using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.Core
{
    /// <summary>
    /// Child windows and closing through an IWindowService.
    /// </summary>
    public static class WindowServiceExtensions
    {
        /// <summary>
        /// Shows content (a Window, or a page or element that gets a window of its own size)
        /// owned by the service's window; modal waits until it closes and returns its
        /// DialogResult, otherwise null is returned at once.
        /// </summary>
        public static bool? ShowChildWindow(this IWindowService windowService, object content, bool modal)
        {
            Window child = content as Window;
            if (child == null)
            {
                child = new Window
                {
                    Content = content,
                    SizeToContent = SizeToContent.WidthAndHeight,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    ShowInTaskbar = false
                };
                var page = content as Page;
                if (page != null && page.Title != null)
                {
                    child.Title = page.Title;
                }
            }
            windowService?.SetOwned(child);
            if (modal)
            {
                return child.ShowDialog();
            }
            child.Show();
            return null;
        }

        /// <summary>
        /// Closes the service's window.
        /// </summary>
        public static void CloseWindow(this IWindowService windowService)
        {
            windowService.Close();
        }
    }
}
