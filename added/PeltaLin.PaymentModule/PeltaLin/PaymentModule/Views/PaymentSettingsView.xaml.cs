using System;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// The payment page's settings panel (held in no part; written from its callers PaymentPage and
    /// SimplePaymentPage, which put it in their PaymentSettingsPlaceholder, show it, and hide it from
    /// CloseCallback). It shows the page's PaymentSettingsViewModel; hiding saves the settings first and
    /// stays open when they are refused, like the customer history settings view.
    /// </summary>
    public partial class PaymentSettingsView : UserControl
    {
        /// <summary>Set by the host; the close button only invokes it.</summary>
        public Action CloseCallback { get; set; }

        public PaymentSettingsView()
        {
            InitializeComponent();
        }

        public void Show()
        {
            Visibility = Visibility.Visible;
        }

        public void Hide()
        {
            var viewModel = DataContext as PaymentSettingsViewModel;
            if (viewModel == null || viewModel.Save())
            {
                Visibility = Visibility.Collapsed;
            }
        }

        private void CloseClick(object sender, RoutedEventArgs e)
        {
            CloseCallback?.Invoke();
        }
    }
}
