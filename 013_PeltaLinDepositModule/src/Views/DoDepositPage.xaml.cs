/*
 * Deposit entry page that shows the on-screen keyboard when the keyboard option is on and closes
 * it together with the window. It opens the table and remark editors by navigating within the same
 * navigation window.
 */
using PeltaLin.DepositModule.ViewModels;
using PeltaLin.UIKit.Controls;
using PosTouch;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.DepositModule.Views
{
    /// <summary>
    /// DoDepositPage.xaml 的交互逻辑
    /// </summary>
    public partial class DoDepositPage : WindowPage
    {
        public DoDepositPage()
        {
            InitializeComponent();
            if (GlobalProperty.IsKeyboard)
            {
                ScreenKeyboard.Show();
            }
        }

        protected override void OnWindowClosed()
        {
            if (ScreenKeyboard.IsRunning)
            {
                ScreenKeyboard.Close();
            }
            base.OnWindowClosed();
        }

        private void btnSelectTable_Click(object sender, RoutedEventArgs e)
        {
            var viewModel = DataContext as DoDepositViewModel;
            // The table and remark pages reuse sub view models of this page's DoDepositViewModel,
            // so choices made there land on it.
            NavigationWindowService.Navigate(new TablePage { DataContext = viewModel.TableSelectViewModel });
        }
        private void btnEditRemark_Click(object sender, RoutedEventArgs e)
        {
            var viewModel = DataContext as DoDepositViewModel;
            NavigationWindowService.Navigate(new RemarkPage { DataContext = viewModel.RemarkEditViewModel });
        }
    }
}
