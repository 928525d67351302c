/*
 * Base class for amount-calculation rules. A caller asks Match whether a rule applies to a
 * request. Calculate runs Match again, lets the subclass fill the response with per-payment
 * amounts through AddOrUpdateCalculatedAmount, then derives NeedPayAmount and ChangeAmount from
 * those amounts and logs the outcome. Match rejects an amount that has no payment attached before
 * the subclass test runs. AddOrUpdateCalculatedAmount clamps each stored amount to the payment's
 * own minimum and maximum, so subclasses only compute raw targets. The change step and the
 * clamping read the context from response.Request, not from the request argument.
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
    /// 计算金额规则
    /// </summary>
    internal abstract class CalculateAmountRule
    {
        /// <summary>
        /// 匹配
        /// </summary>
        protected abstract bool MatchCore(CalculateAmountRequest request);

        /// <summary>
        /// 计算
        /// </summary>
        protected abstract void CalculateCore(CalculateAmountRequest request, CalculateAmountResponse response);

        /// <summary>
        /// 匹配
        /// </summary>
        public bool Match(CalculateAmountRequest request)
        {
            // A null request or context is rejected before MatchCore runs, so subclasses may
            // dereference both without checking them.
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }
            if (request.PaymentCaculateContext == null)
            {
                throw new ArgumentNullException("PaymentCaculateContext");
            }
            // An amount typed without a payment to apply it to is invalid. A payment with no
            // amount is allowed, and the subclass then chooses that payment's amount.
            if (request.InputingRequestPayAmountPayment == null)
            {
                if (request.RequestPayAmountOfInputingPayment != null)
                {
                    throw new ArgumentNullException("InputingRequestPayAmountPayment");
                }
            }
            return MatchCore(request);
        }

        /// <summary>
        /// 计算
        /// </summary>
        public void Calculate(CalculateAmountRequest request, CalculateAmountResponse response)
        {
            #region 参数检查

            if (request == null)
            {
                throw new ArgumentNullException("request");
            }
            if (request.PaymentCaculateContext == null)
            {
                throw new ArgumentNullException("PaymentCaculateContext");
            }

            #endregion

            // A rule that does not match returns without touching the response. NeedPayAmount and
            // ChangeAmount are therefore only set when the rule matches.
            if (Match(request) == false)
            {
                return;
            }

            CalculateCore(request, response);

            // This must run after CalculateCore because it totals the amounts the subclass has
            // just stored in the response.
            AutoCalculateNeedPayAmountAndChangeAmount(response);

            #region 记录日志

            // The log line lists the rule's class name, the typed payment and its amount, and each
            // selected payment's actual and calculated amounts, then the change and the shortfall.
            // Missing names and codes print as "null".
            StringBuilder builder = new StringBuilder();

            builder.Append(string.Format("[{0}] ", GetType().Name));
            {
                PeltaLin.Domain.Services.IPayment paymentInputed = request.InputingRequestPayAmountPayment as PeltaLin.Domain.Services.IPayment;
                string paymentName = paymentInputed == null ? null : paymentInputed.PaymentName;
                if (paymentName == null)
                {
                    paymentName = "null";
                }
                string paymentCode = paymentInputed == null ? "null" : paymentInputed.GetPaymentCode().ToString();
                string requestPayAmount = request.RequestPayAmountOfInputingPayment == null ? "null" : request.RequestPayAmountOfInputingPayment.ToString();
                builder.Append(string.Format("InputPayment:{0}({1})(InputRequestPayAmount:{2});   ", paymentName, paymentCode, requestPayAmount));
            }
            builder.Append("SelectedPayments:");
            // A null SelectedPayments is logged as an empty list instead of throwing.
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
            builder.Append(string.Format(";     ChangeAmount:{0};  NeedPayAmount:{1}", response.ChangeAmount, response.NeedPayAmount));
            // Logged at Info level, keyed by the value from GetOrderSN, so each rule's decision
            // can be traced per order.
            Logger.Info(LogBuilder.Create(request.PaymentCaculateContext.GetOrderSN()).IsPaymentMode().AddMessage(builder.ToString()));

            #endregion
        }

        /// <summary>
        /// 自动计算【找零】以及【补收】的金额
        /// </summary>
        private void AutoCalculateNeedPayAmountAndChangeAmount(CalculateAmountResponse response)
        {
            // The shortfall and the change both come from PayableAmount minus the sum of all
            // calculated amounts. For example, payable 100 with amounts of 60 and 50 gives a
            // difference of -10.
            if (response == null)
            {
                throw new ArgumentNullException("response");
            }
            PaymentCaculateContext context = response.Request.PaymentCaculateContext;
            if (context == null)
            {
                throw new ArgumentException();
            }
            if (response.AutoCalculatedAmounts.Any())
            {
                // The ?? applies to the whole subtraction, so the difference falls back to zero
                // only when the summed values are null.
                decimal amountOfOtherAround = context.PayableAmount - (response.AutoCalculatedAmounts == null ? null : response.AutoCalculatedAmounts.Values == null ? (decimal?)null : response.AutoCalculatedAmounts.Values.Sum()) ?? Decimal.Zero;
                // A negative difference can become change only when a CashPayment is among the
                // calculated amounts. A difference of -10 then gives NeedPayAmount 0 and
                // ChangeAmount 10.
                if (response.AutoCalculatedAmounts.Keys.Any(o => o is CashPayment))
                {
                    // If the first PaidPayment key's calculated amount alone reaches
                    // PayableAmount, the difference goes to NeedPayAmount and no change is given.
                    IPaymentCalculable cashPayment = response.AutoCalculatedAmounts.Keys.FirstOrDefault(o => o is PaidPayment);
                    {
                        if (cashPayment != null)
                        {
                            decimal calculatedAmount = Decimal.Zero;
                            if (response.GetCalculatedAmount(cashPayment as PeltaLin.Domain.Services.IPayment, out calculatedAmount) == true && calculatedAmount >= context.PayableAmount)
                            {
                                response.NeedPayAmount = amountOfOtherAround;
                                response.ChangeAmount = Decimal.Zero;
                                return;
                            }
                        }
                    }
                    if (amountOfOtherAround < Decimal.Zero)
                    {
                        response.NeedPayAmount = Decimal.Zero;
                        response.ChangeAmount = Math.Abs(amountOfOtherAround);
                    }
                    else
                    {
                        response.NeedPayAmount = amountOfOtherAround;
                        response.ChangeAmount = Decimal.Zero;
                    }
                }
                else
                {
                    // With no cash among the amounts, nothing is given as change. The difference
                    // goes to NeedPayAmount as it is, so an overpayment of 10 shows as -10.
                    response.NeedPayAmount = amountOfOtherAround;
                    response.ChangeAmount = Decimal.Zero;
                }
                return;
            }
            // With no calculated amounts nothing has been paid, so the whole payable amount is
            // still owed and no change is due.
            response.ChangeAmount = Decimal.Zero;
            response.NeedPayAmount = context.PayableAmount;
        }

        /// <summary>
        /// 加入或更新至计算金额
        /// </summary>
        protected void AddOrUpdateCalculatedAmount(CalculateAmountResponse response, IPaymentCalculable payment, decimal requestPayAmount)
        {
            if (response == null)
            {
                throw new ArgumentNullException("response");
            }
            if (payment == null)
            {
                throw new ArgumentNullException("payment");
            }
            PaymentCaculateContext context = response.Request.PaymentCaculateContext;
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            // Clamps the requested amount into the range from GetMinPayAmount and GetMaxPayAmount,
            // and either bound may be absent. With min 10 and max 50, a request of 5 becomes 10
            // and a request of 80 becomes 50.
            decimal? minAmount = payment.GetMinPayAmount(context);
            decimal? maxAmout = payment.GetMaxPayAmount(context);
            // A range whose minimum exceeds its maximum cannot be satisfied, so it is rejected
            // before any amount is stored.
            if (minAmount.HasValue && maxAmout.HasValue && minAmount.Value > maxAmout.Value)
            {
                throw new ArgumentException();
            }
            if (minAmount.HasValue && requestPayAmount < minAmount.Value)
            {
                requestPayAmount = minAmount.Value;
            }
            else if (maxAmout.HasValue && requestPayAmount > maxAmout.Value)
            {
                requestPayAmount = maxAmout.Value;
            }
            // The response receives the clamped amount, not the amount the subclass asked for.
            response.AddOrUpdateCalculatedAmount(payment, requestPayAmount);
        }
    }
}
