/*
 * Code-behind that, once the window loads, hands its navigation service to the shared
 * CustomerPrivilegeCardViewModel.Current.
 */
using System.Windows;
using System.Windows.Controls;
using PeltaLin.UIKit.Controls;
using PeltaLin.CustomerModule.ViewModels;

namespace PeltaLin.CustomerModule.Views
{
    /// <summary>
    /// CustomerPrivilegeCardWindow.xaml 的交互逻辑
    /// </summary>
    public partial class CustomerPrivilegeCardWindow : WindowPage
    {
        public CustomerPrivilegeCardWindow()
        {
            InitializeComponent();
        }
        protected override void OnLoaded()
        {
            base.OnLoaded();
            // Assigned after base.OnLoaded; since Current is shared, the last loaded window's
            // service is the one the view model holds.
            CustomerPrivilegeCardViewModel.Current.navigationWindowService = NavigationWindowService;
        }
    }
}
