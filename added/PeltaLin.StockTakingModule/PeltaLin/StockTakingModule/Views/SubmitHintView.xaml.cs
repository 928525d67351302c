/*
 * Lets the user pick how a count is submitted and records the choice as SubmitResult on the shared
 * view model before closing. Each button writes exactly one value and closes; nothing else is
 * returned.
 */
using System.Windows;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.StockTakingModule.Views
{
    /// <summary>
    /// Asks how a count is submitted (SubmitHintViewModel.SubmitResult: 1 round the uncounted to
    /// zero, 2 the counted only).
    /// </summary>
    public partial class SubmitHintView : WindowPage
    {
        private readonly SubmitHintViewModel viewModel;

        public SubmitHintView(SubmitHintViewModel viewModel)
        {
            InitializeComponent();
            this.viewModel = viewModel;
            DataContext = viewModel;
        }

        private void BtnZeroSubmit(object sender, RoutedEventArgs e)
        {
            viewModel.SubmitResult = 1;
            CloseWindow();
        }

        private void BtnSubmit(object sender, RoutedEventArgs e)
        {
            viewModel.SubmitResult = 2;
            CloseWindow();
        }

        private void BtnCancel(object sender, RoutedEventArgs e)
        {
            // 0 marks a cancelled submission.
            viewModel.SubmitResult = 0;
            CloseWindow();
        }
    }
}
