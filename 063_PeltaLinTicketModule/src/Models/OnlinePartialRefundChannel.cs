using System.Linq;
using PeltaLin.Domain.Objects;

namespace PeltaLin.TicketModule.Models
{
    class OnlinePartialRefundChannel : TicketPartialRefundChannelBase
    {
        /// <summary>
        /// Exchange payments are skipped by matching PaymentCode against the PayMethodType value.
        /// </summary>
        private int[] _ignorePayments = new int[] {
            (int)PayMethodType.Exchange,
        };
        
        protected override bool CanExecuteCore(TicketPartialRefundContext context)
        {
            var refunds = context.RefundablePayments;
            if (refunds == null)
            {
                return false;
            }

            return refunds.Any(o => o.RefundByServer && o.RefundableAmount > 0m);
        }

        protected override void GeneratePendingRefundPaymentCore(TicketPartialRefundContext context)
        {
            if (context.NeedRefundAmount <= 0m)
            {
                return;
            }
            var ticket = context.Request;
            // Coupons are excluded because CouponPartialRefundChannel allocates them.
            var paymentPendings = (context.RefundablePayments ?? new System.Collections.Generic.List<RefundablePayment>())
                .Where(o=> !_ignorePayments.Contains(o.PaymentCode))
                .Where(o => o.RefundByServer)
                .Where(o => o.PayMethodType != (int)PayMethodType.CommonCoupon)
                .OrderBy(o => o.PayMethodType)
                .ToList();

            if (!paymentPendings.Any())
            {
                return;
            }
            foreach (var payment in paymentPendings)
            {
                if (context.NeedRefundAmount <= 0m)
                {
                    return;
                }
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
