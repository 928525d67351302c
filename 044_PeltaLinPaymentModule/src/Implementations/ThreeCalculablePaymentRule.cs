/*
 * Handles a typed payment when, counting it, three or more payments allow automatic calculation.
 * Only the typed payment can be derived. If no amount was typed, it takes what the others leave;
 * otherwise, every payment keeps a fixed amount. The other payments keep their validated actual
 * amounts in both cases.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Objects;

namespace PeltaLin.PaymentModule.Implementations
{
    /// <summary>
    /// 适用于本次支付列表中【纯支付】状态的项目不小于3个
    /// </summary>
    internal class ThreeCalculablePaymentRule : CalculateAmountRule
    {
        protected override bool MatchCore(CalculateAmountRequest request)
        {
            // A typed payment is required. It is added to the copy before counting, so a payment
            // not yet selected still counts toward the three.
            if (request.InputingRequestPayAmountPayment != null)
            {
                List<IPaymentCalculable> existedPayments = new List<IPaymentCalculable>(request.SelectedPayments ?? new List<IPaymentCalculable>());
                if (existedPayments.Contains(request.InputingRequestPayAmountPayment) == false)
                {
                    existedPayments.Add(request.InputingRequestPayAmountPayment);
                }
                if (existedPayments.Where(o => o.AllowAutoCalculate).Count() >= 3)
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

            #region 输入项需要自动计算

            bool inputIsNeedCalculate = false;
            // The typed payment is derived only when it was given without an amount.
            if (request.InputingRequestPayAmountPayment != null && request.RequestPayAmountOfInputingPayment == null)
            {
                inputIsNeedCalculate = true;
            }
            if (inputIsNeedCalculate == false)
            {
                // When an amount was typed, it is used for the typed payment and every other
                // payment keeps its actual amount. Any gap is left to NeedPayAmount or
                // ChangeAmount.
                foreach (IPaymentCalculable payment in existedPayments)
                {
                    if (payment != null)
                    {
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
            else
            {
                decimal otherPaymentAmount = 0;
                // Settles every other payment first and sums what they cover. For example, payable
                // 100 with others at 30 and 25 sums to 55.
                foreach (IPaymentCalculable payment in existedPayments.Where(o => o != request.InputingRequestPayAmountPayment).ToList())
                {
                    if (payment != null)
                    {
                        decimal requestAmount = payment.GetValidRequestPayAmount(context, payment.GetActualPayAmount(context));
                        AddOrUpdateCalculatedAmount(response, payment, requestAmount);
                        otherPaymentAmount += requestAmount;
                    }
                }
                if (request.InputingRequestPayAmountPayment != null)
                {
                    // The typed payment takes PayableAmount minus that sum, 45 in the example,
                    // before validation and clamping.
                    AddOrUpdateCalculatedAmount(response, request.InputingRequestPayAmountPayment, request.InputingRequestPayAmountPayment.GetValidRequestPayAmount(context, context.PayableAmount - otherPaymentAmount));
                }
            }
            #endregion
        }
    }
}
