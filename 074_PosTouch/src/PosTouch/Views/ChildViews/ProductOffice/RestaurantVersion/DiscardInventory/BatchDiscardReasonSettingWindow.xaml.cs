/*
 * Code-behind for a modal dialog that closes with a true or false result. Bind makes the view
 * model the data context and gives it a RequestClose callback, so the view model can close the
 * window with its own result. The Escape key and the close button close with false, and the
 * confirm button closes with true.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PeltaLin.UIKit.Controls;
using PosTouch.ViewModels.ProductOffice.EditDomain;

namespace PosTouch.Views.ChildViews.ProductOffice.RestaurantVersion.DiscardInventory
{
    public partial class BatchDiscardReasonSettingWindow : WindowEx
    {
        public BatchDiscardReasonSettingWindow()
        {
            this.InitializeComponent();
        }

        public void Bind(BatchDiscardReasonSettingViewModel viewModel)
        {
            this.DataContext = viewModel;
            viewModel.RequestClose = (result) =>
            {
                // WPF throws when DialogResult is set on a window not opened with ShowDialog, so
                // every close path here assumes the window is shown modally.
                this.DialogResult = result;
                this.Close();
            };
        }

        private void WindowEx_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.DialogResult = false;
                this.Close();
                e.Handled = true;
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }
    }
}
