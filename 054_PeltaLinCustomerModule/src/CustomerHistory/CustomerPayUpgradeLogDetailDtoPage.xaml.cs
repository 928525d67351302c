/*
 * A window page whose button click handler closes the window that hosts it.
 */
using System.Windows;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.CustomerModule.CustomerHistory
{
    /// <summary>
    /// CustomerPayUpgradeLogDetailDtoPage.xaml 的交互逻辑
    /// </summary>
    public partial class CustomerPayUpgradeLogDetailDtoPage : WindowPage
    {
        public CustomerPayUpgradeLogDetailDtoPage()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.CloseWindow();
        }
    }
}
