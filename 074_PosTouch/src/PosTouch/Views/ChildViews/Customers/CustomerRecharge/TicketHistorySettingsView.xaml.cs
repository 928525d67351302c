/*
 * Ticket history settings panel that shows and hides itself by setting its own Visibility. Hiding
 * only succeeds once the bound view model has saved its settings. The close button does not hide
 * the panel itself but calls whatever CloseCallback the host assigned.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using PosTouch.ViewModels.Customers.CustomerRecharge;

namespace PosTouch.Views.ChildViews.Customers.CustomerRecharge
{
    /// <summary>
    /// TicketHistorySettingsView.xaml 的交互逻辑
    /// </summary>
    public partial class TicketHistorySettingsView : UserControl
    {
        public Action CloseCallback { get; set; }

        public TicketHistorySettingsView()
        {
            InitializeComponent();
        }
        public void Show()
        {
            this.Visibility = Visibility.Visible;
            var model = this.DataContext as TicketHistorySettingsViewModel;
        }

        public void Hide()
        {
            var model = this.DataContext as TicketHistorySettingsViewModel;
            // If the DataContext is not a TicketHistorySettingsViewModel, or SaveSettings returns
            // false, the panel stays visible.
            if (model != null && model.SaveSettings())
            {
                // Hidden rather than Collapsed, so the panel keeps its layout space while
                // invisible.
                this.Visibility = Visibility.Hidden;
            }
        }


        private void CloseClick(object sender, RoutedEventArgs e)
        {
            // With no callback assigned, clicking close does nothing.
            if (CloseCallback != null)
                CloseCallback();
        }
    }

}
