/*
 * Splits the payable amount when the payment being typed into is cash and auto-calculable.
 * Payments that are not auto-calculated are fixed at their validated actual amounts and subtracted
 * from the payable total. The single other auto-calculated payment keeps its own requested amount.
 * Cash takes the typed amount, or the remainder when nothing was typed.
 */
using PeltaLin.Domain.Objects;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.PaymentModule.Implementations
{
    class NotAllowedCalculationCashInputRule : TwoCalculablePaymentRule
    {
        protected override bool MatchCore(CalculateAmountRequest request)
        {
            // Mirrors the non-cash rule's match, except that the inputting payment must be a
            // CashPayment.
            if (base.MatchCore(request)
                && request.InputingRequestPayAmountPayment is CashPayment
                && request.InputingRequestPayAmountPayment.AllowAutoCalculate)
            {
                return true;
            }
            return false;
        }

        protected override void CalculateCore(CalculateAmountRequest request, CalculateAmountResponse response)
        {
            var PaymentCaculateContext = request.PaymentCaculateContext as PaymentCaculateContext;
            if (PaymentCaculateContext == null)
                throw new Exception();

            var payments = new List<IPaymentCalculable>(request.SelectedPayments ?? new List<IPaymentCalculable>());
            if (request.InputingRequestPayAmountPayment != null && !payments.Contains(request.InputingRequestPayAmountPayment))
                payments.Add(request.InputingRequestPayAmountPayment);

            var unknownTotal = PaymentCaculateContext.PayableAmount;

            //隐藏栏位直接加进已知收款
            foreach (var p in payments)
            {
                if (!p.AllowAutoCalculate)
                {
                    var value = p.GetValidRequestPayAmount(PaymentCaculateContext, p.GetActualPayAmount(PaymentCaculateContext));
                    AddOrUpdateCalculatedAmount(response, p, value);
                    unknownTotal -= value;
                }
            }

            //非隐藏栏位会有两个，一个输入项，一个唯一的自动计算栏位
            var cashPayment = request.InputingRequestPayAmountPayment;
            var autoCalculateNotCashPayment = payments.Where(o => o.AllowAutoCalculate && o != cashPayment).First();

            // As in the non-cash rule, exactly one other auto-calculated payment must exist; First
            // throws when there is none.
            if (payments.Where(o => o.AllowAutoCalculate && o != cashPayment).Count() != 1)  //理论上是1个
                throw new Exception("实现错误");

            if (request.InputingRequestPayAmountPayment == null) //输入项空白 
            {
                var value = autoCalculateNotCashPayment.GetValidRequestPayAmount(PaymentCaculateContext, autoCalculateNotCashPayment.GetActualPayAmount(PaymentCaculateContext));
                AddOrUpdateCalculatedAmount(response, autoCalculateNotCashPayment, value);

                AddOrUpdateCalculatedAmount(response, cashPayment, cashPayment.GetValidRequestPayAmount(PaymentCaculateContext, unknownTotal - value));
            }
            else
            {
                // Here GetRequestPayAmount is passed without a 0 default, so a missing amount
                // reaches GetValidRequestPayAmount unchanged.
                var value = autoCalculateNotCashPayment.GetValidRequestPayAmount(PaymentCaculateContext, request.GetRequestPayAmount(autoCalculateNotCashPayment));

                // For example, with unknownTotal 70 and the other payment at 25, cash gets 45 when
                // nothing is typed. If 60 is typed, cash gets 60 and the other payment stays at
                // 25.
                AddOrUpdateCalculatedAmount(response, cashPayment, cashPayment.GetValidRequestPayAmount(PaymentCaculateContext, request.RequestPayAmountOfInputingPayment ?? (unknownTotal - value)));
                AddOrUpdateCalculatedAmount(response, autoCalculateNotCashPayment, value);
            }

        }
    }
}
