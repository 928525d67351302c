/*
 * Settings window page: the constructor builds the XAML tree and binds it to a new
 * AbnormalCouponConsumeViewModel, and the close button closes the hosting window.
 */
using PeltaLin.UIKit.Controls;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.SystemModule.Settings.Config
{
    /// <summary>
    /// AbnormalCouponConsumePage.xaml 的交互逻辑
    /// </summary>
    public partial class AbnormalCouponConsumePage : WindowPage
    {
        public AbnormalCouponConsumePage()
        {
            InitializeComponent();

            // Each page instance gets its own view model, so opened windows share no state through
            // it.
            this.DataContext = new AbnormalCouponConsumeViewModel();
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.CloseWindow();
        }
    }
}
