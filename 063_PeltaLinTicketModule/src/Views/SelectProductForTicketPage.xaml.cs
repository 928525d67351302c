/*
 * Window page for choosing products for a ticket: Close shuts the window, and Confirm applies the
 * choice through the view model and then closes.
 */
using PeltaLin.TicketModule.ViewModels;

using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.TicketModule.Views
{
    /// <summary>
    /// SelectProductForTicketPage.xaml 的交互逻辑
    /// </summary>
    public partial class SelectProductForTicketPage : UIKit.Controls.WindowPage
    {
        public SelectProductForTicketPage()
        {
            InitializeComponent();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.CloseWindow();
        }

        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            // When the DataContext is not a SelectProductForTicketViewModel, Confirm does nothing
            // and the window stays open.
            if (!(this.DataContext is SelectProductForTicketViewModel viewModel)) return;

            viewModel.Confirm();
            this.CloseWindow();
        }
    }

#pragma warning restore
}
