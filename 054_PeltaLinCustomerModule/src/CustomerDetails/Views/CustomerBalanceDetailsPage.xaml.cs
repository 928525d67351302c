/*
 * Code-behind for a balance details window that builds its XAML content and closes when its button
 * is clicked.
 */
using System.Windows;
using System.Windows.Controls;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.CustomerModule.CustomerDetails.Views
{
    /// <summary>
    /// CustomerBalanceDetailsPage.xaml  的交互逻辑
    /// </summary>
    public partial class CustomerBalanceDetailsPage : WindowEx
    {

        public CustomerBalanceDetailsPage()
        {
            InitializeComponent();

        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
