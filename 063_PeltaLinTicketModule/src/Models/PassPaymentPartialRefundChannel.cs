/*
 * Partial-refund channel that claims money from the payment with code 4 when any returned product
 * was consumed by pass payment. It adds up the refund totals of those products and caps the sum at
 * that payment's refundable amount. It then records the result as a pending refund in the context.
 * Execution does nothing and reports success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;

namespace PeltaLin.TicketModule.Models
{
    internal class PassPaymentPartialRefundChannel : TicketPartialRefundChannelBase
    {
        private const int PassPaymentCode = 4;

        protected override bool CanExecuteCore(TicketPartialRefundContext context)
        {
            var refundablePayments = context.RefundablePayments ?? new List<RefundablePayment>();

            return context.ReturnProductInfos.Any(o => o.ConsumeByPassPayment)
                && refundablePayments.Any(o => o.PaymentCode == PassPaymentCode);
        }

        protected override void GeneratePendingRefundPaymentCore(TicketPartialRefundContext context)
        {
            if (!context.ReturnProductInfos.Any(o => o.ConsumeByPassPayment))
            {
                return;
            }

            var passPaymentRefundablePayment = (context.RefundablePayments ?? new List<RefundablePayment>()).FirstOrDefault(o => o.PaymentCode == PassPaymentCode);

            if (passPaymentRefundablePayment == null)
            {
                return;
            }

            var needRefundAmountByPassPayment = context.ReturnProductInfos.Where(o => o.ConsumeByPassPayment).Sum(o => o.RefundTotalAmount);

            // Example: pass-paid products with refunds of 30 and 20 against 40 refundable give a
            // pending refund of 40, and the context's NeedRefundAmount drops by 40.
            context.MakeAsPendingRefundPayment(passPaymentRefundablePayment, Math.Min(needRefundAmountByPassPayment, passPaymentRefundablePayment.RefundableAmount));
        }

        protected override bool ExecuteCore(TicketPartialRefundContext context, out string message)
        {
            message = string.Empty;
            return true;
        }
    }
}
