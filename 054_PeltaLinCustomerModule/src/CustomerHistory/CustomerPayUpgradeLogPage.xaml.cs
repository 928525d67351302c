/*
 * Code-behind for a pay-upgrade log page. The caller supplies the view model through SetPageData,
 * and on load the page hands it the current navigation window and asks it to load its data.
 */
using PeltaLin.UIKit.Controls;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.CustomerModule.CustomerHistory
{
    /// <summary>
    /// CustomerPayUpgradeLogPage.xaml 的交互逻辑
    /// </summary>
    public partial class CustomerPayUpgradeLogPage : WindowPage
    {
        CustomerPayUpgradeLogViewModel Model;
        public CustomerPayUpgradeLogPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// SetPageData has to run before this, because Model is only assigned there.
        /// </summary>
        protected override void OnLoaded()
        {
            Model.window = this.NavigationWindowService.CurrentWindow;
            Model.InitData();
            base.OnLoaded();
        }


        internal void SetPageData(CustomerPayUpgradeLogViewModel viewModel)
        {
            Model = viewModel;
            this.DataContext = Model;
        }
    }
}
