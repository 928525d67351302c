/*
 * Presents several third-party pay channels as one payment entry. SetScanCode asks each channel in
 * turn whether it recognises the scanned code, and the first channel that does supplies the
 * concrete payment, stored in ThirdPayPosScanCode. Almost every member, including the explicit
 * interface members, then forwards to that payment. Before a code is accepted they fall back to
 * defaults such as false, 0, null or the Paying status, or to the base package. DoPay and
 * DoManualCompletion therefore fail through the callback until SetScanCode has succeeded.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Services.Payments;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;


namespace PeltaLin.PaymentModule.Implementations
{
    /// <summary>
    /// Each explicit interface member below casts ThirdPayPosScanCode to that interface; when no
    /// channel is selected, or the selected payment does not implement the interface, the member
    /// returns a default or does nothing instead of throwing.
    /// </summary>
    public class AggregatePaymentPackage : BasePaymentPackage, IPaymentConfirmable, IAbnormalPayment, IBatchRefundable, IScanCodeCallable, IPayResultQueryable, IThirdPartPayResponse, IPollingPayment
    {
        /// <summary>
        /// Searched in enumeration order by SetScanCode and the first match wins, so the order of
        /// this list decides which channel claims a code that several would accept.
        /// </summary>
        protected IEnumerable<IThridPayChannelWapper> channels;
        private PaymethodMergeSetting setting;
        /// <summary>
        /// The base package gets a fixed code and the setting's display name, and
        /// PackagePaymentCode is then set to a separate fixed code.
        /// </summary>
        public AggregatePaymentPackage(PaymethodMergeSetting setting, List<IThridPayChannelWapper> channels) : base(-1650, setting.showName, PaymentPackageType.AggregatePayment)
        {
            this.setting = setting;
            this.channels = channels;
            PackagePaymentCode = -1290;
        }

        public bool HasPayAction
        {
            get
            {
                return ThirdPayPosScanCode?.HasPayAction ?? false;
            }
        }

        public IScanCodeCallable ThirdPayPosScanCode { get; internal set; }

        /// <summary>
        /// Shown as a merged entry only when the setting's merge flag is exactly 1.
        /// </summary>
        public bool EnableShowPayment => setting.merge == 1;

        /// <summary>
        /// True only if every payment's config says so; a null Payments gives false, while an empty
        /// sequence gives true because All is true on no elements.
        /// </summary>
        public bool IsPeltaLinPay => Payments?.All(o => o.PaymentConfig?.IsPeltaLinPay ?? false) ?? false;

        public override int GetPaymentCode()
        {
            if (ThirdPayPosScanCode != null)
            {
                return ThirdPayPosScanCode.GetPaymentCode();
            }
            return base.GetPaymentCode();
        }

        /// <summary>
        /// The getter prefers the selected channel's status, but the setter writes only the local
        /// field, so a status set after a channel is chosen is not what the getter returns.
        /// </summary>
        public override PayStatus PayStatus
        {
            get { return ThirdPayPosScanCode?.PayStatus ?? packagePayStatus; }
            protected set { packagePayStatus = value; }
        }

        public string ScanCode { get; private set; }

        public long PaymentId
        {
            get
            {
                return (ThirdPayPosScanCode as IPaymentConfirmable)?.PaymentId ?? 0L;
            }
        }

        public string ThirdPartUserId
        {
            get
            {
                return (ThirdPayPosScanCode as IThirdPartPayResponse)?.ThirdPartUserId;
            }
        }

        bool IPaymentConfirmable.IsSupported
        {
            get
            {
                return (ThirdPayPosScanCode as IPaymentConfirmable)?.IsSupported ?? false;
            }
        }

        long IAbnormalPayment.PaymentProcessBatchId
        {
            get
            {
                return (ThirdPayPosScanCode as IAbnormalPayment)?.PaymentProcessBatchId ?? 0;
            }
            // With no selected IAbnormalPayment the value is dropped and the getter keeps
            // returning 0.
            set
            {
                IAbnormalPayment abnormalPayment = ThirdPayPosScanCode as IAbnormalPayment;
                if (abnormalPayment != null)
                {
                    abnormalPayment.PaymentProcessBatchId = value;
                }
            }
        }
        string IAbnormalPayment.ErrorMessage => (ThirdPayPosScanCode as IAbnormalPayment)?.ErrorMessage;

        bool? IAbnormalPayment.IsPaymentSuccess => (ThirdPayPosScanCode as IAbnormalPayment)?.IsPaymentSuccess;

        bool IAbnormalPayment.IsAbnormalPayment => (ThirdPayPosScanCode as IAbnormalPayment)?.IsAbnormalPayment ?? false;

        AbnormalTicketPayment IAbnormalPayment.GenerateAbnormalPaymentInfo()
        {
            return (ThirdPayPosScanCode as IAbnormalPayment)?.GenerateAbnormalPaymentInfo();
        }

        TicketPayment IAbnormalPayment.GenerateTicketPaymentBy(AbnormalTicketPayment abnormalTicketPayment)
        {
            return (ThirdPayPosScanCode as IAbnormalPayment)?.GenerateTicketPaymentBy(abnormalTicketPayment);
        }

        /// <summary>
        /// The out values are preset because the null-conditional call is skipped entirely when the
        /// cast fails, which then leaves null, an empty message and a null result.
        /// </summary>
        bool? IAbnormalPayment.QueryPayResult(AbnormalTicketPayment abnormalTicketPayment, out TicketPayment ticketPayment, out string message)
        {
            ticketPayment = null;
            message = string.Empty;
            return (ThirdPayPosScanCode as IAbnormalPayment)?.QueryPayResult(abnormalTicketPayment, out ticketPayment, out  message);
        }

        string IBatchRefundable.PaymentName => (ThirdPayPosScanCode as IBatchRefundable)?.PaymentName ?? string.Empty;

        /// <summary>
        /// Reports Paying, not a finished state, while no batch-refundable channel is selected.
        /// </summary>
        PayStatus IBatchRefundable.PayStatus { get => (ThirdPayPosScanCode as IBatchRefundable)?.PayStatus ?? PayStatus.Paying; }

        bool IBatchRefundable.HasPayAction => (ThirdPayPosScanCode as IBatchRefundable)?.HasPayAction ?? false;

        int IBatchRefundable.PaymentCode => (ThirdPayPosScanCode as IBatchRefundable)?.PaymentCode ?? 0;

        void IBatchRefundable.SetPayStatus(PayStatus payStatus)
        {
            IBatchRefundable batchRefundable = ThirdPayPosScanCode as IBatchRefundable;
            if (batchRefundable != null)
            {
                batchRefundable.SetPayStatus(payStatus);
            }
        }

        void IBatchRefundable.BatchRefund()
        {
            IBatchRefundable batchRefundable = ThirdPayPosScanCode as IBatchRefundable;
            if (batchRefundable != null)
            {
                batchRefundable.BatchRefund();
            }
        }

        OrderPayment IBatchRefundable.GetOrderPayment()
        {
            IBatchRefundable batchRefundable = ThirdPayPosScanCode as IBatchRefundable;
            if (batchRefundable != null)
            {
                return batchRefundable.GetOrderPayment();
            }
            return null;
        }

        /// <summary>
        /// The previous selection is cleared first, so a code no channel recognises leaves nothing
        /// selected. A failure in the later steps keeps the newly chosen channel assigned.
        /// </summary>
        public bool SetScanCode(string code, out string msg)
        {
            this.ScanCode = code ?? string.Empty;
            this.ThirdPayPosScanCode = null;
            foreach (var channel in channels)
            {
                if (channel.IsChannel(ScanCode))
                {
                    // The loop breaks on the first channel whose IsChannel accepts the code, even
                    // if its payment is not IScanCodeCallable; the cast then yields null, later
                    // channels are not tried, and the method fails with the invalid-code message.
                    this.ThirdPayPosScanCode = channel.GetPayment() as IScanCodeCallable;
                    break;
                }
            }

            if (ThirdPayPosScanCode == null)
            {
                msg = string.Format("支付二维码无效，请出示{0}支付二维码！".Localize(), PaymentName);
                return false;
            }

            // The context, the amounts and BookAmount are copied onto the channel before its own
            // SetScanCode runs, so the channel validates the code against this package's figures.
            ThirdPayPosScanCode.CurrentContext = CurrentContext;

            var basePayment = ThirdPayPosScanCode as BasePayment;
            if (basePayment != null)
            {
                basePayment.PayAmount = PayAmount;
                // This calls the override below, which sets the adjusted amount on both the
                // package and the channel equal to PayAmount.
                this.CaculateAdditionalAmountOrDiscount(PayAmount);
            }
            else
            {
                msg = string.Format("设置支付金额时出错！".Localize(), PaymentName);
                return false;
            }
            ThirdPayPosScanCode.BookAmount = BookAmount;
            // A channel-side rejection fails this method and keeps the channel's message.
            if (!this.ThirdPayPosScanCode.SetScanCode(code, out msg))
            {
                return false;
            }
            // After success the package's successful payments are exactly the one selected channel
            // payment.
            this.SuccessPayments = new IPayment[] { ThirdPayPosScanCode };
            msg = string.Empty;
            return true;
        }

        /// <summary>
        /// No extra charge or discount is applied: the adjusted amount equals payAmount and is
        /// mirrored onto the selected channel when that channel is a BasePayment.
        /// </summary>
        public override void CaculateAdditionalAmountOrDiscount(decimal payAmount)
        {
            this.PayAmountWithAdditionalAmountOrDiscount = payAmount;
            var basePayment = ThirdPayPosScanCode as BasePayment;
            if (basePayment != null)
            {
                basePayment.PayAmountWithAdditionalAmountOrDiscount = payAmount;
            }
        }


        /// <summary>
        /// With no channel selected nothing was started, so cancelling only marks the package
        /// Canceled and succeeds. The getter then returns this status because there is no channel
        /// status to prefer.
        /// </summary>
        public bool Cannel(Action<ProgressStep> checkProgressCallback)
        {
            if (ThirdPayPosScanCode == null)
            {
                PayStatus = PayStatus.Canceled;
                return true;
            }
            return ThirdPayPosScanCode.Cannel(checkProgressCallback);
        }

        /// <summary>
        /// Requires a scanned code first; otherwise the callback, if any, gets a failure step
        /// tagged CannelMessage and the method returns false.
        /// </summary>
        public bool DoManualCompletion(ManualCompletionInformation info, Action<ProgressStep> checkProgressCallback)
        {
            if (ThirdPayPosScanCode == null)
            {
                if (checkProgressCallback != null)
                {
                    checkProgressCallback(new ProgressStep { IsSuccess = false, Message = "请先扫客户支付二维码！".Localize(), MessageSource = "CannelMessage" });
                }
                return false;
            }
            return this.ThirdPayPosScanCode.DoManualCompletion(info, checkProgressCallback);
        }

        public bool DoPay(Action<ProgressStep> checkProgressCallback)
        {
            if (ThirdPayPosScanCode == null)
            {
                if (checkProgressCallback != null)
                {
                    checkProgressCallback(new ProgressStep { IsSuccess = false, Message = "请先扫客户支付二维码！".Localize(), MessageSource = "DoPayMessage" });
                }
                return false;
            }
            return ThirdPayPosScanCode.DoPay(checkProgressCallback);
        }

        /// <summary>
        /// With no channel selected nothing was charged, so the refund reports success without
        /// doing anything. The overload below behaves the same way with an empty message.
        /// </summary>
        public bool DoRefund(Action<ProgressStep> checkProgressCallback)
        {
            if (ThirdPayPosScanCode == null)
            {
                return true;
            }
            return ThirdPayPosScanCode.DoRefund(checkProgressCallback);
        }

        public bool DoRefund(out string msg)
        {
            if (ThirdPayPosScanCode == null)
            {
                msg = string.Empty;
                return true;
            }
            return ThirdPayPosScanCode.DoRefund(out msg);
        }

        /// <summary>
        /// ErrorCode is reset to Normal first. The selected channel's check runs before the base
        /// check and short-circuits on failure, so base.Caculate runs only when there is no channel
        /// or the channel passes.
        /// </summary>
        public override bool Caculate(PaymentCaculateContext context, out string msg)
        {
            context.ErrorCode = PaymentErrorCode.Normal;
            if (ThirdPayPosScanCode != null && !this.ThirdPayPosScanCode.Caculate(context, out msg))
            {
                return false;
            }
            return base.Caculate(context, out msg);
        }

        /// <summary>
        /// When exactly one payment is attached, the package takes that payment's name in place of
        /// the configured display name.
        /// </summary>
        public override void SetCurrentPackagePayment(IEnumerable<IPayment> payments)
        {
            base.SetCurrentPackagePayment(payments);
            if (this.Payments.Count() == 1)
            {
                this.PaymentName = this.Payments.ElementAt(0).PaymentName;
            }
        }
        /// <summary>
        /// Backs PayStatus only while no channel is selected; it starts at Paying.
        /// </summary>
        private PayStatus packagePayStatus = PayStatus.Paying;


        /// <summary>
        /// Resets both the package's own status and the selected channel's status, so the getter
        /// reads Paying either way.
        /// </summary>
        public void ResetPayStatus()
        {
            packagePayStatus = PayStatus.Paying;
            if (ThirdPayPosScanCode != null)
            {
                ThirdPayPosScanCode.ResetPayStatus();
            }
        }

        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }

        /// <summary>
        /// Once a channel is selected the hash follows that channel rather than the package, while
        /// Equals is left to the base class.
        /// </summary>
        public override int GetHashCode()
        {
            if (ThirdPayPosScanCode != null)
            {
                return ThirdPayPosScanCode.GetHashCode();
            }
            return base.GetHashCode();
        }

        /// <summary>
        /// For another aggregate package, hashes its selected channel through the base comparer, or
        /// the package itself when none is selected; any other payment goes straight to the base.
        /// </summary>
        public override int GetHashCode(IPayment obj)
        {
            var package = obj as AggregatePaymentPackage;
            if (package == null)
            {
                return base.GetHashCode(obj);
            }
            if (package.ThirdPayPosScanCode != null)
            {
                return base.GetHashCode(package.ThirdPayPosScanCode);
            }
            return base.GetHashCode(package);
        }


        /// <summary>
        /// Returns false with a not-implemented message when no channel is selected or the selected
        /// one cannot be queried.
        /// </summary>
        public bool? QueryPayResult(out string msg)
        {
            var queryable = ThirdPayPosScanCode as IPayResultQueryable;
            if (queryable != null)
            {
                return queryable.QueryPayResult(out msg);
            }
            msg = "本支付未实现支付查询!".Localize();
            return false;
        }

        /// <summary>
        /// Always returns a new list, empty when Payments is null, so callers can modify it without
        /// touching the package.
        /// </summary>
        public List<IPayment> GetPayments()
        {
            return Payments?.ToList() ?? new List<IPayment>();
        }

        /// <summary>
        /// True only when the selected channel implements IPollingPayment and reports itself as
        /// supported.
        /// </summary>
        bool IPollingPayment.IsSupported => ThirdPayPosScanCode is IPollingPayment && (ThirdPayPosScanCode as IPollingPayment).IsSupported;
    }
}
