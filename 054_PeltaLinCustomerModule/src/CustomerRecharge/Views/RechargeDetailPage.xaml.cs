/*
 * Code-behind for the recharge detail dialog. The confirm button sets DialogResult to OK and
 * closes the window, while the other button only closes it.
 */
using System.Windows;
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit.ShortcutKey;

namespace PeltaLin.CustomerModule.CustomerRecharge.Views
{
    /// <summary>
    /// RechargeDetailPage.xaml 的交互逻辑
    /// </summary>
    public partial class RechargeDetailPage : WindowPage
    {
        public RechargeDetailPage()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            CloseWindow();
        }

        private void BtnSure_Click(object sender, RoutedEventArgs e)
        {
            DialogResult =  UIKit.Controls.MessageBoxResult.OK;
            CloseWindow();
        }
    }
}
