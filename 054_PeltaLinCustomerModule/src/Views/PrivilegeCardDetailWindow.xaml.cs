/*
 * Detail page for a privilege card rule that binds to the view model passed in and, on load, gives
 * that view model this window's navigation service through navigationDetailService.
 */
using System.Windows;
using System.Windows.Controls;
using PeltaLin.CustomerModule.ViewModels;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.CustomerModule.Views
{
    /// <summary>
    /// PrivilegeCardDetailWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PrivilegeCardDetailWindow : WindowPage
    {
        public PrivilegeCardDetailWindow()
        {
            InitializeComponent();
        }

        PrivilegeCardRuleViewModel Model;
        /// <summary>
        /// The supplied view model becomes the DataContext, so the XAML bindings resolve against
        /// it.
        /// </summary>
        public PrivilegeCardDetailWindow(PrivilegeCardRuleViewModel privilegeCardRuleViewModel)
        {
            InitializeComponent();
            Model = privilegeCardRuleViewModel;
            this.DataContext = Model;
        }

        protected override void OnLoaded()
        {
            base.OnLoaded();
            // Set on load rather than in the constructor, after base.OnLoaded has run.
            Model.navigationDetailService = NavigationWindowService;
        }


    }
}
