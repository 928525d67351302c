/*
 * Allocates the outstanding amount of a partial refund across coupon payments that the server
 * refunds. CanExecuteCore reports whether any such payment exists.
 * GeneratePendingRefundPaymentCore walks those payments and records a pending refund for each one
 * through the context. ExecuteCore does no work and reports success.
 */
using System.Linq;
using PeltaLin.Domain.Objects;

namespace PeltaLin.TicketModule.Models
{
    class CouponPartialRefundChannel : TicketPartialRefundChannelBase
    {
        protected override bool CanExecuteCore(TicketPartialRefundContext context)
        {
            var refunds = context.RefundablePayments;
            if (refunds == null)
            {
                return false;
            }

            // A payment qualifies only when all three hold: the server refunds it, its refundable
            // amount is above zero, and its method is CommonCoupon.
            return refunds.Any(o => o.RefundByServer && o.RefundableAmount > 0m && o.PayMethodType == (int)PayMethodType.CommonCoupon);
        }

        protected override void GeneratePendingRefundPaymentCore(TicketPartialRefundContext context)
        {
            if (context.NeedRefundAmount <= 0m)
            {
                return;
            }

            var ticket = context.Request;
            // A null RefundablePayments is treated as empty. After the filter every item has the
            // same PayMethodType, and OrderBy is stable, so the payments keep their original
            // order.
            var paymentPendings = (context.RefundablePayments ?? new System.Collections.Generic.List<PeltaLin.Domain.Objects.RefundablePayment>())
                .Where(o => o.RefundByServer && o.RefundableAmount > 0m && o.PayMethodType == (int)PayMethodType.CommonCoupon)
                .OrderBy(o => o.PayMethodType)
                .ToList();

            if (!paymentPendings.Any())
            {
                return;
            }
            foreach (var payment in paymentPendings)
            {
                // NeedRefundAmount is reread on each pass, so the loop stops early only if
                // MakeAsPendingRefundPayment lowers it.
                if (context.NeedRefundAmount <= 0m)
                {
                    return;
                }
                // Example: with 30 still needed and 50 refundable, the pending amount is 30. With
                // 80 needed and 50 refundable, it is the full 50.
                if (payment.RefundableAmount <= context.NeedRefundAmount)
                {
                    context.MakeAsPendingRefundPayment(payment, payment.RefundableAmount);
                }
                else
                {
                    context.MakeAsPendingRefundPayment(payment, context.NeedRefundAmount);
                }
            }
        }

        protected override bool ExecuteCore(TicketPartialRefundContext context, out string message)
        {
            message = string.Empty;
            return true;
        }
    }
}
