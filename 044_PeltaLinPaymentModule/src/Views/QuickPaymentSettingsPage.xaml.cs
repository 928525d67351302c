/*
 * Window page for editing quick-payment settings bound to a QuickPaymentSettingsViewModel, which
 * SetPageData supplies. Save runs the view model's SaveCommand and then closes the window; Cancel
 * closes without saving.
 */
using System.Windows;
using System.Windows.Controls;
using PeltaLin.UIKit.Commands;
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit.Converters;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// QuickPaymentSettingsPage.xaml 的交互逻辑
    /// </summary>
    public partial class QuickPaymentSettingsPage : WindowPage
    {
        private QuickPaymentSettingsViewModel _quickPaymentSettingsViewModel;

        public QuickPaymentSettingsPage()
        {
            InitializeComponent();
        }

        internal void SetPageData(QuickPaymentSettingsViewModel quickPaymentSettingsViewModel)
        {
            _quickPaymentSettingsViewModel = quickPaymentSettingsViewModel;

            DataContext = _quickPaymentSettingsViewModel;
        }

        private void SaveClick(object sender, RoutedEventArgs e)
        {
            // Needs SetPageData to have been called first. The window closes right after the
            // command runs, without checking CanExecute or any result.
            _quickPaymentSettingsViewModel.SaveCommand.Execute(null);

            this.CloseWindow();
        }

        private void CancelClick(object sender, RoutedEventArgs e)
        {
            this.CloseWindow();
        }
    }
}
