/*
 * Represents one payment already made on a changed order and drives drafting a refund against it.
 * RefreshData reads code, name and paid amount from the paid payment info, sums the refunds
 * already recorded for its payment record, and rebuilds a payment snapshot behind the fee,
 * discount and adjusted-amount properties. RefundCommand opens the controller's amount dialog,
 * turns a positive PendingRefundAmount into a refund record stored on ChangeOrderInfo, then
 * refreshes the page and this item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.PaymentModule.Implementations;

namespace PeltaLin.PaymentModule
{
    public class ChangeOrderRefundablePaymentItemViewModel : Bindable
    {
        private readonly ChangeOrderPaidPaymentsPaymentViewModel _changeOrderPaidPaymentsPaymentViewModel;
        /// <summary>
        /// Never null, since the constructor throws on a null info; every amount and lookup key
        /// comes from it.
        /// </summary>
        private readonly ChangeOrderPaidPaymentInfo _currentPaidPaymentInfo;
        private PaymentPageViewModel _paymentPageViewModel;
        private int _paymentCode;
        private string _paymentName;
        private decimal _paidTotalAmount;
        private decimal _refundedTotalAmount;
        private decimal? _pendingRefundAmount;
        /// <summary>
        /// Snapshot from CreateOriginalPaymentSnapshot, replaced on each RefreshData; null when no
        /// ticket payment is found.
        /// </summary>
        private IPayment _originalPayment;
        private PaymentServices _paymentServices = new PaymentServices();

        public ChangeOrderRefundablePaymentItemViewModel(
            ChangeOrderPaidPaymentsPaymentViewModel changeOrderPaidPaymentsPaymentViewModel,
            ChangeOrderPaidPaymentInfo paidPaymentInfo)
        {
            // A null parent is tolerated: the page view model, controller and refund records then
            // resolve to null and the refunded total to zero. A null info is rejected.
            if (paidPaymentInfo == null)
            {
                throw new ArgumentException();
            }

            _changeOrderPaidPaymentsPaymentViewModel = changeOrderPaidPaymentsPaymentViewModel;
            _paymentPageViewModel = _changeOrderPaidPaymentsPaymentViewModel?.PaymentPageViewModel;
            _currentPaidPaymentInfo = paidPaymentInfo;
            RefundCommand = new ActionCommand(StartRefundDraft);
            RefreshData();
        }

        public int PaymentCode
        {
            get => _paymentCode;
            private set
            {
                if (_paymentCode == value)
                {
                    return;
                }

                _paymentCode = value;
                RaiseNotifyPropertyChanged("PaymentCode");
            }
        }

        public string PaymentName
        {
            get => _paymentName;
            private set
            {
                if (_paymentName == value)
                {
                    return;
                }

                _paymentName = value;
                RaiseNotifyPropertyChanged("PaymentName");
            }
        }

        public decimal? AdditionalFeeRate
        {
            get
            {
                // A positive rate is a surcharge and is returned as is; a zero rate or no snapshot
                // gives null here and in AdditionalDiscountRate.
                if (_originalPayment != null &&
                    _originalPayment.AdditionalRatePrice > 0)
                {
                    return _originalPayment.AdditionalRatePrice;
                }

                return null;
            }
        }

        public decimal? AdditionalDiscountRate
        {
            get
            {
                if (_originalPayment != null &&
                    _originalPayment.AdditionalRatePrice < 0)
                {
                    // A negative rate is read as a discount and shown as the percentage still
                    // payable, e.g. -10 gives 90.
                    return 100 + _originalPayment.AdditionalRatePrice;
                }

                return null;
            }
        }

        /// <summary>
        /// 原始已付支付方式在原单据语境下的实付金额（含手续费/折扣调整后的金额）。
        /// 在 <see cref="RefreshData"/> 中通过 <see cref="CreateOriginalPaymentSnapshot"/> 计算并缓存；
        /// 快照构造失败时退化为 <see cref="PaidTotalAmount"/>。
        /// </summary>
        public decimal PayAmountWithAdditionalAmountOrDiscount
        {
            get { return _originalPayment?.PayAmountWithAdditionalAmountOrDiscount ?? PaidTotalAmount; }
        }

        public decimal PaidTotalAmount
        {
            get => _paidTotalAmount;
            private set
            {
                if (_paidTotalAmount == value)
                {
                    return;
                }

                _paidTotalAmount = value;
                RaiseNotifyPropertyChanged("PaidTotalAmount");
            }
        }

        public decimal RefundedTotalAmount
        {
            get => _refundedTotalAmount;
            private set
            {
                if (_refundedTotalAmount == value)
                {
                    return;
                }

                _refundedTotalAmount = value;
                RaiseNotifyPropertyChanged("RefundedTotalAmount");
            }
        }

        public decimal? PendingRefundAmount
        {
            get => _pendingRefundAmount;
            set
            {
                // No equality check, so every assignment notifies, even with the same value.
                _pendingRefundAmount = value;
                RaiseNotifyPropertyChanged("PendingRefundAmount");
            }
        }

        public ICommand RefundCommand { get; private set; }

        public void RefreshData()
        {
            PaymentCode = _currentPaidPaymentInfo.PaymentCode;
            PaymentName = _currentPaidPaymentInfo.TicketPayment.GetPayMethodName();
            PaidTotalAmount = _currentPaidPaymentInfo.PaidAmount;
            RefundedTotalAmount = GetRefundedTotalAmount();
            // The three properties below read only this field, so they are notified by hand once
            // it is replaced.
            _originalPayment = CreateOriginalPaymentSnapshot();

            RaiseNotifyPropertyChanged("AdditionalFeeRate");
            RaiseNotifyPropertyChanged("AdditionalDiscountRate");
            RaiseNotifyPropertyChanged("PayAmountWithAdditionalAmountOrDiscount");
        }

        private decimal GetRefundedTotalAmount()
        {
            // Sums every refund recorded for the same payment record, e.g. refunds of 30 and 20
            // give 50; no match sums to zero, and a null anywhere along the chain gives zero.
            return _changeOrderPaidPaymentsPaymentViewModel
                ?.Context
                ?.ChangeOrderInfo
                ?.PaymentRefundRecords
                ?.Where(o => o.PaymentRecordId == _currentPaidPaymentInfo.PaymentRecordId)
                .Sum(o => o.RefundAmount) ?? 0M;
        }

        private void StartRefundDraft()
        {
            // The amount is read right after the dialog call; a null or non-positive
            // PendingRefundAmount compares false below, so no record is stored.
            Controller?.OpenChangeOrderInputRefundAmountDialog(this);

            if (PendingRefundAmount > 0)
            {
                var refundRecord = BuildRefundRecord();
                if (refundRecord != null)
                {
                    _paymentPageViewModel?.Context?.ChangeOrderInfo?.SetPaymentRefundRecord(refundRecord);
                }
            }

            PaymentViewModel.Refresh(_paymentPageViewModel);

            // RefreshData runs after the record is stored so that the refunded total and the
            // snapshot pick it up.
            RefreshData();
        }

        private ChangeOrderPaymentRefundRecord BuildRefundRecord()
        {
            // Null or non-positive amounts produce no record.
            if (!PendingRefundAmount.HasValue || PendingRefundAmount.Value <= 0)
            {
                return null;
            }

            var currentTicketPayment = _currentPaidPaymentInfo.GetPaymentTicketPayment();
            // Two snapshots are taken so that one can carry the remaining paid amount and the
            // other the refund amount.
            var originalPayment = CreateOriginalPaymentSnapshot();
            var refundPayment = CreateOriginalPaymentSnapshot();

            if (currentTicketPayment == null || originalPayment == null || refundPayment == null)
            {
                // Without a stored ticket payment or a snapshot, the record carries only the info
                // and the amount.
                return new ChangeOrderPaymentRefundRecord(_currentPaidPaymentInfo, PendingRefundAmount.Value);
            }

            originalPayment.CurrentContext = _paymentPageViewModel.Context;
            // Remaining amount, floored at zero: paid 100 with a refund of 30 gives 70, and a
            // refund of 120 gives 0.
            originalPayment.PayAmount = Math.Max(0M, PaidTotalAmount - PendingRefundAmount.Value);

            // Abs makes the refund amount negative whatever its sign, e.g. 30 becomes -30.
            refundPayment.PayAmount = -Math.Abs(PendingRefundAmount.Value);

            // Only the first ticket payment each snapshot builds is used; if either builds none,
            // the amount-only record is returned.
            var originalTicketPayment = originalPayment.BuildTicketPayments()?.FirstOrDefault();
            var refundTicketPayment = refundPayment.BuildTicketPayments()?.FirstOrDefault();

            if (originalTicketPayment == null || refundTicketPayment == null)
            {
                return new ChangeOrderPaymentRefundRecord(_currentPaidPaymentInfo, PendingRefundAmount.Value);
            }

            // 保留原始 TicketPayment 的关键元数据
            CopyTicketPaymentMeta(currentTicketPayment, originalTicketPayment);
            CopyTicketPaymentMeta(currentTicketPayment, refundTicketPayment);

            return new ChangeOrderPaymentRefundRecord(
                _currentPaidPaymentInfo,
                PendingRefundAmount.Value,
                originalTicketPayment,
                refundTicketPayment);
        }

        private BasePayment CreateOriginalPaymentSnapshot()
        {
            var ticketPayment = GetCurrentDisplayTicketPayment();
            if (ticketPayment == null)
            {
                return null;
            }

            // Looks up the configured payment whose code matches the ticket's method code, with a
            // null code read as 0; a match that is not a BasePayment counts as no match.
            var payment = _paymentServices.GetPayments(PaymentEntrance.Payment, true, false)
                ?.FirstOrDefault(item => item.GetPaymentCode() == ticketPayment.PayMethodCode.GetValueOrDefault())
                as BasePayment;

            if (payment == null)
            {
                // Fallback for codes with no configured payment; the name comes from
                // PayMethodName, else from PayMethod.
                payment = new RecordPayment(
                    ticketPayment.PayMethodCode.GetValueOrDefault(),
                    ticketPayment.PayMethodName ?? ticketPayment.PayMethod,
                    ticketPayment.PayMethod);
            }

            payment.InitWithTicketPayment(ticketPayment);

            return payment;
        }

        private TicketPayment GetCurrentDisplayTicketPayment()
        {
            // The first refund record for this payment record wins, so once a refund exists the
            // snapshot starts from that record's ticket payment.
            var refundRecord = _changeOrderPaidPaymentsPaymentViewModel
                ?.Context
                ?.ChangeOrderInfo
                ?.PaymentRefundRecords
                ?.FirstOrDefault(item => item.PaymentRecordId == _currentPaidPaymentInfo.PaymentRecordId);

            var ticketPayment = refundRecord?.GetPaymentTicketPayment();
            if (ticketPayment != null)
            {
                return ticketPayment;
            }

            ticketPayment = _currentPaidPaymentInfo?.GetPaymentTicketPayment();
            if (ticketPayment != null)
            {
                // Otherwise the paid info's own ticket payment is used, with its payment discount
                // set to zero.
                ticketPayment.PaymentDiscountAmount = 0;
            }

            return ticketPayment;
        }

        private void CopyTicketPaymentMeta(TicketPayment source, TicketPayment target)
        {
            if (source == null || target == null)
            {
                return;
            }

            // Copies identifiers, content, device result and operation fields only; amounts
            // already set on the built ticket payments are kept.
            target.PaymentId = source.PaymentId;
            target.localOrderNo = source.localOrderNo;
            target.externalOrderNo = source.externalOrderNo;
            target.PaymentContent = source.PaymentContent;
            target.PayDeviceResult = source.PayDeviceResult;
            target.OperateType = source.OperateType;
            target.ThridPayMethod = source.ThridPayMethod;
        }

        /// <summary>
        /// Null when there is no page view model, which makes the dialog call a no-op.
        /// </summary>
        private PaymentViewController Controller => _paymentPageViewModel?.Controller;
    }
}
