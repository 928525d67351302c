/*
 * Handles a typed payment when, counting it, exactly one payment allows automatic calculation.
 * Payments that do not allow it keep their validated actual amounts, which are subtracted from the
 * payable amount. The single automatically calculated payment absorbs what is left. If that
 * payment is the one being typed and an amount was typed, the typed amount is used instead of the
 * remainder.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;

namespace PeltaLin.PaymentModule.Implementations
{
    /// <summary>
    /// 适用于本次支付列表中【纯支付】状态的项目等于1个的情况
    /// </summary>
    internal class OneCalculablePaymentRule : CalculateAmountRule
    {
        protected override bool MatchCore(CalculateAmountRequest request)
        {
            // A typed payment is required; a request without one never matches this rule.
            if (request.InputingRequestPayAmountPayment != null)
            {
                List<IPaymentCalculable> existedPayments = new List<IPaymentCalculable>(request.SelectedPayments ?? new List<IPaymentCalculable>());
                if (existedPayments.Contains(request.InputingRequestPayAmountPayment) == false)
                {
                    existedPayments.Add(request.InputingRequestPayAmountPayment);
                }
                if (existedPayments.Where(o => o.AllowAutoCalculate).Count() == 1)
                {
                    return true;
                }
            }
            return false;
        }

        protected override void CalculateCore(CalculateAmountRequest request, CalculateAmountResponse response)
        {
            PaymentCaculateContext context = request.PaymentCaculateContext;
            if (context == null)
            {
                throw new Exception();
            }

            decimal payableAmount = context.PayableAmount;
            IPaymentCalculable lastPayment = null;
            List<IPaymentCalculable> existedPayments = new List<IPaymentCalculable>(request.SelectedPayments ?? new List<IPaymentCalculable>());
            if (request.InputingRequestPayAmountPayment != null && existedPayments.Contains(request.InputingRequestPayAmountPayment) == false)
            {
                existedPayments.Add(request.InputingRequestPayAmountPayment);
            }
            // One pass settles the fixed payments and finds the single automatic one. A second
            // automatic payment is an implementation error, because MatchCore counted exactly one.
            // For example, payable 100 with fixed payments of 30 and 20 leaves 50 for the
            // automatic payment.
            foreach (IPaymentCalculable payment in existedPayments)
            {
                if (payment.AllowAutoCalculate == false)
                {
                    decimal requestPayAmount = payment.GetValidRequestPayAmount(context, payment.GetActualPayAmount(context));
                    AddOrUpdateCalculatedAmount(response, payment, requestPayAmount);
                    payableAmount -= requestPayAmount;
                }
                else if (lastPayment == null)
                {
                    lastPayment = payment;
                }
                else
                {
                    throw new Exception("实现错误");
                }
            }

            // An automatic payment must have been found before any remainder is assigned.
            if (lastPayment == null)
            {
                throw new Exception("实现错误");
            }

            if (request.InputingRequestPayAmountPayment == null)
            {
                AddOrUpdateCalculatedAmount(response, lastPayment, lastPayment.GetValidRequestPayAmount(context, payableAmount));
            }
            else
            {
                if (lastPayment == request.InputingRequestPayAmountPayment)
                {
                    // A typed amount wins over the remainder. With no amount typed, the payment
                    // still receives the remainder, 50 in the example above.
                    AddOrUpdateCalculatedAmount(response, lastPayment, lastPayment.GetValidRequestPayAmount(context, request.RequestPayAmountOfInputingPayment ?? payableAmount));
                }
                else
                {
                    // The typed payment was a fixed one and was already stored with its actual
                    // amount in the loop, without reading its typed amount. The automatic payment
                    // takes what remains.
                    AddOrUpdateCalculatedAmount(response, lastPayment, lastPayment.GetValidRequestPayAmount(context, payableAmount));
                }
            }
        }
    }
}
