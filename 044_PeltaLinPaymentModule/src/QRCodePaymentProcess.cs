/*
 * Handles a payment started from a collection code. It either selects the visible customer-scan
 * payment whose code matches PaymentCode or opens the method-selection dialog, then pays whatever
 * is selected afterwards. On success it closes the process window and runs the context's
 * pre-completion check. It then runs completion, inline or on a background task as the context
 * decides, and closes the main window unless the pre-check failed. It also reports manual ticket
 * printing as unavailable and closes the process window when the transaction is exited.
 */
using PeltaLin.Domain;
using PeltaLin.UIKit;
using System.Linq;
using System.Threading.Tasks;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// 使用二维码的支付流程
    /// </summary>
    class QRCodePaymentProcess : PaymentProcess, IQRCodePaymentProcess
    {
        public QRCodePaymentProcess(PaymentPageViewModel paymentPageViewModel, Domain.Objects.PaymentCaculateContext context) :
            base(paymentPageViewModel, context)
        {
        }

        /// <summary>
        /// 收款码的标识
        /// </summary>
        public int PaymentCode { get; set; }

        /// <summary>
        /// As written here it always allows execution with an empty message.
        /// </summary>
        public override bool CanExecute(out string msg)
        {
            msg = string.Empty;
            return true;
        }

        protected override void PayAsync()
        {
            string msg;
            if (!CanExecute(out msg))
            {
                Controller?.ShowErrorToast(msg);
                return;
            }

            // With no visible payments there is nothing to preselect or offer, so the flow stops
            // before anything is logged.
            if (!PaymentPageViewModel.VisiblePayments.Any())
            {//没有支付方式
                return;
            }

            WriteInfoLog("发起支付流程。", true);

            PaymentViewModel temp = null;

            // Zero means no code was set. A nonzero code with no matching visible payment, or
            // whose match isn't a customer-scan payment, leaves temp null and falls back to the
            // dialog.
            if (PaymentCode != default(int))
            {
                temp = PaymentPageViewModel.VisiblePayments.FirstOrDefault(o => o.PaymentCode == this.PaymentCode) as ThirdPayCustomerScanCodePaymentViewModel;
            }

            if (temp == null)
            {
                Controller?.OpenSelectPaymentMethodDialog();
            }
            else
            {
                // A refused amount stops the flow, so nothing is paid with an unconfirmed amount.
                if (temp.SelectPayment() && !temp.ConfirmPayAmount())
                {
                    return;
                }
            }

            // The selection is read again here, so it covers both the preselected payment and
            // anything chosen in the dialog; an empty selection ends without paying.
            var selectedPays = PaymentPageViewModel.SelectedPayments.ToList();
            if (selectedPays.Any())
            {
                InternalPayAsync(selectedPays);
            }
        }

        protected override void OnPaySuccess()
        {
            // Base success handling runs first; the window and completion work is then queued
            // through PeltalinApplication.Invoke.
            base.OnPaySuccess();

            PeltalinApplication.Invoke(() =>
            {
                try
                {
                    Controller?.ClosePaymentProcessWindow();

                    string msg = null;
                    // A failed pre-check logs and shows its message, then skips completion and
                    // leaves the main window open.
                    if (!Context.OnCompletedBefore(ref msg))
                    {
                        Logger.Info(LogBuilder.Create(PaymentPageViewModel).AddDescriptionTag("Error").AddDescriptionTag("QRCodePaymentProcess.OnPaySuccess").AddDescriptionTag("Context.OnCompletedBefore").AddMessage(msg));
                        Controller?.ShowMessage(msg);
                        return;
                    }

                    if (Context.EnableSyncComplete())
                    {
                        if (!Context.OnCompleted(ref msg))
                        {
                            Logger.Info(LogBuilder.Create(PaymentPageViewModel).AddDescriptionTag("Error").AddDescriptionTag("QRCodePaymentProcess.OnPaySuccess").AddDescriptionTag("Context.OnCompleted").AddMessage(msg));
                            Controller?.ShowMessage(msg);
                        }
                    }
                    else
                    {
                        // Controller is copied to a local before the task starts, so the
                        // background callback uses the controller that is current at this moment.
                        var viewController = Controller;
                        Task.Factory.StartNew(() =>
                        {
                            if (!Context.OnCompleted(ref msg))
                            {
                                Logger.Info(LogBuilder.Create(PaymentPageViewModel).AddDescriptionTag("Error").AddDescriptionTag("QRCodePaymentProcess.OnPaySuccess").AddDescriptionTag("Context.OnCompletedAsync").AddMessage(msg));
                                viewController?.ShowMessage(msg);
                            }
                        });
                    }

                    // The background completion task is not awaited, so its failure message can
                    // appear after the main window has been closed.
                    Controller?.ClosePaymentMainWindow();
                }
                catch (System.Exception ex)
                {
                    // Exceptions are logged and swallowed, so the windows stay as they were at the
                    // point of the throw.
                    Logger.Info(LogBuilder.Create(PaymentPageViewModel).AddDescriptionTag("Error").AddDescriptionTag("QRCodePaymentProcess.OnPaySuccess").AddDescriptionTag("Exception").AddMessage(ex.ToString()));
                }
            });
        }

        protected override void OnProcessCompleted(PaymentOperationCompletedEventArgs e)
        {
            // Only an exit-transaction operation closes the process window; other operations are
            // ignored, and the base handler is never called.
            if (e.CurrentPaymentOperation == PaymentOperation.ExitTransaction)
            {
                Controller?.ClosePaymentProcessWindow();
            }
        }

        public override bool ManualPrintTicketOnPayCompletedEnable
        {
            get
            {
                // Manual ticket-printing control is reported as unavailable, and the setter below
                // ignores every request.
                return false;
            }
        }

        public override void SetPrintTicketOnPayCompleted(bool isEnabled)
        {
            return;
        }
    }
}
