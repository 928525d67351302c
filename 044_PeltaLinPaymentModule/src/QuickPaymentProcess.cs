/*
 * Pays a store order with one preset payment method. After the base pre-pay checks pass, it
 * requires PaymentCode and looks the method up among all payments. It then clears the current
 * selection, selects that method and, for cash, asks for the amount through the quick-payment
 * controller before confirming the amount. Any failed step stops payment from starting, and most
 * failures are logged.
 */
using PeltaLin.Domain;
using System.Linq;

namespace PeltaLin.PaymentModule
{
    class QuickPaymentProcess : StoreOrderPaymentProcess, IQuickPaymentProcess
    {
        public QuickPaymentProcess(PaymentPageViewModel paymentPageViewModel, Domain.Objects.PaymentCaculateContext context) :
            base(paymentPageViewModel, context)
        {

        }

        public int? PaymentCode { get; set; }

        public override bool CanExecute(out string msg)
        {
            msg = "";

            // A null code fails with an empty message, so BeforeStartPay stops without a log
            // entry.
            if (!PaymentCode.HasValue)
            {
                return false;
            }

            return true;
        }


        protected override bool BeforeStartPay()
        {
            if (!base.BeforeStartPay())
            {
                return false;
            }

            string msg = "";
            if (!CanExecute(out msg))
            {
                return false;
            }

            var code = this.PaymentCode;
            // The search covers all payments, not only the visible ones.
            var payment = PaymentPageViewModel.AllPayments.FirstOrDefault(o => o.PaymentCode == code);
            if (payment == null)
            {
                Controller.ShowMessage("当前支付方式不可用！".Localize("PeltaLin.PaymentModule"));
                WriteInfoLog($"当前支付方式不可用！(code:{code})", true);
                return false;
            }

            // This runs only after the lookup succeeds, so an unavailable code leaves the existing
            // selection untouched.
            PaymentPageViewModel.ClearSelectedPayments(true);

            if (!payment.SelectPayment())
            {
                WriteInfoLog($"{payment.PaymentName}({payment.PaymentCode})Select失败！", true);
                return false;
            }

            // For cash, a false result from the amount dialog stops the start without a log entry.
            if (payment is CashPaymentViewModel && !(Controller as QuickPaymentViewController).OpenInputCashPayAmountDialog(payment as CashPaymentViewModel))
            {
                return false;
            }

            if (!payment.ConfirmPayAmount())
            {
                WriteInfoLog($"{payment.PaymentName}({payment.PaymentCode})ConfirmPayAmount失败！", true);
                return false;
            }

            return true;
        }
    }
}
