/*
 * Checks scanned codes against fixed prefixes to route them to a matching coupon payment, and
 * passes unmatched codes to the base check. A matched code must have a payment with that code, an
 * unpaid amount left and an unpaid CommonCouponPaymentViewModel. The scan then drives that
 * payment's UI on the dispatcher: select it, pause, search the coupon and confirm.
 */
using log4net;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PosTouch.Views;
using System;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using PeltaLin.PaymentModule;

namespace PosTouch.ViewModels.Payments
{
    using PeltaLin.Infrastructure.Localization;
    using PeltaLin.Infrastructure.Threading;

    /// <summary>
    /// 支持特殊的二维码格式／支付平台，如coco 支付平台
    /// </summary>
    public class TalleNorPaymentViewController : PaymentViewController
    {
        public TalleNorPaymentViewController(PaymentPageViewModel pageViewModel, PaymentCaculateContext context) : base(pageViewModel, context)
        {

        }

        protected override bool CheckScanCode(string scanCode)
        {
            // A null or empty scan is never handled.
            if (string.IsNullOrEmpty(scanCode))
            {
                return false;
            }
            int payCode = 0;

            // Prefixes are only checked when the code is longer than 8 characters: "10012345" (8
            // chars) goes to the base check, "100123456" maps to -5002.
            if (scanCode.Length > 8)
            { //暫時寫死

                if (scanCode.StartsWith("100") || scanCode.StartsWith("ebuy", StringComparison.CurrentCultureIgnoreCase))
                {
                    payCode = -5002;
                }
                else if (scanCode.StartsWith("866") || scanCode.StartsWith("886"))
                {
                    payCode = -5001;
                }
                else if (scanCode.StartsWith("77"))//街口
                {
                    payCode = -5003;
                }
            }
            if (payCode == 0)
            {
                return base.CheckScanCode(scanCode);
            }

            if (payCode == 0)
            {
                return false;
            }
            // The payment is looked up by code among AllPayments, and the scan is rejected if none
            // exists.
            PaymentViewModel model = pageViewModel.AllPayments.FirstOrDefault(o => o.PaymentCode == payCode);
            if (model == null)
            {
                return false;
            }

            // Example: payable 100 with 100 already paid by this payment gives left 0, so the scan
            // is rejected.
            var left = context.PayableAmount - context.GetPaidAmount(model.Payment);
            if (left <= 0)
            {
                return false;
            }

            var couponPayment = model as CommonCouponPaymentViewModel;
            if (couponPayment == null || couponPayment.Payed)
            {
                return false;
            }

            // The select command runs at Background priority with the flag true, and the
            // search-and-confirm step is queued with the flag false after a 50 ms pause.
            ThreadManager.OnUiThread(() =>
            {
                ViewCommandExecutor.RunCommand(couponPayment.SelectCommand);
            }, true, DispatcherPriority.Background);

            Thread.Sleep(50);
            ThreadManager.OnUiThread(() =>
            {
                couponPayment.SearchCoupon(scanCode);
                ViewCommandExecutor.RunCommand(couponPayment.ConfirmCommand);
            }, false, DispatcherPriority.Background);

            // True tells the caller the scan was taken by this coupon payment.
            return true;
        }
    }
}
