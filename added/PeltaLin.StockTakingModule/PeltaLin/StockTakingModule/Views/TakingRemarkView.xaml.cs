/*
 * Shows the remark prompt bound to its view model; confirming calls Confirm before closing, while
 * cancelling closes without touching the view model.
 */
using System.Windows;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.StockTakingModule.Views
{
    /// <summary>
    /// Asks the remark of a count before it is submitted.
    /// </summary>
    public partial class TakingRemarkView : WindowPage
    {
        private readonly TakingRemarkViewModel viewModel;

        public TakingRemarkView(TakingRemarkViewModel viewModel)
        {
            InitializeComponent();
            this.viewModel = viewModel;
            DataContext = viewModel;
        }

        private void BtnConfirm(object sender, RoutedEventArgs e)
        {
            // Confirm runs first, so its work is done before the window goes away.
            viewModel.Confirm();
            CloseWindow();
        }

        private void BtnCancel(object sender, RoutedEventArgs e)
        {
            CloseWindow();
        }
    }
}
