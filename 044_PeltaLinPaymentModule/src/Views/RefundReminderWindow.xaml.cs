/*
 * Dialog naming the cancelled payments, with its text built once in the constructor; CloseClick
 * only closes it.
 */
using PeltaLin.PaymentModule.Implementations;
using PeltaLin.UIKit.Controls;

using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace PeltaLin.PaymentModule.Views;

public partial class RefundReminderWindow : WindowEx
{
    private IEnumerable<IBatchRefundable> _payments;
    internal RefundReminderWindow(IEnumerable<IBatchRefundable> payments)
    {
        InitializeComponent();
        // A null sequence is treated as empty, which selects the generic cancellation message.
        _payments = payments ?? new List<IBatchRefundable>();
        if (!_payments.Any())
            Txt.Text = "已取消本次支付".Localize();
        else
        {
            string text = string.Empty;
            foreach (var payment in _payments)
            {
                // Names are wrapped in brackets and joined with no separator, e.g. payments A and
                // B give 【A】【B】.
                text += $"【{payment.PaymentName}】";
            }
            Txt.Text = string.Format("已取消{0}支付".Localize(), text);
        }
    }

    private void CloseClick(object sender, RoutedEventArgs e)
    {
        this.Close();
    }
}
