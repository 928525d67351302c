/*
 * Shows a confirm/cancel prompt for manual completion and reports the choice through Result after
 * the window closes, where only the confirm button yields OK.
 */
using System.Windows;
using System.Windows.Controls;
using PeltaLin.UIKit.Controls;
using MessageBoxResult = PeltaLin.UIKit.Controls.MessageBoxResult;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// Interaction logic for ConfirmManualCompletionMessageBox.xaml
    /// </summary>
    public partial class ConfirmManualCompletionMessageBox : WindowPage
    {
        public ConfirmManualCompletionMessageBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Starts as Cancel, so any close without pressing confirm reads as a refusal.
        /// </summary>
        public MessageBoxResult Result { get; private set; } = MessageBoxResult.Cancel;

        private void ConfirmClick(object sender, RoutedEventArgs e)
        {
            Result = MessageBoxResult.OK;
            CloseWindow();
        }

        private void CancelClick(object sender, RoutedEventArgs e)
        {
            CloseWindow();
        }
    }
}
