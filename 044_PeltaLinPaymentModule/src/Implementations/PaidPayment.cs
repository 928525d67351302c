/*
 * Handles an amount settled before this check, taking its pay amount as the remaining partial-paid
 * total plus the coupon paid amount from the context. Caculate compares that amount with the
 * outstanding balance in a full check, or with the requested amount otherwise, and returns a
 * localized message when they differ. Caculate also stores the context in CurrentContext, which
 * the per-method breakdown reads later, so it must run first or that breakdown is empty. Automatic
 * calculation is switched off.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;

namespace PeltaLin.PaymentModule.Implementations
{
    public class PaidPayment : RecordPayment, IPaidPayment
    {
        public const int PAYCODE = -2;
        public PaidPayment()
            : this(PAYCODE,
                   "已支付".Localize(),
                   "已支付")
        {
        }

        public PaidPayment(int payCode, string paymentName, string paymentStringId)
            : base(payCode, paymentName, paymentStringId)
        {
            PayMethodType = PayMethodType.AlreadyPaid;

            this.PaymentName = paymentName;
            this.PaymentStringId = paymentStringId;
        }


        public override bool Caculate(PaymentCaculateContext context, out string msg)
        {
            context.ErrorCode = PaymentErrorCode.Normal;

            msg = string.Empty;
            CurrentContext = context;

            // Absolute values make negative amounts compare by magnitude.
            var totalAmount = Math.Abs(context.PayableAmount);
            var paidAmount = Math.Abs(context.GetPaidAmount(this, context.FullCheck));
            var requestPayAmount = Math.Abs(context.RequestPayAmount);

            if (context.FullCheck)
            {
                // For example, payable 100 and paid 60 leave 40, so the check passes only if
                // PayAmount is exactly 40.
                var remainingAmount = totalAmount - paidAmount;
                decimal payAmount;
                // With no partial-paid records, PayAmount becomes 0, so a full check then passes
                // only when nothing remains.
                PayAmount = !GetAutoCostPayAmount(context, out payAmount) ? 0 : payAmount;
                BookAmount = PayAmount;
                if (remainingAmount != PayAmount)
                {
                    msg = "支付金额与已支付的金额不一致，请检查！".Localize("PeltaLin.PaymentModule");
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else
            {
                decimal payAmount;
                PayAmount = !GetAutoCostPayAmount(context, out payAmount) ? 0 : payAmount;
                BookAmount = PayAmount;

                if (requestPayAmount != PayAmount)
                {
                    msg = "请求支付的金额与已支付的金额不一致，请检查！".Localize("PeltaLin.PaymentModule");
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        public bool GetAutoCostPayAmount(PaymentCaculateContext context, out decimal payAmount)
        {
            // A null PartialPaidInfo contributes zero to both terms.
            payAmount = (context.PartialPaidInfo?.GetRemainingPaidTotalAmount() ?? decimal.Zero) +
                                (context.PartialPaidInfo?.CouponPaidAmount ?? decimal.Zero);

            // Returns true only if at least one of the three lists has entries; callers here
            // discard the computed sum on false.
            if (context.PartialPaidInfo?.PaidOrRefundedPaymentInfos?.Any() == true ||
               context.PartialPaidInfo?.PeltalinCouponInfos?.Any() == true ||
               context.PartialPaidInfo?.OrderThirdCouponInfos?.Any() == true)
            {
                return true;
            }
            return false;

        }

        Dictionary<int, decimal> IPaidPayment.GetPartialPaidPaymentInfo()
        {
            var paidPaymentInfo = new Dictionary<int, decimal>();
            // CurrentContext is set by Caculate, so an empty dictionary is returned if it has not
            // run or held another context type.
            var currentCheckContext = CurrentContext as PaymentCaculateContext;
            if (currentCheckContext == null)
            {
                return paidPaymentInfo;
            }

            var paidOrRefundedPaymentInfos = currentCheckContext.PartialPaidInfo?.PaidOrRefundedPaymentInfos
                                              ?? new List<PaidTicketPayment>();
            #region 部分支付已支付部分
            // Records with Uidx 0 are top-level; records whose Uidx equals a top-level record's
            // UId are linked to it, and their amounts are summed together with it.
            foreach (var ticketPayment in paidOrRefundedPaymentInfos.Where(T => T.Uidx == 0))
            {
                var actualPaidDetailsForPartialPaid = new List<PaidTicketPayment>();
                actualPaidDetailsForPartialPaid.Add(ticketPayment);

                var refundPaidRecord = paidOrRefundedPaymentInfos.Where(T => T.Uidx == ticketPayment.UId);
                if (refundPaidRecord.Any())
                {
                    actualPaidDetailsForPartialPaid.AddRange(refundPaidRecord);
                }

                // Groups without a pay method code are dropped. For example, code-1 records of 50
                // and 30, with a linked -10 on the first, yield {1: 70}.
                if (ticketPayment.PayMethodCode != null)
                {
                    if (paidPaymentInfo.ContainsKey((int)ticketPayment.PayMethodCode))
                    {
                        paidPaymentInfo[(int)ticketPayment.PayMethodCode] += actualPaidDetailsForPartialPaid
                            .Sum(o => o.Amount);
                    }
                    else
                    {
                        paidPaymentInfo.Add((int)ticketPayment.PayMethodCode, actualPaidDetailsForPartialPaid
                            .Sum(o => o.Amount));
                    }
                }
            }
            #endregion
            return paidPaymentInfo;
        }

        public override bool AllowAutoCalculate
        {
            get
            {
                return false;
            }
        }

        public override decimal GetActualPayAmount(PaymentCaculateContext context)
        {
            decimal actualAmount;
            // Gives the same amount Caculate assigns to PayAmount, or 0 when there are no
            // partial-paid records.
            return !GetAutoCostPayAmount(context, out actualAmount) ? 0 : actualAmount;
        }
    }
}
