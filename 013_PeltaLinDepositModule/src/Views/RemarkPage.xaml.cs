/*
 * Remark page hosted in a navigation window, where the title bar's back action returns to the
 * previous page.
 */
using PeltaLin.UIKit.Controls;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.DepositModule.Views
{
    /// <summary>
    /// RemarkPage.xaml 的交互逻辑
    /// </summary>
    public partial class RemarkPage : WindowPage
    {
        public RemarkPage()
        {
            InitializeComponent();
        }

        private void titleBar_Back(object sender, RoutedEventArgs e)
        {
            base.NavigationWindowService.GoBack();
        }
    }
}
