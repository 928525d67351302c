/*
 * Turns the coupons reported by the calculation context into one package payment that is settled
 * without an external call. GetAutoCostPayAmount makes each coupon with a positive amount into a
 * child payment and sums the children. It reuses a configured payment with the same code, or
 * creates a voucher record when there is none. Caculate and GetActualPayAmount both rebuild the
 * children through it. Business amounts gathered per configured payment are kept in
 * _couponPayments and copied onto those payments in OnPreparePaymentProcess. DoPay, DoRefund and
 * Cancel only change the status.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;

namespace PeltaLin.PaymentModule.Implementations
{
    public class PeltaLinPayCouponPackage : BasePaymentPackage, IAutoCostPayable, IRecordPayment
    {
        /// <summary>
        /// Maps each reused configured payment to its summed business amount. The map is cleared at
        /// the start of every GetAutoCostPayAmount call.
        /// </summary>
        private Dictionary<BasePayment, decimal?> _couponPayments = new Dictionary<BasePayment, decimal?>();
        public PeltaLinPayCouponPackage()
            : base(-1656, @"支付券".Localize(), PaymentPackageType.PeltaLinPayCoupon)
        {
            PackagePaymentCode = -1291; //hard code here
        }

        public override string GetCurrentPaymentName()
        {
            return PaymentName;
        }

        public override void OnPreparePaymentProcess()
        {
            base.OnPreparePaymentProcess();
            // Depends on GetAutoCostPayAmount having filled the map. Created voucher records are
            // not in it, so they get no business amount here.
            foreach (var payment in _couponPayments)
            {
                payment.Key.BusiPayAmount = payment.Value;
            }
        }

        public virtual bool GetAutoCostPayAmount(PaymentCaculateContext context, out decimal payAmount)
        {
            payAmount = 0;
            if (Payments == null || Payments.Count() == 0)
            {
                return false;
            }

            IEnumerable<PeltaLinPayCoupon> peltaLinPayCoupons;
            if (!context.GetPeltaLinPayCouponInfo(out peltaLinPayCoupons))
            {
                return false;
            }

            List<IPayment> payments = new List<IPayment>();
            _couponPayments.Clear();
            foreach (PeltaLinPayCoupon payCoupon in peltaLinPayCoupons)
            {
                // Coupons with a zero or negative amount are skipped.
                if (payCoupon.PayAmount <= 0)
                {
                    continue;
                }

                // Matching is by payment code, and the first configured payment with the coupon's
                // code is used.
                IPayment payment = Payments.FirstOrDefault(o => o.GetPaymentCode() == payCoupon.PayCode);
                if (payment != null)
                {
                    var realPayment = payment as BasePayment;                    
                    // A second coupon for the same configured payment adds to that payment.
                    if (_couponPayments.ContainsKey(realPayment))
                    {
                        // Amounts accumulate, so coupons of 20 and 30 on one payment give
                        // PayAmount and BookAmount 50. Business amounts add with null counted as
                        // 0, and stay null only when both are null.
                        realPayment.BookAmount = realPayment.PayAmount += payCoupon.PayAmount;
                        decimal? addedBusiAmount = payCoupon.BusiPayAmount;
                        decimal? storedBusiAmount = _couponPayments[realPayment];
                        _couponPayments[realPayment] = storedBusiAmount.HasValue || addedBusiAmount.HasValue
                            ? (storedBusiAmount ?? 0) + (addedBusiAmount ?? 0)
                            : (decimal?)null;
                        continue;
                    }
                    // For the first coupon on this payment, a fresh ticket id, the context and the
                    // coupon amounts replace whatever the payment held before.
                    realPayment.InitTicketPaymentId();
                    realPayment.CurrentContext = context;
                    realPayment.BookAmount = realPayment.PayAmount = payCoupon.PayAmount;
                    _couponPayments.Add(realPayment, payCoupon.BusiPayAmount);
                    payments.Add(payment);
                }
                else
                {
                    // A coupon with no matching configured payment becomes a new voucher record
                    // with a fixed code, one record per coupon.
                    var recordPayment = new RecordPayment(-201, @"代金券".Localize(), @"代金券")
                    {
                        PayMethodType = PayMethodType.Voucher
                    };
                    recordPayment.InitTicketPaymentId();
                    recordPayment.CurrentContext = context;
                    recordPayment.BookAmount = recordPayment.PayAmount = payCoupon.PayAmount;
                    payments.Add(recordPayment);
                }
            }

            // The child list is replaced on each call, so repeated calculations do not add
            // duplicate entries.
            SuccessPayments = payments;
            // The total is the sum of the children; a reused payment holding 50 plus a voucher of
            // 10 gives 60.
            payAmount = payments.Sum(o => o.PayAmount);
            return true;
        }

        public override bool Caculate(PaymentCaculateContext context, out string msg)
        {
            context.ErrorCode = PaymentErrorCode.Normal;
            msg = string.Empty;
            CurrentContext = context;
            decimal payableAmount = Math.Abs(context.PayableAmount);
            decimal paidAmount = Math.Abs(context.GetPaidAmount(this, context.FullCheck));
            decimal requestAmount = Math.Abs(context.RequestPayAmount);

            decimal payAmount;
            // When there are no configured payments or no coupon info, the amount is taken as 0
            // and the checks below decide the outcome.
            if (!GetAutoCostPayAmount(context,out payAmount))
            {
                payAmount = 0;
            }

            if (context.FullCheck)
            {
                decimal balance = payableAmount - paidAmount;
                PayAmount = payAmount;
                BookAmount = PayAmount;
                // The coupons must exactly cover what is still owed. Payable 100 with 40 paid
                // needs coupons of exactly 60, and PayAmount keeps the coupon total even when the
                // check fails.
                if (balance != PayAmount)
                {
                    msg = @"支付金额与券抵扣的金额不一致，请检查！".Localize();
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else
            {
                PayAmount = payAmount;
                BookAmount = PayAmount;

                // In a partial calculation the coupon total must equal the requested amount, and
                // PayAmount is already set even when this check fails.
                if (requestAmount != PayAmount)
                {
                    msg = @"请求支付的金额与券抵扣的金额不一致，请检查！".Localize();
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        public bool IsManualChecked { get; set; }

        public override decimal GetActualPayAmount(PaymentCaculateContext context)
        {
            decimal payAmount;
            // This recomputes the children, so calling it also rebuilds the child payments and the
            // business-amount map.
            if (!GetAutoCostPayAmount(context, out payAmount))
            {
                payAmount = 0;
            }

            return payAmount;
        }

        public override bool AllowAutoCalculate
        {
            get { return false; }
        }

        public virtual bool DoPay(Action<ProgressStep> checkProgressCallback)
        {
            PayStatus = PayStatus.Paid;
            return true;
        }

        public virtual bool DoRefund(Action<ProgressStep> checkProgressCallback)
        {
            PayStatus = PayStatus.Refunded;
            return true;
        }

        public virtual bool Cancel(Action<ProgressStep> checkProgressCallback)
        {
            PayStatus = PayStatus.Canceled;
            return true;
        }

        public virtual void ResetPayStatus()
        {
            PayStatus = PayStatus.Error;
        }
    }
}
