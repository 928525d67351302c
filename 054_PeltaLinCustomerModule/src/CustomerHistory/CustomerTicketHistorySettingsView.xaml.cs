/*
 * User control for ticket history settings that shows and hides itself by changing Visibility. Its
 * close button invokes a callback set by the host. Hiding saves the settings first and collapses
 * the control only if the save succeeds.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.CustomerModule.CustomerHistory
{
    /// <summary>
    /// CustomerTicketHistorySettingsView.xaml 的交互逻辑
    /// </summary>
    public partial class CustomerTicketHistorySettingsView : UserControl
    {
        public Action CloseCallback { get; set; }

        public CustomerTicketHistorySettingsView()
        {
            InitializeComponent();
        }
        public void Show()
        {
            this.Visibility = Visibility.Visible;
            var vm = this.DataContext as CustomerTicketHistorySettingsViewModel;
        }
        /// <summary>
        /// With no settings view model, or a failed save, the control stays visible.
        /// </summary>
        public void Hide()
        {
            var vm = this.DataContext as CustomerTicketHistorySettingsViewModel;
            if (vm != null && vm.SaveSettings())
                this.Visibility = Visibility.Collapsed;
        }

        private void CloseClick(object sender, RoutedEventArgs e)
        {
            CloseCallback?.Invoke();
        }
    }
}
