/*
 * Allocates the outstanding amount of a partial refund across payments that the client refunds
 * itself, leaving out payments taken on a union device. ExecuteCore does no work and reports
 * success, so the work of this channel is the pending-refund list built here.
 */
using System.Linq;
using PeltaLin.Domain.Objects;

namespace PeltaLin.TicketModule.Models
{
    class LocalPaymentPartialRefundChannel : TicketPartialRefundChannelBase
    {
        protected override bool CanExecuteCore(TicketPartialRefundContext context)
        {
            // Unlike the coupon channel, this check does not require RefundableAmount to be above
            // zero. A null payment list is treated as empty.
            return (context.RefundablePayments ?? new System.Collections.Generic.List<RefundablePayment>()).Any(o => !o.RefundByServer && !o.IsPayByUnionDevice());
        }

        protected override void GeneratePendingRefundPaymentCore(TicketPartialRefundContext context)
        {
            if (context.NeedRefundAmount <= 0m)
            {
                return;
            }

            // Sorting by PayMethodType means payments with lower method codes take the outstanding
            // amount first.
            var paymentPendings = (context.RefundablePayments ?? new System.Collections.Generic.List<RefundablePayment>())
                .Where(o => !o.RefundByServer && !o.IsPayByUnionDevice())
                .OrderBy(o => o.PayMethodType)
                .ToList();

            if (!paymentPendings.Any())
            {
                return;
            }
            foreach (var payment in paymentPendings)
            {
                // The loop ends early only if MakeAsPendingRefundPayment lowers NeedRefundAmount,
                // because the value is read again on each pass.
                if (context.NeedRefundAmount <= 0m)
                {
                    return;
                }
                // Example: with 20 still needed and 15 refundable, this payment takes 15. If the
                // need is then 5, the next payment takes 5.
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
