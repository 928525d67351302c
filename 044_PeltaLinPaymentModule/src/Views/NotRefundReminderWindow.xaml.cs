/*
 * Dialog that returns OK in DialogResultEx only when OkClick runs; the constructor presets Cancel
 * and CloseClick closes without touching it, so any other close reports Cancel.
 */
using PeltaLin.UIKit.Controls;
using System.Windows;
using MessageBoxResult = PeltaLin.UIKit.Controls.MessageBoxResult;

namespace PeltaLin.PaymentModule.Views;

public partial class NotRefundReminderWindow : WindowEx
{
    internal NotRefundReminderWindow()
    {
        InitializeComponent();
        this.DialogResultEx = MessageBoxResult.Cancel;
    }

    private void CloseClick(object sender, RoutedEventArgs e)
    {
        this.Close();
    }
    private void OkClick(object sender, RoutedEventArgs e)
    {
        this.DialogResultEx = MessageBoxResult.OK;
        this.Close();
    }
}
