/*
 * Recalculates the list when no payment is being typed. If exactly one selected payment allows
 * automatic calculation, the others keep their actual amounts and that payment receives the
 * remainder, subject to EnableCalculateAmountWhenOnlyOneCalculabePayment and whether it is cash.
 * Otherwise, every payment keeps its validated actual amount.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Objects;

namespace PeltaLin.PaymentModule.Implementations
{
    /// <summary>
    /// 刷新
    /// </summary>
    internal class RefreshPaymentListRule : CalculateAmountRule
    {
        /// <summary>
        /// When true, the single automatic payment always takes the remainder. When false, a
        /// CashPayment keeps its own actual amount and only a non-cash payment takes the remainder.
        /// </summary>
        public bool EnableCalculateAmountWhenOnlyOneCalculabePayment
        {
            get;
            set;
        }

        protected override bool MatchCore(CalculateAmountRequest request)
        {
            if (request.InputingRequestPayAmountPayment == null)
            {
                return true;
            }
            return false;
        }

        protected override void CalculateCore(CalculateAmountRequest request, CalculateAmountResponse response)
        {
            // A null or empty list stores nothing, so Calculate then reports the whole payable
            // amount as owed with no change.
            if (request.SelectedPayments == null || request.SelectedPayments.Any() == false)
            {
                return;
            }
            List<IPaymentCalculable> existedPayments = request.SelectedPayments.ToList();
            PaymentCaculateContext context = request.PaymentCaculateContext;
            if (context == null)
            {
                throw new Exception();
            }
            if (existedPayments.Where(o => o.AllowAutoCalculate).Count() == 1 && existedPayments.Where(o=>o.AllowAutoCalculate).FirstOrDefault() != null)
            {
                IPaymentCalculable lastPayment = existedPayments.Where(o => o.AllowAutoCalculate).FirstOrDefault();
                decimal payableAmount = context.PayableAmount;
                // The remainder subtracts each other payment's actual amount. For example, payable
                // 100 with others at 30 leaves 70 for the automatic payment.
                foreach (IPaymentCalculable payment in existedPayments)
                {
                    if (payment != lastPayment)
                    {
                        payableAmount -= payment.GetActualPayAmount(context);
                        AddOrUpdateCalculatedAmount(response, payment, payment.GetValidRequestPayAmount(context, payment.GetActualPayAmount(context)));
                    }
                }

                if (EnableCalculateAmountWhenOnlyOneCalculabePayment)
                {
                    AddOrUpdateCalculatedAmount(response, lastPayment, lastPayment.GetValidRequestPayAmount(context, payableAmount));
                }
                else
                {
                    if (lastPayment is CashPayment)
                    {
                        AddOrUpdateCalculatedAmount(response, lastPayment, lastPayment.GetValidRequestPayAmount(context, lastPayment.GetActualPayAmount(context)));
                    }
                    else
                    {
                        AddOrUpdateCalculatedAmount(response, lastPayment, lastPayment.GetValidRequestPayAmount(context, payableAmount));
                    }
                }
            }
            else
            {
                // With zero or several automatic payments, there is no single payment to absorb
                // the difference, so every payment keeps its own amount.
                foreach (IPaymentCalculable payment in existedPayments)
                {
                    AddOrUpdateCalculatedAmount(response, payment, payment.GetValidRequestPayAmount(context, payment.GetActualPayAmount(context)));
                }
            }
        }
    }
}
