/*
 * Code-behind for the reminder cards. A card button's click takes the card's view model from the
 * button's DataContext and passes its WebPageInfo to WebViewWindow, owned by this control's
 * window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using PeltaLin.MessageCenterModule.ViewModels;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.MessageCenterModule.Views
{
    /// <summary>
    /// The service reminder cards of the message centre; a card's button opens its web page.
    /// </summary>
    public partial class ServiceReminderView : UserControl
    {
        public ServiceReminderView()
        {
            InitializeComponent();
        }

        private void ShowWebPageClick(object sender, RoutedEventArgs e)
        {
            var item = (sender as FrameworkElement)?.DataContext as ServiceReminderItemViewModel;
            // A click from an element bound to anything else, or from a card with no page, does
            // nothing.
            if (item == null || item.WebPageInfo == null)
                return;
            var owner = Window.GetWindow(this);
            // With no host window the owner handle is IntPtr.Zero; otherwise the host window's
            // Win32 handle is passed along with CenterOwner.
            var ownerHandle = owner == null ? System.IntPtr.Zero : new WindowInteropHelper(owner).Handle;
            WebViewWindow.OpenBrowser(item.WebPageInfo, ownerHandle, PeltaLinWindowStartupLocation.CenterOwner);
        }
    }
}
