/*
 * Runs a device-driven payment while a modal waiting dialog keeps the cashier informed. DoPay is
 * started on a background task, and when it finishes it closes the dialog with a true result from
 * the UI thread. Meanwhile the loop shows the dialog over and over. A true result means the device
 * finished. Closing it with a transaction number entered tries a manual completion. Closing it
 * without one asks the device to cancel. A failed completion or cancel opens a new dialog, and the
 * loop goes on. Progress messages from the device appear as message boxes.
 */
using PeltaLin;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Threading;
using PosTouch.Views;
using PosTouch.Views.ChildViews;
using PosTouch.Views.ChildViews.PaymentViews;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using PeltaLin.PaymentModule;

namespace PosTouch.ViewModels.Payments
{
    public class ShenNengDaPaymentViewModel : PaymentViewModel
    {
        public ShenNengDaPaymentViewModel(PaymentPageViewModel pageViewModel, PaymentCaculateContext context, PeltaLin.Domain.Services.IPayment payment)
            : base(pageViewModel, context, payment)
        {

        }

        protected override bool DoPay()
        {
            // Only payments that expose IPaymentCallable can be driven, and any other payment
            // fails at once.
            var device = Payment as IPaymentCallable;
            if (device == null) return false;
            // Cleared before starting so the status check inside the loop does not see the outcome
            // of an earlier attempt.
            device.ResetPayStatus();
            var result = false;
            var source = new CancellationTokenSource();
            var cancellationToken = source.Token;
            PaymentWaitingView paymentWaitingView = new PaymentWaitingView(Payment);
            Task.Factory.StartNew(() =>
            {
                // Blocks this worker until the device reports, then closes the dialog if it is
                // still open.
                result = device.DoPay(ShowProgressStep);
                ThreadManager.OnUiThread(() =>
                {
                    if (paymentWaitingView != null && paymentWaitingView.IsVisible)
                    {
                        paymentWaitingView.DialogResult = true;
                        paymentWaitingView.Close();
                    }
                }, true);
            }, cancellationToken);
            while (true)
            {
                // Checked before every dialog display, so a payment that has already finished or
                // failed is never waited on again. Its outcome is read from the status the device
                // set, as the worker may not have stored its result yet.
                if (Payment.PayStatus != PayStatus.Paying)
                    return Payment.PayStatus == PayStatus.Paid;
                // These texts are set again on every pass because a failed manual completion or
                // cancel replaces the dialog with a new one.
                paymentWaitingView.Message = "Key_等待被扫支付完成".Localize("Full", "正在调用支付，请稍等...");
                paymentWaitingView.Title = "Key_支付中".Localize("Full", "支付中");
                paymentWaitingView.CompleteShow = true;
                var dialogResult = paymentWaitingView.ShowDialogEx();
                if (dialogResult == false && !String.IsNullOrEmpty(paymentWaitingView.Note))//完成支付
                {
                    // The text the cashier typed into the dialog is used as the transaction number
                    // for the manual completion.
                    var model = new ManualCompletionInformation() { TransactionNo = paymentWaitingView.Note };
                    if (device.DoManualCompletion(model, ShowProgressStep))
                    {
                        // Cancels the worker's token once the payment is settled by hand; the
                        // device call already running is not interrupted by this.
                        source.Cancel();
                        result = true;
                        return result;
                    }
                    else
                        paymentWaitingView = new PaymentWaitingView(Payment);
                }
                else if (dialogResult != false)
                {
                    // A true result comes from the worker closing the dialog after the device
                    // returned, so result already holds its answer.
                    break;
                }
                else
                {
                    if (device.Cannel(ShowProgressStep))
                    {
                        source.Cancel();
                        result = false;
                        return result;
                    }
                    else
                        paymentWaitingView = new PaymentWaitingView(Payment);
                }
            }
            // Only the path through the break records the outcome in Payed.
            Payed = result;
            return result;
        }

        private void ShowProgressStep(ProgressStep step)
        {
            var src = step.MessageSource;
            AppMessageBox.Show(step.Message, FormStartPosition.CenterScreen);
        }
    }
}
