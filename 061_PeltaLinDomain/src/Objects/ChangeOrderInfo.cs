/*
 * Tracks what an order was paid with and what is being refunded while the order is changed. The
 * constructor keeps the original ticket, wraps each ticket payment in a ChangeOrderPaidPaymentInfo
 * and fills the consumed-coupon list. Callers then record refunds through two methods.
 * AddCouponRefundRecord moves a coupon out of the consumed list. SetPaymentRefundRecord keeps at
 * most one refund per PaymentRecordId. Every total is computed on each read from the four private
 * lists, which callers see only through read-only wrappers. ChangeOrderPaymentRefundRecord turns a
 * paid payment and a refund amount into a retained payment and a negative refund payment.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Newtonsoft.Json;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Core;

namespace PeltaLin.Domain.Objects
{
    public class ChangeOrderInfo
    {
        /// <summary>
        /// Only this class changes these lists. The public ReadOnlyObservableCollection properties
        /// wrap these same instances, so they show every later add or remove.
        /// </summary>
        private readonly ObservableRangeCollection<ChangeOrderPaidPaymentInfo> _paidPaymentInfos
            = new ObservableRangeCollection<ChangeOrderPaidPaymentInfo>();
        private readonly ObservableRangeCollection<ChangeOrderConsumedCouponInfo> _consumedCouponInfos
            = new ObservableRangeCollection<ChangeOrderConsumedCouponInfo>();
        private readonly ObservableRangeCollection<ChangeOrderCouponRefundRecord> _couponRefundRecords
            = new ObservableRangeCollection<ChangeOrderCouponRefundRecord>();
        private readonly ObservableRangeCollection<ChangeOrderPaymentRefundRecord> _paymentRefundRecords
            = new ObservableRangeCollection<ChangeOrderPaymentRefundRecord>();

        public ChangeOrderInfo(Ticket originalTicket, IEnumerable<TicketPayment> ticketPayments,
            IEnumerable<ChangeOrderConsumedCouponInfo> coupons)
        {
            PaidPaymentInfos = new ReadOnlyObservableCollection<ChangeOrderPaidPaymentInfo>(_paidPaymentInfos);
            PaymentRefundRecords = new ReadOnlyObservableCollection<ChangeOrderPaymentRefundRecord>(_paymentRefundRecords);
            ConsumedCouponInfos = new ReadOnlyObservableCollection<ChangeOrderConsumedCouponInfo>(_consumedCouponInfos);
            CouponRefundRecords = new ReadOnlyObservableCollection<ChangeOrderCouponRefundRecord>(_couponRefundRecords);

            if (ticketPayments == null)
            {
                ticketPayments = new List<TicketPayment>();
            }
            // Select is deferred, so OriginalTicketPayments holds this query, not a list. Every
            // enumeration of it, including the loop below, runs CloneByJson again over the
            // caller's sequence.
            ticketPayments = ticketPayments.Select(o => o.CloneByJson());

            OriginalTicket = originalTicket;
            OriginalTicketPayments = ticketPayments;

            foreach (var ticketPayment in ticketPayments)
            {
                // Each payment gets its own ChangeOrderPaidPaymentInfo, which assigns a new
                // PaymentRecordId; payment refund records later find their payment by that id.
                _paidPaymentInfos.Add(new ChangeOrderPaidPaymentInfo(ticketPayment));
            }

            // A null coupon sequence is treated as empty.
            _consumedCouponInfos.AddRange(coupons ?? new List<ChangeOrderConsumedCouponInfo>());
        }

        public Ticket OriginalTicket { get; }
        public IEnumerable<TicketPayment> OriginalTicketPayments { get; }
        public ReadOnlyObservableCollection<ChangeOrderPaidPaymentInfo> PaidPaymentInfos { get; }
        public ReadOnlyObservableCollection<ChangeOrderConsumedCouponInfo> ConsumedCouponInfos { get; }
        public ReadOnlyObservableCollection<ChangeOrderCouponRefundRecord> CouponRefundRecords { get; }
        public ReadOnlyObservableCollection<ChangeOrderPaymentRefundRecord> PaymentRefundRecords { get; }
        /// <summary>
        /// Coupon refund records with a null RefundAmount count as zero.
        /// </summary>
        public decimal CouponRefundAmount
        {
            get
            {
                return _couponRefundRecords.Any()
                    ? _couponRefundRecords.Sum(item => item.RefundAmount ?? decimal.Zero)
                    : decimal.Zero;
            }
        }
        /// <summary>
        /// Replacing a refund does not double count. Example: setting 30 and then 20 for the same
        /// PaymentRecordId leaves one record, so this returns 20, not 50.
        /// </summary>
        public decimal PaymentRefundAmount
        {
            get
            {
                return _paymentRefundRecords.Any()
                    ? _paymentRefundRecords.Sum(item => item.RefundAmount)
                    : decimal.Zero;

            }
        }
        /// <summary>
        /// 订单中累计已收取的金额
        /// </summary>
        public decimal TotalPaidAmount
        {
            get
            {
                // Adds each payment's PaidAmount to each consumed coupon's PaidAmount, with null
                // counted as zero. Example: payments 50 and 30 plus coupons 20 and null give 100.
                // Coupons already moved to refund records by AddCouponRefundRecord no longer count
                // here.
                var result = decimal.Zero;
                if (PaidPaymentInfos?.Any() == true)
                {
                    result += PaidPaymentInfos.Sum(o => o.PaidAmount);
                }

                if (ConsumedCouponInfos?.Any() == true)
                {
                    result += ConsumedCouponInfos.Sum(o => o.PaidAmount ?? decimal.Zero);
                }

                return result;
            }
        }
        /// <summary>
        /// 退款的总金额
        /// </summary>
        public decimal TotalRefundAmount
        {
            get
            {
                // Coupon refunds plus payment refunds; for example, 15 + 20 = 35.
                return CouponRefundAmount + PaymentRefundAmount;
            }
        }

        public void AddCouponRefundRecord(ChangeOrderCouponRefundRecord couponRefundRecord)
        {
            if (couponRefundRecord == null)
            {
                return;
            }
            // A second record with the same CouponCode is ignored, so the first refund for a
            // coupon wins.
            if (_couponRefundRecords.Any(o => o.CouponCode == couponRefundRecord.CouponCode))
            {
                return;
            }

            // Taking the coupon out of the consumed list stops it from counting as paid in
            // TotalPaidAmount and HasPaidInfos while it also counts as refunded.
            var item = _consumedCouponInfos.FirstOrDefault(o => o.CouponCode == couponRefundRecord.CouponCode);
            _consumedCouponInfos?.Remove(item);

            // Stores a new record built from the caller's three values, not the caller's object,
            // so later edits to that object leave the stored record unchanged.
            _couponRefundRecords.Add(new ChangeOrderCouponRefundRecord
            {
                CouponCode = couponRefundRecord.CouponCode,
                CouponName = couponRefundRecord.CouponName,
                RefundAmount = couponRefundRecord.RefundAmount
            });
        }

        public void SetPaymentRefundRecord(ChangeOrderPaymentRefundRecord refundRecord)
        {
            if (refundRecord == null) return;
            // Any earlier record with the same PaymentRecordId is removed first, so a new record
            // replaces the old one instead of being added beside it.
            var p = _paymentRefundRecords.FirstOrDefault(o => o.PaymentRecordId == refundRecord.PaymentRecordId);
            if (p != null)
            {
                _paymentRefundRecords.Remove(p);
            }

            // A negative amount therefore only clears the existing record, while a zero amount is
            // still stored.
            if (refundRecord.RefundAmount < decimal.Zero)
            {
                return;
            }

            _paymentRefundRecords.Add(refundRecord);
        }
        public decimal GetOriginalPaidAmount()
        {
            // Counts only the wrapped payments, not consumed coupons, unlike TotalPaidAmount.
            var active = _paidPaymentInfos.Sum(item => item.PaidAmount);
            return active;
        }

        public bool HasPaidInfos()
        {
            // True while any payment remains, or any coupon that has not yet been refunded.
            return _paidPaymentInfos.Any() || _consumedCouponInfos.Any();
        }
    }

    public class ChangeOrderPaidPaymentInfo
    {
        /// <summary>
        /// A null payment throws ArgumentException. A missing PayMethodCode becomes 0. PaidAmount
        /// takes BasePayAmount when it has a value, else Amount; for example, BasePayAmount null
        /// and Amount 80 give 80.
        /// </summary>
        public ChangeOrderPaidPaymentInfo(TicketPayment ticketPayment)
        {
            if (ticketPayment == null)
            {
                throw new System.ArgumentException();
            }

            ticketPayment = ticketPayment.CloneByJson();
            PaymentCode = ticketPayment.PayMethodCode ?? 0;
            PaidAmount = ticketPayment.BasePayAmount ?? ticketPayment.Amount;
            TicketPayment = ticketPayment;
            // A new id is created for each instance, so two infos built from the same payment do
            // not share a PaymentRecordId.
            PaymentRecordId = UIdGenerator.CreateNew().ToString();
        }
        public TicketPayment GetPaymentTicketPayment()
        {
            var p = TicketPayment?.CloneByJson();
            var ticketPayment = p.CloneByJson();
            return ticketPayment;
        }
        public string PaymentRecordId { get; }
        public int PaymentCode { get; private set; }
        public decimal PaidAmount { get; private set; }
        public TicketPayment TicketPayment { get; private set; }
    }

    public class ChangeOrderConsumedCouponInfo
    {
        public string CouponName { get; set; }
        public string CouponCode { get; set; }
        public bool IsPeltalinCoupon => PromotionCoupon != null;

        public PromotionCoupon PromotionCoupon { get; set; }
        public string LocalOrderNo { get; set; }
        public decimal? PaidAmount { get; set; }
        public int? PayMethodCode { get; set; }
    }

    public class ChangeOrderCouponRefundRecord
    {
        public string CouponCode { get; set; }
        public string CouponName { get; set; }
        public decimal? RefundAmount { get; set; }
    }

    /// <summary>
    /// Pairs one ChangeOrderPaidPaymentInfo with a refund amount and gives both the payment left
    /// after the refund and the refund payment itself. Each comes from a snapshot passed to the
    /// four-argument constructor when one was given, otherwise it is computed from the paid
    /// payment.
    /// </summary>
    public class ChangeOrderPaymentRefundRecord
    {
        private ChangeOrderPaidPaymentInfo _changeOrderPaidPaymentInfo;
        private readonly TicketPayment _paymentTicketPaymentSnapshot;
        private readonly TicketPayment _refundTicketPaymentSnapshot;

        public ChangeOrderPaymentRefundRecord(ChangeOrderPaidPaymentInfo changeOrderPaidPaymentInfo, decimal refundAmount)
        {
            // PaymentRecordId and PaymentCode read through this reference, so it must not be null
            // when they are used.
            _changeOrderPaidPaymentInfo = changeOrderPaidPaymentInfo;
            RefundAmount = refundAmount;
        }

        public ChangeOrderPaymentRefundRecord(
            ChangeOrderPaidPaymentInfo changeOrderPaidPaymentInfo,
            decimal refundAmount,
            TicketPayment retainedTicketPayment,
            TicketPayment refundTicketPayment)
            : this(changeOrderPaidPaymentInfo, refundAmount)
        {
            // When these snapshots are given, the two getters below return them in place of the
            // computed payments.
            _paymentTicketPaymentSnapshot = retainedTicketPayment?.CloneByJson();
            _refundTicketPaymentSnapshot = refundTicketPayment?.CloneByJson();
        }

        public string PaymentRecordId => _changeOrderPaidPaymentInfo.PaymentRecordId;
        public int PaymentCode => _changeOrderPaidPaymentInfo.PaymentCode;
        public string PaymentName { get; private set; }
        public decimal RefundAmount { get; private set; }
        public TicketPayment GetPaymentTicketPayment()
        {
            if (_paymentTicketPaymentSnapshot != null)
            {
                return _paymentTicketPaymentSnapshot.CloneByJson();
            }

            // Without a snapshot, the retained payment is the paid payment with both Busi amounts
            // cleared and Amount reduced by the refund. Example: Amount 100 and RefundAmount 30
            // give 70. Amount 20 and RefundAmount 30 give 0, because the refund is larger than the
            // amount.
            var p = _changeOrderPaidPaymentInfo.TicketPayment?.CloneByJson();
            var ticketPayment = p.CloneByJson();
            ticketPayment.BusiAmount = null;
            ticketPayment.BusiReceivedAmount = null;
            if (ticketPayment != null)
            {
                if (Math.Abs(ticketPayment.Amount) >= RefundAmount)
                {
                    ticketPayment.Amount -= Math.Abs(RefundAmount);
                }
                else
                {
                    ticketPayment.Amount -= ticketPayment.Amount;
                }
            }

            return ticketPayment;
        }
        public TicketPayment GetRefundTicketPayment()
        {
            if (_refundTicketPaymentSnapshot != null)
            {
                return _refundTicketPaymentSnapshot.CloneByJson();
            }

            // Mirrors the retained calculation but returns the refunded part as a negative Amount.
            // Example: Amount 100 and RefundAmount 30 give -30, and Amount 20 with RefundAmount 30
            // gives -20. The retained Amount plus the size of the refund equals the original
            // Amount.
            var p = _changeOrderPaidPaymentInfo.TicketPayment?.CloneByJson();
            var ticketPayment = p.CloneByJson();
            ticketPayment.BusiAmount = null;
            ticketPayment.BusiReceivedAmount = null;
            if (ticketPayment != null)
            {
                if (Math.Abs(ticketPayment.Amount) >= RefundAmount)
                {
                    ticketPayment.Amount = -Math.Abs(RefundAmount);
                }
                else
                {
                    ticketPayment.Amount = -ticketPayment.Amount;
                }
            }
            return ticketPayment;
        }
    }
}
