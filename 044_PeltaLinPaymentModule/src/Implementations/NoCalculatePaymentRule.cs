/*
 * Assigns each selected payment its amount in a CalculateAmountResponse. Payments that disallow
 * auto calculation are settled first at their validated actual amounts and deducted from the
 * payable amount. Auto-calculable payments then keep their own amounts, and only the payment being
 * typed into receives the remainder, when no amount was typed.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services.Payments;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.PaymentModule.Implementations
{
    class NoCalculatePaymentRule : CalculateAmountRule
    {
        /// <summary>
        /// Matches every request.
        /// </summary>
        protected override bool MatchCore(CalculateAmountRequest request)
        {
            return true;
        }

        protected override void CalculateCore(CalculateAmountRequest request, CalculateAmountResponse response)
        {
            var context = request.PaymentCaculateContext;
            if (context == null)
            {
                throw new Exception();
            }

            decimal restAmount = context.PayableAmount;

            // Copies the selection so that appending the payment being typed into leaves
            // request.SelectedPayments untouched. That payment is appended only when it is not
            // already listed.
            List<IPaymentCalculable> payments = new List<IPaymentCalculable>(request.SelectedPayments ?? new List<IPaymentCalculable>());
            if (request.InputingRequestPayAmountPayment != null && !payments.Contains(request.InputingRequestPayAmountPayment))
            {
                payments.Add(request.InputingRequestPayAmountPayment);
            }

            // Fixed payments go first so that restAmount already excludes them when the remainder
            // is handed out below.
            foreach (var payment in payments.Where(o => !o.AllowAutoCalculate))
            {
                if (!payment.AllowAutoCalculate)
                {
                    decimal amount = payment.GetValidRequestPayAmount(context, payment.GetActualPayAmount(context));
                    AddOrUpdateCalculatedAmount(response, payment, amount);
                    restAmount -= amount;
                }
            }

            foreach (var payment in payments.Where(o => o.AllowAutoCalculate))
            {
                // The remainder is clamped before each payment: payable 100 with fixed payments of
                // 120 leaves -20, which becomes 0.
                if (restAmount < 0)
                {
                    restAmount = 0;
                }
                if (payment != null)
                {
                    decimal actualPayAmount = 0;
                    if (payment == request.InputingRequestPayAmountPayment)
                    {
                        if (request.RequestPayAmountOfInputingPayment.HasValue)
                        {
                            actualPayAmount = payment.GetValidRequestPayAmount(context, request.RequestPayAmountOfInputingPayment.Value);
                            AddOrUpdateCalculatedAmount(response, payment, actualPayAmount);
                        }
                        else
                        {
                            // Example: payable 100, a fixed payment of 30 and an earlier auto
                            // payment of 50 leave 20, which GetValidRequestPayAmount then
                            // validates.
                            actualPayAmount = payment.GetValidRequestPayAmount(context, restAmount);
                            AddOrUpdateCalculatedAmount(response, payment, actualPayAmount);
                        }
                    }
                    else
                    {
                        actualPayAmount = payment.GetValidRequestPayAmount(context, payment.GetActualPayAmount(context));
                        AddOrUpdateCalculatedAmount(response, payment, actualPayAmount);
                    }
                    restAmount -= actualPayAmount;
                }
            }
        }
    }
}
