/*
 * Code-behind for selecting ticket items: it forwards the select-all checkbox and the confirm
 * button to the SelectTicketItemViewModel in DataContext, and it closes the window on cancel or on
 * a successful confirmation.
 */
using System.Windows;
using PeltaLin.TicketModule.ViewModels;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.TicketModule.Views
{
    /// <summary>
    /// SelectTicketItemPage.xaml 的交互逻辑
    /// </summary>
    public partial class SelectTicketItemPage : WindowPage
    {
        public SelectTicketItemPage()
        {
            InitializeComponent();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.CloseWindow();
        }

        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            var viewModel = DataContext as SelectTicketItemViewModel;

            if (viewModel == null)
            {
                return;
            }

            // A false result from Confirm keeps the window open.
            if (viewModel.Confirm())
            {
                this.CloseWindow();
            }
        }

        private void cbAll_Checked(object sender, RoutedEventArgs e)
        {
            SetItems(true);
        }

        private void cbAll_Unchecked(object sender, RoutedEventArgs e)
        {
            SetItems(false);
        }

        /// <summary>
        /// Select all and clear all both go through the view model; with any other DataContext,
        /// nothing happens.
        /// </summary>
        private void SetItems(bool isSelect)
        {
            var viewModel = DataContext as SelectTicketItemViewModel;

            if (viewModel == null)
            {
                return;
            }

            viewModel.SetItems(isSelect);
        }
    }
}
