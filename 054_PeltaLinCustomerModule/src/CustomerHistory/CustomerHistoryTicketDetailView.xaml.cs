/*
 * Opens a modal ticket-detail window, owned by the caller and bound to a ticket history view
 * model, and returns that window's dialog result.
 */
using System.Windows;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.CustomerModule.CustomerHistory
{
    /// <summary>
    /// CustomerHistoryTicketDetailView.xaml 的交互逻辑
    /// </summary>
    public partial class CustomerHistoryTicketDetailView : WindowEx
    {
        public CustomerHistoryTicketDetailView()
        {
            InitializeComponent();
        }

        public static bool? ShowDialog(CustomerTicketHistoryViewModel viewModel, Window Owner)
        {
            var detailPage = new CustomerHistoryTicketDetailView();
            // Set before ShowDialog, which blocks until the window closes, so the view model holds
            // the window while it is open.
            viewModel.windowHistory = detailPage;
            detailPage.Owner = Owner;
            detailPage.DataContext = viewModel;
            return detailPage.ShowDialog();
        }
    }
}
