/*
 * Base for payment methods that are only recorded and not sent to an outside system. A subclass
 * sets PayAmount, BookAmount and CurrentContext in its Caculate, and BuildTicketPayment turns
 * those values into one TicketPayment. DoPay, Cancel, DoRefund and ResetPayStatus only move
 * PayStatus and report success.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Objects;

namespace PeltaLin.PaymentModule.Implementations
{
    public class RecordPayment:BasePayment,IRecordPayment
    {
        public RecordPayment()
        { }

        /// <summary>
        /// payCode goes to the base type, and paymentStringId later becomes
        /// TicketPayment.PayMethod.
        /// </summary>
        public RecordPayment(int payCode,string paymentName,string paymentStringId):base(payCode)
        {
            this.PaymentName = paymentName;
            this.PaymentStringId = paymentStringId;
        }

        public virtual string PaymentStringId
        {
            get;
            set;
        }

        /// <summary>
        /// Amount, BasePayAmount and ReceivedAmount all take PayAmount. TicketUId comes from
        /// CurrentContext, then RefundContext, and is 0 when neither is set.
        /// </summary>
        protected virtual TicketPayment BuildTicketPayment()
        {
            var discounts = this.GetPaymentDiscounts();

            // BusiPayAmount is filled only while it has no value, so a later call keeps the first
            // value even if PayAmount has changed since.
            if (!this.BusiPayAmount.HasValue)
            {
                this.BusiPayAmount = this.PayAmount;
            }

            var tp = new TicketPayment()
            {
                UId = this.TicketPaymentId,
                BasePayAmount = this.PayAmount,
                Amount = this.PayAmount,
                PaymentDiscountAmount = this.GetPaymentTotalDiscountAmount(),
                PayMethod = this.PaymentStringId,
                PayMethodCode = this.GetPaymentCode(),
                PayMethodName = this.PaymentName,
                TicketUId = this.CurrentContext?.OrderUId ?? this.RefundContext?.OrderUId ?? 0
            };
            tp.ReceivedAmount = this.PayAmount;
            tp.discountDetails = discounts;
            tp.BusiAmount = this.BusiPayAmount;
            tp.BusiReceivedAmount = this.BusiPayAmount;

            return tp;
        }

        /// <summary>
        /// Wraps the single record in an array, and returns an empty array if an override of
        /// BuildTicketPayment returns null.
        /// </summary>
        public override IEnumerable<TicketPayment> BuildTicketPayments()
        {
            var tp = this.BuildTicketPayment();

            if (tp == null)
            {
                return new TicketPayment[] { };
            }
            else
            {
                return new TicketPayment[] { tp };
            }
        }

        /// <summary>
        /// The progress callback is not used; the status change cannot fail, so this always returns
        /// true.
        /// </summary>
        public virtual bool DoPay(Action<ProgressStep> checkProgressCallback)
        {
            this.PayStatus = PayStatus.Paid;

            return true;
        }

        public virtual bool Cancel(Action<ProgressStep> checkProgressCallback)
        {
            this.PayStatus = PayStatus.Canceled;

            return true;
        }

        public virtual bool DoRefund(Action<ProgressStep> checkProgressCallback)
        {
            this.PayStatus = PayStatus.Refunded;

            return true;
        }

        public virtual void ResetPayStatus()
        {
            this.PayStatus = PayStatus.Normal;
        }
    }
}
