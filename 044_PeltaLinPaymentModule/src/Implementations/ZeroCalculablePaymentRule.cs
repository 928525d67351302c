/*
 * Handles the case where no payment in the working set allows auto-calculation. Each payment is
 * fixed at its validated actual amount, and nothing is redistributed between payments.
 */
using PeltaLin.Domain.Objects;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.PaymentModule.Implementations
{
    class ZeroCalculablePaymentRule : CalculateAmountRule
    {

        protected override bool MatchCore(CalculateAmountRequest request)
        {
            // A null inputting payment never matches, even when every selected payment is fixed.
            if (request.InputingRequestPayAmountPayment != null)
            {
                var payments = new List<IPaymentCalculable>(request.SelectedPayments ?? new List<IPaymentCalculable>());
                if (!payments.Contains(request.InputingRequestPayAmountPayment))
                    payments.Add(request.InputingRequestPayAmountPayment);

                // The count includes the inputting payment. For example, two fixed selections plus
                // a fixed input match, while a single auto-calculable entry among them does not.
                if (payments.Where(o => o.AllowAutoCalculate).Count() == 0)  //都是固定栏位
                {
                    return true;
                }
            }
            return false;
        }

        protected override void CalculateCore(CalculateAmountRequest request, CalculateAmountResponse response)
        {
            var PaymentCaculateContext = request.PaymentCaculateContext as PaymentCaculateContext;
            if (PaymentCaculateContext == null)
                throw new Exception();

            //隐藏栏位直接加进已知收款
            var payments = new List<IPaymentCalculable>(request.SelectedPayments ?? new List<IPaymentCalculable>());
            if (request.InputingRequestPayAmountPayment != null && !payments.Contains(request.InputingRequestPayAmountPayment))
                payments.Add(request.InputingRequestPayAmountPayment);
            foreach (var p in payments)
            {
                if (!p.AllowAutoCalculate)
                {
                    AddOrUpdateCalculatedAmount(response, p, p.GetValidRequestPayAmount(PaymentCaculateContext, p.GetActualPayAmount(PaymentCaculateContext)));
                }
                else
                {
                    // An auto-calculable payment here contradicts the condition MatchCore checked,
                    // so it throws an implementation-error exception instead of calculating an
                    // amount.
                    throw new Exception("实现错误");
                }
            }
        }
    }
}
