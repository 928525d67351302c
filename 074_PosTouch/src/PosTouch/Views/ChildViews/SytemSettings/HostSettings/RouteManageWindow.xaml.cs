/*
 * Dialog window for route management that, when given a view model, binds to it and gives the view
 * model a reference back to this window.
 */
using PeltaLin.UIKit.Controls;
using PosTouch.ViewModels.SystemSettings;
using System.Windows;
using System.Windows.Controls;
using PeltaLin.UIKit;
using PosTouch.ViewModels.SystemSettings.HostSettings;

namespace PosTouch.Views.ChildViews.SytemSettings.HostSettings
{
    /// <summary>
    /// RouteManageWindow.xaml 的交互逻辑
    /// </summary>
    public partial class RouteManageWindow : WindowEx
    {
        public RouteManageWindow(RouteManageViewModel routeManageViewModel)
        {
            InitializeComponent();
            if (routeManageViewModel!=null)
            {
                this.DataContext = routeManageViewModel;
                // The back-reference lets the view model act on this window. With a null view
                // model, neither DataContext nor the reference is set.
                routeManageViewModel.RouteManageWindow = this;
            }
        }
    }
}
