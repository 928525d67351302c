/*
 * Extension page for a privilege card that binds to the PrivilegeCardExtendViewModel passed in
 * and, once loaded, gives it this window's navigation service.
 */
using System.Windows;
using System.Windows.Controls;
using PeltaLin.CustomerModule.ViewModels;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.CustomerModule.Views
{
    /// <summary>
    /// PrivilegeCardExtendWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PrivilegeCardExtendWindow : WindowPage
    {
        public PrivilegeCardExtendWindow()
        {
            InitializeComponent();
        }
        PrivilegeCardExtendViewModel Model; 
        /// <summary>
        /// The model is both kept in Model for OnLoaded and set as DataContext for the XAML
        /// bindings.
        /// </summary>
        public PrivilegeCardExtendWindow(PrivilegeCardExtendViewModel model)
        {
            InitializeComponent();
            Model = model;
            this.DataContext = Model;
        }

        protected override void OnLoaded()
        {
            base.OnLoaded();
            // Done on load, after base.OnLoaded.
            Model.navigationWindowService = this.NavigationWindowService;
        }
    }
}
