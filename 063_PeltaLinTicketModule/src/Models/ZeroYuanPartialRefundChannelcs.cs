/*
 * Partial-refund channel for refunds whose total is zero. It applies when the request's refund
 * total is 0, unless the only returned product was consumed by pass payment. Planning records a 0
 * refund against the first refundable payment whose code is not 4, and execution does nothing and
 * reports success.
 */
using System.Linq;
using PeltaLin.Domain.Objects;

namespace PeltaLin.TicketModule.Models
{
    internal class ZeroYuanPartialRefundChannelcs : TicketPartialRefundChannelBase
    {
        private const int PassPaymentCode = 4;

        protected override bool CanExecuteCore(TicketPartialRefundContext context)
        {
            if (context.Request.RefundTotalAmount == 0m && context.ReturnProductInfos.Any())
            {
                //  应付金额为0但支付方式不是会员储值的情形下，需要退款；总金额退为0的Ticket不需要退
                if (context.ReturnProductInfos.Any(o => o.ConsumeByPassPayment) && context.ReturnProductInfos.Count() == 1)
                {
                    return false;
                }

                return true;
            }

            return false;
        }

        protected override void GeneratePendingRefundPaymentCore(TicketPartialRefundContext context)
        {
            if (context.Request.RefundTotalAmount == 0m)
            {
                // Reads RefundablePayments without a null fallback; the base CanExecute has
                // already returned false when it was null or empty.
                var firstRefundablePayment = context.RefundablePayments.FirstOrDefault(o => o.PaymentCode != PassPaymentCode);
    
                if (firstRefundablePayment != null)
                {
                    context.MakeAsPendingRefundPayment(firstRefundablePayment, 0m);                    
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
