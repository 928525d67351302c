/*
 * Shared match test for rules where, counting the payment being typed, exactly two payments allow
 * automatic calculation. Subclasses narrow the condition further and supply the calculation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Objects;

namespace PeltaLin.PaymentModule.Implementations
{
    /// <summary>
    /// 适用于本次支付列表中【纯支付】状态的项目等于2个
    /// </summary>
    internal abstract class TwoCalculablePaymentRule : CalculateAmountRule
    {
        protected override bool MatchCore(CalculateAmountRequest request)
        {
            // A typed payment is required. It is added to a copy of the selected list, not to the
            // request, before counting, so a payment not yet selected still counts toward the two.
            if (request.InputingRequestPayAmountPayment != null)
            {
                List<IPaymentCalculable> existedPayments = new List<IPaymentCalculable>(request.SelectedPayments ?? new List<IPaymentCalculable>());
                if (existedPayments.Contains(request.InputingRequestPayAmountPayment) == false)
                {
                    existedPayments.Add(request.InputingRequestPayAmountPayment);
                }
                if (existedPayments.Where(o => o.AllowAutoCalculate).Count() == 2)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
