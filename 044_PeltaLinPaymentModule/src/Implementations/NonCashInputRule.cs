/*
 * Splits the payable amount when the payment being typed into is non-cash and auto-calculable, and
 * exactly one other auto-calculable payment is present. The working list is the selected payments
 * plus the inputting one. Each payment that is not auto-calculated is fixed at its validated
 * actual amount and subtracted from the payable total. The remainder is then shared between the
 * inputting payment and the single other auto-calculated one. A cash counterpart keeps its own
 * requested amount, while a non-cash counterpart absorbs whatever the typed amount leaves.
 */
using PeltaLin.Domain.Objects;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.PaymentModule.Implementations
{
    class NonCashInputRule : TwoCalculablePaymentRule
    {
        protected override bool MatchCore(CalculateAmountRequest request)
        {
            // Requires the base two-calculable match plus a non-cash, auto-calculable inputting
            // payment. The cash counterpart of this condition is matched by
            // NotAllowedCalculationCashInputRule.
            if (base.MatchCore(request)
                && !(request.InputingRequestPayAmountPayment is CashPayment)
                && request.InputingRequestPayAmountPayment.AllowAutoCalculate)        //输入项非现金
            {
                return true;
            }
            return false;
        }

        protected override void CalculateCore(CalculateAmountRequest request, CalculateAmountResponse response)
        {
            // Throws when the context is not a PaymentCaculateContext, since the payable amount
            // and every validation call below read from it.
            var PaymentCaculateContext = request.PaymentCaculateContext as PaymentCaculateContext;
            if (PaymentCaculateContext == null)
                throw new Exception();

            // Copies the selection so the inputting payment can be appended without altering
            // request.SelectedPayments; a null selection becomes an empty list.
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
                    // For example, a payable amount of 100 with a hidden payment validated at 30
                    // leaves unknownTotal at 70 for the two visible payments.
                    unknownTotal -= value;
                }
            }

            //非隐藏栏位会有两个，一个输入项，一个唯一的自动计算栏位
            var inputPayment = request.InputingRequestPayAmountPayment;
            var autoCalculateNotInputPayment = payments.Where(o => o.AllowAutoCalculate && o != inputPayment).First();
            // First throws when no such payment exists, and this count check then rejects the case
            // of more than one.
            if (payments.Where(o => o.AllowAutoCalculate && o != inputPayment).Count() != 1)  //理论上是1个
                throw new Exception("实现错误");

            if (request.InputingRequestPayAmountPayment == null) //输入项空白 
            {
                var value = autoCalculateNotInputPayment.GetValidRequestPayAmount(PaymentCaculateContext, autoCalculateNotInputPayment.GetActualPayAmount(PaymentCaculateContext));
                AddOrUpdateCalculatedAmount(response, autoCalculateNotInputPayment, value);

                AddOrUpdateCalculatedAmount(response, inputPayment, inputPayment.GetValidRequestPayAmount(PaymentCaculateContext, unknownTotal - value));
            }
            else //输入项有内容
            {
                var autoCalculatePaymentValue = autoCalculateNotInputPayment.GetValidRequestPayAmount(PaymentCaculateContext, request.GetRequestPayAmount(autoCalculateNotInputPayment) ?? 0);
                if (request.RequestPayAmountOfInputingPayment.HasValue)
                {
                    var inputPaymentValue = inputPayment.GetValidRequestPayAmount(PaymentCaculateContext, request.RequestPayAmountOfInputingPayment);
                    // A cash counterpart keeps its own requested amount, or 0 if it has none,
                    // rather than the remainder. Assuming validation changes nothing, unknownTotal
                    // 70 with 50 typed and 40 requested on cash yields 50 and 40, not 50 and 20.
                    if (autoCalculateNotInputPayment is CashPayment)
                    {
                        AddOrUpdateCalculatedAmount(response, inputPayment, inputPaymentValue);
                        AddOrUpdateCalculatedAmount(response, autoCalculateNotInputPayment, autoCalculatePaymentValue);
                    }
                    else
                    {
                        AddOrUpdateCalculatedAmount(response, inputPayment, inputPaymentValue);
                        // A non-cash counterpart takes the remainder: unknownTotal 70 with 50
                        // typed gives it 20.
                        AddOrUpdateCalculatedAmount(response, autoCalculateNotInputPayment, autoCalculateNotInputPayment.GetValidRequestPayAmount(PaymentCaculateContext, unknownTotal - inputPaymentValue));
                    }
                }
                else
                {
                    // With no typed amount, the counterpart keeps its requested amount and the
                    // inputting payment takes the rest, so 70 with 25 requested gives the input
                    // 45.
                    AddOrUpdateCalculatedAmount(response, autoCalculateNotInputPayment, autoCalculatePaymentValue);
                    AddOrUpdateCalculatedAmount(response, inputPayment, inputPayment.GetValidRequestPayAmount(PaymentCaculateContext, unknownTotal - autoCalculatePaymentValue));
                }
            }
        }
    }
}
