/*
 * Fallback rule that accepts every request. Each payment gets its validated actual amount, except
 * that the payment being typed takes the typed amount when one is given. No remainder is shared
 * out, so the shortfall or change computed afterwards reflects only these amounts. After storing
 * them, it writes an error-level log saying no matching rule was found. The log lists the typed
 * payment and each selected payment with its actual and calculated amounts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Objects;

namespace PeltaLin.PaymentModule.Implementations
{
    /// <summary>
    /// 默认规则
    /// </summary>
    internal class DefaultCalculateAmountRule : CalculateAmountRule
    {
        /// <summary>
        /// Matches unconditionally, so any request that reaches this rule is handled here.
        /// </summary>
        protected override bool MatchCore(CalculateAmountRequest request)
        {
            return true;
        }

        protected override void CalculateCore(CalculateAmountRequest request, CalculateAmountResponse response)
        {
            PaymentCaculateContext context = request.PaymentCaculateContext;
            if (context == null)
            {
                throw new Exception();
            }

            // Uses the same merged list as the other rules: the selected payments plus the typed
            // one if it is not already among them.
            List<IPaymentCalculable> existedPayments = new List<IPaymentCalculable>(request.SelectedPayments ?? new List<IPaymentCalculable>());
            if (request.InputingRequestPayAmountPayment != null && existedPayments.Contains(request.InputingRequestPayAmountPayment) == false)
            {
                existedPayments.Add(request.InputingRequestPayAmountPayment);
            }
            foreach (IPaymentCalculable payment in existedPayments)
            {
                // Null entries are skipped rather than causing a failure.
                if (payment != null)
                {
                    if (payment == request.InputingRequestPayAmountPayment)
                    {
                        // A typed amount overrides the payment's actual amount. Without one, the
                        // typed payment is treated like any other payment.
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

            #region 错误日志

            {
                StringBuilder builder = new StringBuilder();
                // The message begins with the rule's class name and a note that no matching rule
                // was found. The inputs and the amounts just stored follow.
                builder.Append(string.Format("[{0}] 未匹配到符合条件的规则。 ", GetType().Name));
                {
                    PeltaLin.Domain.Services.IPayment paymentInputed = request?.InputingRequestPayAmountPayment as PeltaLin.Domain.Services.IPayment;
                    string paymentName = paymentInputed == null ? null : paymentInputed.PaymentName;
                    if (paymentName == null)
                    {
                        paymentName = "null";
                    }
                    string paymentCode = paymentInputed == null ? "null" : paymentInputed.GetPaymentCode().ToString();
                    string requestPayAmount = request?.RequestPayAmountOfInputingPayment == null ? "null" : request?.RequestPayAmountOfInputingPayment.ToString();
                    builder.Append(string.Format("InputPayment:{0}({1})(InputRequestPayAmount:{2});   ", paymentName, paymentCode, requestPayAmount));
                }
                builder.Append("SelectedPayments:");
                // Only SelectedPayments are listed here. A typed payment that is not in that list
                // appears only in the InputPayment part.
                foreach (IPaymentCalculable payment in request.SelectedPayments ?? new List<IPaymentCalculable>())
                {
                    PeltaLin.Domain.Services.IPayment paymentInputed = payment as PeltaLin.Domain.Services.IPayment;
                    string paymentName = paymentInputed == null ? null : paymentInputed.PaymentName;
                    if (paymentName == null)
                    {
                        paymentName = "null";
                    }
                    string paymentCode = paymentInputed == null ? "null" : paymentInputed.GetPaymentCode().ToString();
                    string actualPayAmount = payment.GetActualPayAmount(request.PaymentCaculateContext).ToString();
                    decimal calculatedAmount;
                    response.GetCalculatedAmount(payment, out calculatedAmount);
                    builder.Append(string.Format("{0}({1})(ActualPayAmount:{2})(CalculatedAmount:{3}) ", paymentName, paymentCode, actualPayAmount, calculatedAmount));
                }
                // Logged at Error level rather than Info, keyed by the value from GetOrderSN.
                Logger.Error(LogBuilder.Create(request?.PaymentCaculateContext?.GetOrderSN()).IsPaymentMode().AddMessage(builder.ToString()));
            }

            #endregion
        }
    }
}
