/*
 * Code-behind for a window that binds to any object passed to ViewBinding. Its button handler
 * closes the window with a false dialog result.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.PaymentViews
{
    /// <summary>
    /// PaymentQRCodeView.xaml 的交互逻辑
    /// </summary>
    public partial class PaymentQRCodeView : Window
    {
        public PaymentQRCodeView()
        {
            InitializeComponent();
        }

        public void ViewBinding(Object viewModel)
        {
            this.DataContext = viewModel;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // This makes ShowDialog return false to the caller. WPF throws
            // InvalidOperationException if the window was not opened with ShowDialog.
            DialogResult = false;
            this.Close();
        }
    }
}
