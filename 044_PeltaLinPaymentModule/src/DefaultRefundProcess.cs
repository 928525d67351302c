/*
 * Runs the default refund flow for the payment page. RefundAsync checks that refund methods are
 * selected, hands them to the base InternalRefund on a background task, and lets the controller
 * show a waiting state. Prepare validates the amounts and the order confirmation, then sets the
 * print-ticket mode. OnProcessCompleted closes the refund window and, on success, finishes the
 * order and closes the main payment window. Print choices are stored both in the shared context
 * and in this instance.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;

namespace PeltaLin.PaymentModule
{
    internal class DefaultRefundProcess : RefundProcess
    {
        /// <summary>
        /// Turned on when the print mode is ManualPrint; nothing in this class turns it off again,
        /// so it stays true for the life of this process object.
        /// </summary>
        bool _printTicketOnRefundCompletedEnable;

        internal DefaultRefundProcess(PaymentPageViewModel paymentPageViewModel, IPaymentRefundCaculateContext context) : base(paymentPageViewModel, context)
        {
        }

        public override void RefundAsync()
        {
            // Ignores repeat calls while a refund is already running, so a second click cannot
            // start another background refund.
            if (IsProcessing)
            {
                return;
            }
            IEnumerable<RefundViewModel> refundMethods = null;
            // Copied into a list so the background task works on a snapshot that later selection
            // changes in the UI do not affect.
            refundMethods = this.PaymentPageViewModel.SelectRefundMethodViewModel.SelectedRefundMethods.ToList();
            if (refundMethods == null || !refundMethods.Any())
            {
                Controller?.ShowErrorToast("请先选择退款方式".Localize("PeltaLin.PaymentModule"));
                return;
            }
            // InternalRefund runs off the UI thread; the waiting call below runs as soon as the
            // task is queued, not after it finishes.
            Task.Factory.StartNew(() =>
            {
                InternalRefund(refundMethods);
            });
            Controller?.WaittingRefund(this);
        }

        /// <summary>
        /// Checks run in order and stop at the first failure, which shows its message; printing is
        /// set up only when both the amount check and the order confirmation pass.
        /// </summary>
        protected override bool Prepare(IEnumerable<RefundViewModel> refundMethods)
        {
            string msg = "";
            //判断申请退款的金额和退款方式订单的金额是否相符
            if (!CheckRequestRefundAmount(refundMethods, out msg))
            {
                Controller?.ShowMessage(msg);
                return false;
            }
            //必须先判断订单是否需要确认
            if (!Context.OrderConfirmation(out msg))
            {
                Controller?.ShowMessage(msg);
                return false;
            }
            //退款订单需要打印
            InitPrintTicket();
            return true;
        }

        /// <summary>
        /// 判断申请退款的金额和退款方式订单的金额是否相符
        /// </summary>
        /// <param name="refundMethods"></param>
        /// <returns></returns>
        private bool CheckRequestRefundAmount(IEnumerable<RefundViewModel> refundMethods, out string msg)
        {
            msg = "";
            // For each method whose requested amount differs from its current RefundAmount, the
            // payment is recalculated for the request; a rejected recalculation ends the check
            // with that message.
            foreach (var refundMethod in refundMethods)
            {
                if (refundMethod.RequestRefundAmount != null)
                {
                    if (refundMethod.RefundAmount != refundMethod.RequestRefundAmount.Value)
                    {
                        if (!refundMethod.SetRefundAmount(refundMethod.RequestRefundAmount, out msg))
                        {
                            return false;
                        }
                    }
                }
            }

            // The total comes from each Payment.PayAmount, which SetRefundAmount may have just
            // changed. Example: payments of 30 and 70 against a context RefundAmount of 100 pass,
            // while 30 and 60 fail with the message below.
            decimal sum = decimal.Zero;

            foreach (var payment in refundMethods.Select(o => o.Payment).ToList())
            {
                sum += payment.PayAmount;
            }

            if (sum == Context.RefundAmount)
            {
                return true;
            }
            msg = "实际退款金额不等于应退款金额，请检查。".Localize("PeltaLin.PaymentModule");

            return false;
        }

        /// <summary>
        /// 退款订单需要打印
        /// </summary>
        private void InitPrintTicket()
        {
            // AutoPrint turns ticket printing on in the context and every other mode turns it off;
            // ManualPrint also enables the manual print option exposed below.
            var setting = ObjectsContainer.GetObject<IPaymentSettingsService>().GetSettings();
            if (setting.CurrentPrintTicketMode == PrintTicketMode.AutoPrint)
            {
                SetPrintTicketOnRefundCompleted(true);
            }
            else
            {
                SetPrintTicketOnRefundCompleted(false);
            }

            if (setting.CurrentPrintTicketMode == PrintTicketMode.ManualPrint)
            {
                _printTicketOnRefundCompletedEnable = true;
            }
        }

        public override bool ManualPrintTicketOnRefundCompletedEnable => _printTicketOnRefundCompletedEnable;

        /// <summary>
        /// Only a PaymentCaculateContext stores the flag; any other context type ignores the call.
        /// </summary>
        public override void SetPrintTicketOnRefundCompleted(bool isEnabled)
        {
            (Context as PaymentCaculateContext)?.SetIsPrintTicket(isEnabled);
        }

        protected override void OnProcessCompleted(bool refundSuccess)
        {
            var msg = "";
            PaymentViewController controller = Controller;
            // The refund window closes whether or not the refund succeeded; a failed refund does
            // nothing else here.
            controller.CloseRefundProcessWindow();
            if (refundSuccess)
            {
                // The print mode here is read from the page's settings view model, not from the
                // settings service used in InitPrintTicket.
                if (this.PaymentPageViewModel.PaymentSettingsViewModel.CurrentPrintTicketMode == PrintTicketMode.ManualPrint)
                {
                    controller.OpenRefundCompletedDialog(this);
                }
                // If the pre-completion step fails, its message is shown and the main payment
                // window stays open; a failure in OnCompleted is shown, but the window still
                // closes.
                if (!Context.OnCompletedBefore(out msg))
                {
                    controller.ShowMessage(msg);
                    return;
                }
                if (!Context.OnCompleted(out msg))
                {
                    controller.ShowMessage(msg);
                }
                //!!!临时方案（权宜之计）：为了不影响其他模块的逻辑，退款处理后立刻关闭弹窗。
                controller.ClosePaymentMainWindow();
            }
        }
    }
}
