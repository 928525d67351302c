/*
 * Handles the two-payment case when the payment being typed does not allow automatic calculation.
 * The typed payment takes its typed amount, or its actual amount if none was typed, and every
 * other payment keeps its validated actual amount. Nothing is derived as a remainder, so any gap
 * shows up in NeedPayAmount or ChangeAmount after Calculate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Objects;

namespace PeltaLin.PaymentModule.Implementations
{
    /// <summary>
    /// 适用于本次支付列表中【纯支付】状态的项目等于2个，且本次输入的项目不允许自动计算
    /// </summary>
    internal class NotAllowedCalculationPaymentInputRule : TwoCalculablePaymentRule
    {
        protected override bool MatchCore(CalculateAmountRequest request)
        {
            // base.MatchCore already requires a typed payment. The && short-circuit therefore
            // guarantees AllowAutoCalculate is never read on null.
            if (base.MatchCore(request) && request.InputingRequestPayAmountPayment.AllowAutoCalculate == false)
            {
                return true;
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
            foreach (IPaymentCalculable payment in existedPayments)
            {
                if (payment != null)
                {
                    // Reference comparison picks out the typed payment within the merged list.
                    if (payment == request.InputingRequestPayAmountPayment)
                    {
                        if (request.RequestPayAmountOfInputingPayment != null)
                        {
                            AddOrUpdateCalculatedAmount(response, payment, payment.GetValidRequestPayAmount(context, request.RequestPayAmountOfInputingPayment.Value));
                        }
                        else
                        {
                            AddOrUpdateCalculatedAmount(response, payment, payment.GetValidRequestPayAmount(context, payment.GetActualPayAmount(context)));
                        }
                    }
                    else
                    {
                        AddOrUpdateCalculatedAmount(response, payment, payment.GetValidRequestPayAmount(context, payment.GetActualPayAmount(context)));
                    }
                }
            }
        }
    }
}
