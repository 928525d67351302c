/*
 * Checks that the payments selected in a PaymentCaculateContext settle its payable amount exactly,
 * and returns false with a localized message when they do not. Each selected payment first runs
 * its own Caculate with context.FullCheck switched on. Then the actual amounts of the
 * IPaymentCalculable payments are summed and compared with PayableAmount. Overpayment is accepted
 * only when a CashPayment gives exactly that difference as change.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Linq;

namespace PeltaLin.PaymentModule.Implementations
{
    class AmountService
    {
        public bool CheckSelectedPaymentsPayAmount(PaymentCaculateContext context, out string msg)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            msg = "";

            var paymentSelectionVM = context.SelectedPayments?.ToList();
            // A null or empty selection fails here, before any payment is asked to calculate.
            if (paymentSelectionVM?.Any() != true)
            {
                msg = "未选择任何支付方式".Localize("PeltaLin.PaymentModule");
                return false;
            }
            var hasPrimaryPayment = paymentSelectionVM.Any(o => o.PayMethodType == PayMethodType.Cash);
            // Without a cash-type payment there is nothing to give change from, so the context's
            // change amount is reset to 0.
            if (!hasPrimaryPayment)
            {
                context.ChangeAmount = 0;
            }

            //控制是否在组合付款中的自定义金额支付方式做获取最后金额的最后一条清账
            context.FullCheck = true;

            foreach (var payment in paymentSelectionVM)
            {
                if (!payment.Caculate(context, out msg))
                {
                    // FullCheck is cleared on both exits from the loop, so later calculations run
                    // in normal mode.
                    context.FullCheck = false;
                    return false;
                }
            }
            context.FullCheck = false;
            //判断总支付
            var paidAmount = paymentSelectionVM.OfType<IPaymentCalculable>().Sum(o => o.GetActualPayAmount(context));
            // Example: payable 100 with 120 paid gives -20 (overpaid), while 90 paid gives 10
            // (still owed).
            var balanceAmount = context.PayableAmount - paidAmount;
            var primaryPayment = paymentSelectionVM.OfType<CashPayment>().FirstOrDefault();
            if (balanceAmount < 0)
            {
                if (primaryPayment == null)
                {
                    msg = "支付方式设置支付金额超出应支付金额！".Localize("PeltaLin.PaymentModule");
                    return false;
                }
                // The cash payment's Change must equal the overpayment, for example 20 for a
                // balance of -20, or the check fails.
                if (primaryPayment.Change != Math.Abs(balanceAmount))
                {
                    msg = "找零金额错误！".Localize("PeltaLin.PaymentModule");
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else if (balanceAmount > 0)
            {
                msg = "尚有待收金额，请确认！".Localize("PeltaLin.PaymentModule");
                return false;
            }

            return true;
        }
    }
}
