/*
 * Shared state for one partial refund: the request, the returned products, the payments that can
 * still be refunded, the amount still owed, and the pending refund records that channels create.
 * The constructor builds the refundable list from the validation response and expands a deposit
 * payment into its individual appointment payments. Channels call MakeAsPendingRefundPayment to
 * claim amounts; each call appends a record and lowers NeedRefundAmount. Reset restores the owed
 * amount and clears the pending records and the request's payments so planning can start over.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.POSExternalDeviceServiceFramework.PayDevices;

namespace PeltaLin.TicketModule.Models
{
    /// <summary>
    /// 处理退款请求流程的上下文环境
    /// </summary>
    internal class TicketPartialRefundContext
    {
        /// <summary>
        /// Payment code whose refund entry is replaced by the appointment payments listed in the
        /// validation response.
        /// </summary>
        private const int DepositPayCode = 54;

        /// <summary>
        /// Backing field for NeedRefundAmount; the setter clamps it at zero.
        /// </summary>
        private decimal _needRefundAmount;
        /// <summary>
        /// Only MakeAsPendingRefundPayment adds to this list and Reset clears it; it is exposed
        /// through PendingRefundPayments as an IEnumerable.
        /// </summary>
        private readonly List<PendingRefundPayment> _pendingRefundPayments = new List<PendingRefundPayment>();

        internal TicketPartialRefundContext(TicketRefundServiceRequestModel request, IEnumerable<ReturnProductInfo> returnProductInfos, ValidateTicketResponseModel validateTicketResponseModel)
        {
            #region check

            if (request == null)
            {
                throw new ArgumentNullException("request");
            }

            if (returnProductInfos == null || !returnProductInfos.Any())
            {
                throw new ArgumentException("returnProductInfos");
            }
            #endregion

            Request = request;
            ReturnProductInfos = returnProductInfos;

            // Reset must come after Request is assigned because it reads RefundTotalAmount and
            // clears Request.Payments, which also empties any payments the request arrived with.
            Reset();
            // Throws if the validation response is null, or if it lists deposit appointment
            // payments with more than one method code.
            RefundablePayments = GetRefundablePayments(request, validateTicketResponseModel);
        }

        /// <summary>
        /// Has a public setter, so it can be replaced after construction; the base CanExecute
        /// returns false when it is null or empty.
        /// </summary>
        public IEnumerable<RefundablePayment> RefundablePayments { get; set; }

        /// <summary>
        /// 退款时选择的退单ProductItem信息
        /// </summary>
        public IEnumerable<ReturnProductInfo> ReturnProductInfos { get; }

        /// <summary>
        /// Ticket退款请求
        /// </summary>
        public TicketRefundServiceRequestModel Request { get; }

        /// <summary>
        /// 结账备注
        /// </summary>
        public string PaymentRemark { get; private set; }

        /// <summary>
        /// 设置结账备注
        /// </summary>
        /// <param name="remark"></param>
        public void AppendPaymentRemark(string remark)
        {
            if (string.IsNullOrWhiteSpace(remark))
            {
                return;
            }

            // Example: existing "A" plus "A" stays "A", because Distinct drops an exact repeat,
            // while existing "A；B" plus "B" becomes "A；B；B", because only whole strings are
            // compared.
            if (string.IsNullOrWhiteSpace(PaymentRemark))
            {
                PaymentRemark = remark;
            }
            else
            {
                PaymentRemark = string.Join("；", new[] { PaymentRemark, remark }.Where(o => !string.IsNullOrWhiteSpace(o)).Distinct().ToArray());
            }
        }

        /// <summary>
        /// Returns the context to its starting state so the pending refunds can be planned again
        /// from the full refund total.
        /// </summary>
        public void Reset()
        {
            NeedRefundAmount = Request.RefundTotalAmount;
            _pendingRefundPayments.Clear();
            Request.Payments?.Clear();
        }

        private IEnumerable<RefundablePayment> GetRefundablePayments(TicketRefundServiceRequestModel request, ValidateTicketResponseModel validateTicketResponseModel)
        {
            #region check

            if (request == null)
            {
                throw new ArgumentNullException("request");
            }

            if (validateTicketResponseModel == null)
            {
                throw new ArgumentNullException("validateTicketResponseModel");
            }

            // More than one appointment payment is allowed only when all of them share the first
            // one's method code; a mix throws.
            if(validateTicketResponseModel != null && validateTicketResponseModel.refundInfos?.RefundAppointPayments?.Count > 1)
            {
                var firstItem = validateTicketResponseModel.refundInfos.RefundAppointPayments.First();
                if(validateTicketResponseModel.refundInfos.RefundAppointPayments.Any(o=> o.payMethodCode != firstItem.payMethodCode))
                {
                    throw new ArgumentException("不支持预定金组合支付退款");
                }
            }

            #endregion

            var paymentList = new List<RefundablePayment>();
            // A missing refund info or payment list yields an empty refundable list rather than an
            // error.
            var refundPayments = validateTicketResponseModel.refundInfos?.refundPayments?.ToList();

            if (refundPayments != null && refundPayments.Any())
            {
                foreach (var refundPayment in refundPayments)
                {
                    PayDeviceResult paymentResultInfo = null;
                    // A deposit entry adds nothing for itself; each appointment payment is added
                    // instead, so the deposit's own remainedAmount is not used.
                    if(refundPayment.payMethodCode == DepositPayCode) //预定金支付
                    {
                        var appointPaymentList = validateTicketResponseModel?.refundInfos?.RefundAppointPayments?.ToList();
                        if (appointPaymentList != null && appointPaymentList.Any())
                        {
                            foreach (var appointPayment in appointPaymentList)
                            {
                                // Cleared for each appointment so that one payment's device result
                                // does not carry over to the next.
                                paymentResultInfo = null;
                                // Stored device history is parsed from JSON into PayDeviceResult;
                                // a blank history leaves it null, which the device channel treats
                                // as having no device record.
                                if (!string.IsNullOrWhiteSpace(appointPayment.localPayHistory))
                                {
                                    paymentResultInfo = PeltaLin.Core.Json.JsonHelper.ToObject<PayDeviceResult>(appointPayment.localPayHistory, null);
                                }
                                paymentList.Add(new RefundablePayment(appointPayment.payMethodName, appointPayment.payMethodCode, appointPayment.remainedAmount, appointPayment.serverRefund, appointPayment.payMethodType, paymentResultInfo));
                            }
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrWhiteSpace(refundPayment.localPayHistory))
                        {
                            paymentResultInfo = PeltaLin.Core.Json.JsonHelper.ToObject<PayDeviceResult>(refundPayment.localPayHistory, null);
                        }
                        else
                        {
                            paymentResultInfo = null;
                        }
                        // remainedAmount becomes the refundable amount, and serverRefund decides
                        // whether the device channel skips this payment.
                        paymentList.Add(new RefundablePayment(refundPayment.payMethodName, refundPayment.payMethodCode, refundPayment.remainedAmount, refundPayment.serverRefund, refundPayment.payMethodType, paymentResultInfo));
                    }
                }
            }

            return paymentList;
        }

        /// <summary>
        /// 还需要退款的金额
        /// </summary>
        public decimal NeedRefundAmount
        {
            get { return _needRefundAmount; }
            private set
            {
                // A claim larger than what is owed floors the amount at zero instead of letting it
                // go negative: 30 owed minus a 50 claim gives 0.
                if (value < 0)
                {
                    value = 0;
                }

                _needRefundAmount = value;
            }
        }

        /// <summary>
        /// 临时记录的退款结果信息
        /// </summary>
        public IEnumerable<PendingRefundPayment> PendingRefundPayments
        {
            get { return _pendingRefundPayments; }
        }

        /// <summary>
        /// 将支付记录指定为待退款的支付记录（target：临时记录的退款支付记录）
        /// </summary>
        /// <param name="refundablePayment"></param>
        /// <param name="refundAmount"></param>
        internal void MakeAsPendingRefundPayment(RefundablePayment refundablePayment, decimal refundAmount)
        {
            #region check

            if (refundablePayment == null)
            {
                throw new ArgumentException();
            }

            // Zero is allowed, because the zero-amount channel records a 0 refund to mark a
            // payment.
            if (refundAmount < 0)
            {
                throw new ArgumentException();
            }
            #endregion

            _pendingRefundPayments.Add(new PendingRefundPayment
            {
                PaymentName = refundablePayment.PaymentName,
                PayMethodCode = refundablePayment.PaymentCode,
                RefundAmount = refundAmount,
                RefundByServer = refundablePayment.RefundByServer,
                PayDeviceResult = refundablePayment.PayDeviceResult
            });

            // Goes through the clamping setter, so the amount owed never drops below zero.
            NeedRefundAmount = NeedRefundAmount - refundAmount;
        }
       
    }
}
