/*
 * A dialog whose confirm button sets DialogResult to OK before closing the window, while its other
 * button closes without setting it.
 */
using System.Windows;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.CustomerModule.CustomerRecharge.Views.IntelligenceRecharge
{
    /// <summary>
    /// IntelligenceMessageShowPage.xaml 的交互逻辑
    /// </summary>
    public partial class IntelligenceMessageShowPage : WindowPage
    {
        public IntelligenceMessageShowPage()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = UIKit.Controls.MessageBoxResult.OK;
            this.CloseWindow();
        }

        /// <summary>
        /// Closing here leaves DialogResult unassigned, so the caller cannot read this as a
        /// confirmation.
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            this.CloseWindow();
        }
    }
}
