/*
 * Routes one aggregate payment to one of several third-party channel wrappers, chosen from the
 * customer's scanned code. SetScanCode asks each channel in turn whether it accepts the code. It
 * takes the first match's payment as the inner payment and copies the package's context, PayAmount
 * and BookAmount onto it before passing the code on. From then on, payment code, status,
 * calculation, paying, cancelling, manual completion, refunds and hashing all go to that inner
 * payment. Until a code has been set, pay, cancel and manual completion report a failure through
 * the callback and return false, so SetScanCode must come first.
 */
using PeltaLin.Domain.Objects;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.Domain.Services.Implementations
{
    /// <summary>
    /// 聚合支付组包
    /// </summary>
    public class AggregatePaymentPackage : BasePaymentPackage , IScanCodeCallable
    {
        /// <summary>
        /// Enumeration order matters: when several channels accept the same code, the earliest one
        /// wins.
        /// </summary>
        private IEnumerable<IThridPayChannelWapper> channels;

        public AggregatePaymentPackage(string showName, List<IThridPayChannelWapper> channels)
            : base(showName, PaymentPackageType.AggregatePayment)
        {
            this.channels = channels;
        }

        /// <summary>
        /// False when no code has been scanned, because the null-conditional result is compared
        /// with true.
        /// </summary>
        public bool HasPayAction
        {
            get
            {
                return this.ThirdPayPosScanCode?.HasPayAction==true;
            }
          
        }


        /// <summary>
        /// The inner payment picked by SetScanCode; it is null before the first scan and is cleared
        /// at the start of every new scan.
        /// </summary>
        public IScanCodeCallable ThirdPayPosScanCode { get; internal set; }

        public override int GetPaymentCode()
        {
            // Once a code is scanned, the package reports the selected channel's payment code
            // instead of its own.
            if (this.ThirdPayPosScanCode != null) return ThirdPayPosScanCode.GetPaymentCode();
            else return base.GetPaymentCode();
        }

        public override PayStatus PayStatus
        {
            get
            {
                var o = this.ThirdPayPosScanCode;
                return o == null ? PayStatus.None : o.PayStatus;
            }
            // The setter ignores writes, so status is always read live from the inner payment, or
            // None before a scan.
            protected set { }
        }

        public string ScanCode { get; private set; }

        /// <summary>
        /// 设置扫码
        /// </summary>
        /// <param name="code"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public bool SetScanCode(string code, out string msg)
        {
            // A null code becomes empty for channel matching, but the later SetScanCode call on
            // the inner payment still receives the raw code argument.
            this.ScanCode = code ?? string.Empty;
            // Clearing first means a rejected rescan cannot leave the previously chosen channel in
            // place.
            this.ThirdPayPosScanCode = null;

            foreach (var channel in this.channels)
            {
                if (channel.IsChannel(this.ScanCode))
                {
                    // The loop stops at the first accepting channel even if its payment is not
                    // IScanCodeCallable; that case yields null and is reported as an invalid code.
                    this.ThirdPayPosScanCode = channel.GetPayment() as IScanCodeCallable;
                    break;
                }
            }

            if (this.ThirdPayPosScanCode == null)
            {
                msg = string.Format("支付二维码无效，请出示{0}支付二维码！".Localize(), this.PaymentName);
                return false;
            }

            //还需要继续设置为，当前组支付
            this.ThirdPayPosScanCode.CurrentContext = this.CurrentContext;
            // PayAmount is only reachable through BasePayment, so an inner payment of another type
            // fails the scan here.
            var back = this.ThirdPayPosScanCode as BasePayment;
            if (back!=null)
            {
                back.PayAmount = this.PayAmount;
            }
            else
            {
                msg = string.Format("设置支付金额时出错！".Localize(), this.PaymentName);
                return false;
            }
            // BookAmount is copied after PayAmount, so the inner payment has both amounts before
            // it validates the code.
            this.ThirdPayPosScanCode.BookAmount = this.BookAmount;

            // A provider-side rejection fails this method and keeps the provider's message.
            if (!this.ThirdPayPosScanCode.SetScanCode(code, out msg))
            {
                return false;
            }
            // SuccessPayments is set only on success and holds just the inner payment, so ticket
            // building and the displayed name come from that channel.
            this.SuccessPayments = new IPayment[] { this.ThirdPayPosScanCode };
            msg = string.Empty;
            return true;
        }


        /// <summary>
        /// Without a scanned code, the callback gets a failed step tagged as a cancel message and
        /// no channel is contacted.
        /// </summary>
        public bool Cannel(Action<ProgressStep> checkProgressCallback)
        {
            if (this.ThirdPayPosScanCode == null)
            {
                checkProgressCallback?.Invoke(new ProgressStep
                {
                    IsSuccess = false,
                    Message = "请先扫客户支付二维码！".Localize(),
                    MessageSource = "CannelMessage"
                });
                return false;
            }

            return this.ThirdPayPosScanCode.Cannel(checkProgressCallback);
        }

        public bool DoManualCompletion(ManualCompletionInformation info, Action<ProgressStep> checkProgressCallback)
        {
            if (this.ThirdPayPosScanCode == null)
            {
                checkProgressCallback?.Invoke(new ProgressStep
                {
                    IsSuccess = false,
                    Message = "请先扫客户支付二维码！".Localize(),
                    MessageSource = "CannelMessage"
                });
                return false;
            }

            return this.ThirdPayPosScanCode.DoManualCompletion(info, checkProgressCallback);
        }

        public bool DoPay(Action<ProgressStep> checkProgressCallback)
        {
            if (this.ThirdPayPosScanCode == null)
            {
                checkProgressCallback?.Invoke(new ProgressStep
                {
                    IsSuccess = false,
                    Message = "请先扫客户支付二维码！".Localize(),
                    MessageSource = "DoPayMessage"
                });
                return false;
            }

            return this.ThirdPayPosScanCode.DoPay(checkProgressCallback);
        }

        /// <summary>
        /// With no inner payment this reports success, since nothing was charged through a channel.
        /// </summary>
        public bool DoRefund(Action<ProgressStep> checkProgressCallback)
        {
            if (this.ThirdPayPosScanCode == null)
            {
                //聚合支付退款应逐一退款，不熟支采用三方的退款方式
                return true;
            }

            // The cast throws InvalidCastException if the inner payment does not implement
            // IPaymentCallable.
            return ((IPaymentCallable)this.ThirdPayPosScanCode).DoRefund(checkProgressCallback);
        }

        public bool DoRefund(out string msg)
        {
            if (this.ThirdPayPosScanCode == null)
            {
                msg = string.Empty;
                return true;
            }

            return ((IPaymentCallable)this.ThirdPayPosScanCode).DoRefund(out msg);
        }

        /// <summary>
        /// ErrorCode is reset to Normal, then the inner payment calculates first; if it fails, its
        /// message is returned and base calculation is skipped.
        /// </summary>
        public override bool Caculate(PaymentCaculateContext context, out string msg)
        {
            context.ErrorCode = PaymentErrorCode.Normal;
            if (this.ThirdPayPosScanCode != null)
            {
                var back = this.ThirdPayPosScanCode.Caculate(context, out msg);
                if (!back)
                {
                    return false;
                }
            }
            return base.Caculate(context, out msg);
        }

        public override void SetCurrentPackagePayment(IEnumerable<IPayment> payments)
        {
            base.SetCurrentPackagePayment(payments);
            // A package holding exactly one payment takes that payment's name, which then appears
            // in the invalid-code message.
            if (this.Payments != null && this.Payments.Count() == 1)
            {
                this.PaymentName = this.Payments.ElementAt(0).PaymentName;
            }
        }

        public void ResetPayStatus()
        {
            if(this.ThirdPayPosScanCode != null)
            {
                this.ThirdPayPosScanCode.ResetPayStatus();
            }
        }

        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }


        public override int GetHashCode()
        {
            // After a scan the package hashes like its inner payment, while Equals still uses base
            // equality.
            if (this.ThirdPayPosScanCode != null) return this.ThirdPayPosScanCode.GetHashCode();
            else return base.GetHashCode();
        }

        /// <summary>
        /// Another aggregate package is hashed by its inner payment when it has one, otherwise by
        /// the base rule for packages.
        /// </summary>
        public override int GetHashCode(IPayment obj)
        {
            var payment = obj as AggregatePaymentPackage;
            if (payment == null)
            {
                return base.GetHashCode(obj);
            }

            if (payment.ThirdPayPosScanCode != null)
            {
                return base.GetHashCode(payment.ThirdPayPosScanCode);
            }

            return base.GetHashCode(payment);
        }
    }
}
