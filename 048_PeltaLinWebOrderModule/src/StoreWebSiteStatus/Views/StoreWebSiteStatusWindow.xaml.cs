/*
 * Code-behind for the store web-site status window: once the XAML is loaded, it creates the view
 * model, gives it a reference back to this window, and makes it the DataContext.
 */
using PeltaLin.UIKit.Controls;
using PeltaLin.WebOrderModule.StoreWebSiteStatus.ViewModels;

namespace PeltaLin.WebOrderModule.StoreWebSiteStatus.Views
{
    /// <summary>
    /// StoreWebSiteStatusWindow.xaml 的交互逻辑
    /// </summary>
    public partial class StoreWebSiteStatusWindow : WindowEx
    {
        public StoreWebSiteStatusWindow()
        {
            InitializeComponent();
            StoreWebSiteStatusViewModel vm = new StoreWebSiteStatusViewModel();
            vm.StoreWebSiteStatusWindow = this;
            DataContext = vm;
        }
    }
}
