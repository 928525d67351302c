/*
 * Limits the fast payment flow to one pre-scanned code paid through a POS third-party scan
 * payment. Payment can run only when a scan code is present and exactly one such payment is
 * selected. PayAsync checks this, runs the prepare step on the selection and then hands off to the
 * base flow. The fast third-party path pays through the first selected payment after passing the
 * code through the customer-scan adjustment.
 */
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// 预扫支付的流程
    /// </summary>
    class PrescanThirdPayPosScanCodePaymentProcess : FastPaymentProcess
    {
        public PrescanThirdPayPosScanCodePaymentProcess(PaymentPageViewModel paymentPageViewModel, PaymentCaculateContext context) :
            base(paymentPageViewModel, context)
        {
            IsFastPayByCashEnabled = false;//预扫码时，隐藏快速现金支付的按钮
        }

        /// <summary>
        /// Every failing case returns false with an empty message, so a code with two selected
        /// payments, or with one cash payment, is refused silently.
        /// </summary>
        public override bool CanExecute(out string msg)
        {
            msg = "";

            if (string.IsNullOrWhiteSpace(ScanCode))
            {
                return false;
            }

            // A null selection counts as not executable instead of throwing.
            List<PaymentViewModel> temp = PaymentPageViewModel.SelectedPayments?.ToList();
            if (temp == null)
            {
                return false;
            }

            if (temp.Count == 1 && temp.FirstOrDefault() is ThirdPayPosScanCodePaymentViewModel)
            {
                return true;
            }

            return false;
        }

        protected override void PayAsync()
        {
            string msg = "";

            // The check's message is always empty, so a refusal ends the flow without telling the
            // user.
            if (!CanExecute(out msg))
            {
                return;
            }

            WriteInfoLog("发起支付流程", true);

            // Prepare runs before the base flow, so a failed pre-check is logged and ends here
            // without any payment starting.
            if (!this.Prepare(PaymentPageViewModel.SelectedPayments))
            {
                WriteInfoLog("预检失败，支付流程结束。", true);
                return;
            }

            //否则，就是常规的支付流程
            base.PayAsync();
        }


        protected override bool FastPayByThirdPay(string scanCode)
        {            
            // Anything other than a third-party POS scan payment in first place, or no selection
            // at all, yields false.
            ThirdPayPosScanCodePaymentViewModel payment = PaymentPageViewModel.SelectedPayments?.ToList()?.FirstOrDefault() as ThirdPayPosScanCodePaymentViewModel;
            if (payment == null)
            {
                return false;
            }

            // scanCode is passed by reference, so the value handed to PayForThirdPay may differ
            // from the one received.
            AlipayCustomerPayScanCode(payment.PaymentCode, ref scanCode);

            return PayForThirdPay(payment, scanCode);
        }
    }
}
