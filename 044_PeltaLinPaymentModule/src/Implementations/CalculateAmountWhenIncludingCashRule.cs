/*
 * Splits the payable amount between cash and one other payment. This applies when, counting the
 * payment being typed, exactly two payments allow automatic calculation and one of them is a
 * CashPayment. Payments that do not allow automatic calculation keep their own amounts first, and
 * the rest is shared out. Cash keeps its actual amount unless cash is the typed payment and an
 * amount was typed; the other payment takes the remainder. Unlike the two-payment base rule, this
 * rule also matches when no payment is being typed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Objects;

namespace PeltaLin.PaymentModule.Implementations
{
    /// <summary>
    /// 适用于本次支付列表中【纯支付】状态的项目等于2个，且【现金】在其中
    /// </summary>
    internal class CalculateAmountWhenIncludingCashRule : CalculateAmountRule
    {
        protected override bool MatchCore(CalculateAmountRequest request)
        {
            // A typed payment that does not allow automatic calculation is left to other rules,
            // even when the cash condition holds.
            if (request.InputingRequestPayAmountPayment != null && request.InputingRequestPayAmountPayment.AllowAutoCalculate == false)
            {
                return false;
            }
            // This copies the selected payments and adds the typed one. The count then includes a
            // payment not yet in the list, without changing the request.
            List<IPaymentCalculable> existedPayments = new List<IPaymentCalculable>(request.SelectedPayments ?? new List<IPaymentCalculable>());
            if (request.InputingRequestPayAmountPayment != null && existedPayments.Contains(request.InputingRequestPayAmountPayment) == false)
            {
                existedPayments.Add(request.InputingRequestPayAmountPayment);
            }
            if (existedPayments.Where(o => o.AllowAutoCalculate).Count() == 2)
            {
                if (existedPayments.Where(o => o.AllowAutoCalculate).Any(o => o is CashPayment))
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

            List<IPaymentCalculable> existedPayments = new List<IPaymentCalculable>(request.SelectedPayments ?? new List<IPaymentCalculable>());
            if (request.InputingRequestPayAmountPayment != null && existedPayments.Contains(request.InputingRequestPayAmountPayment) == false)
            {
                existedPayments.Add(request.InputingRequestPayAmountPayment);
            }

            decimal payableAmount = context.PayableAmount;
            // Fixed payments are settled first, and their amounts reduce what cash and the other
            // payment must cover. For example, payable 100 with a fixed payment of 20 leaves 80.
            foreach (IPaymentCalculable payment in existedPayments)
            {
                if (payment.AllowAutoCalculate == false)
                {
                    decimal requestPayAmount = payment.GetValidRequestPayAmount(context, payment.GetActualPayAmount(context));
                    AddOrUpdateCalculatedAmount(response, payment, requestPayAmount);
                    payableAmount -= requestPayAmount;
                }
            }
            IPaymentCalculable cashPayment = existedPayments.Where(o => o is CashPayment).First();
            IPaymentCalculable otherPayment = existedPayments.Where(o => o.AllowAutoCalculate && o != cashPayment).First();
            // Guards the match condition: there must be exactly one automatically calculated
            // payment besides cash.
            if (existedPayments.Where(o => o.AllowAutoCalculate && o != cashPayment).Count() != 1)
            {
                throw new Exception("实现错误");
            }

            // With no typed amount, cash keeps its actual amount and the other payment takes the
            // rest. For example, with 80 left and cash at 50, the other payment gets 30.
            if (request.RequestPayAmountOfInputingPayment == null)
            {
                decimal cashPaymentRequestAmount = cashPayment.GetValidRequestPayAmount(context, cashPayment.GetActualPayAmount(context));
                AddOrUpdateCalculatedAmount(response, cashPayment, cashPaymentRequestAmount);
                AddOrUpdateCalculatedAmount(response, otherPayment, otherPayment.GetValidRequestPayAmount(context, payableAmount - cashPaymentRequestAmount));
            }
            else
            {
                // When cash is typed with an amount, that amount becomes the cash amount and the
                // other payment takes the rest. Typing 70 against 80 leaves 10.
                if (request.InputingRequestPayAmountPayment is CashPayment)
                {
                    decimal cashPaymentRequestAmount = cashPayment.GetValidRequestPayAmount(context, request.RequestPayAmountOfInputingPayment ?? 0);
                    decimal otherPaymentRequestAmount = otherPayment.GetValidRequestPayAmount(context, payableAmount - cashPaymentRequestAmount);
                    AddOrUpdateCalculatedAmount(response, cashPayment, cashPaymentRequestAmount);
                    AddOrUpdateCalculatedAmount(response, otherPayment, otherPaymentRequestAmount);
                }
                else
                {
                    // Here the non-cash payment was typed. Its typed amount is not read: cash
                    // keeps its actual amount and the typed payment receives the remainder.
                    decimal cashPaymentRequestAmount = cashPayment.GetValidRequestPayAmount(context, cashPayment.GetActualPayAmount(context));
                    decimal otherPaymentRequestAmount = otherPayment.GetValidRequestPayAmount(context, payableAmount - cashPaymentRequestAmount);
                    AddOrUpdateCalculatedAmount(response, cashPayment, cashPaymentRequestAmount);
                    AddOrUpdateCalculatedAmount(response, otherPayment, otherPaymentRequestAmount);
                }
            }
        }
    }
}
