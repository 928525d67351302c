/*
 * Shows a prompt with a frequently used payment name and a number of recent days, both written
 * into text elements once in the constructor. The settings button publishes
 * ShowPaymentSettingsViewEvent and then closes the window, while cancel only closes it.
 */
using PeltaLin.Core;
using PeltaLin.PaymentModule.Events;
using PeltaLin.UIKit.Controls;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// RecommendSetPaymentMethodPage.xaml 的交互逻辑
    /// </summary>
    public partial class RecommendSetPaymentMethodPage : WindowPage
    {
        public RecommendSetPaymentMethodPage(string frequentlyUsedPaymentName, int recentDays)
        {
            InitializeComponent();

            RecentDaysTxt.Text = recentDays.ToString();
            PaymentNameTxt.Text = frequentlyUsedPaymentName;
        }

        private void SettingsClick(object sender, RoutedEventArgs e)
        {
            // The event is published with no payload, before the page closes itself.
            EventAggregatorFactory.GetInstance().GetEvent<ShowPaymentSettingsViewEvent>().Publish();
            CloseWindow();
        }

        private void CancelClick(object sender, RoutedEventArgs e)
        {
            CloseWindow();
        }
    }
}
