/*
 * Pays with one or more stored-value cards through the Java unified payment service, on top of the
 * POS scan-code flow it inherits. UsedDQCards holds the cards and the amount to take from each,
 * and DoJavaUnifiedPaymentPosScanClient sends them all in one request. The returned model is kept
 * in UnifiedPaymentPosScanClientResult, and UnifiedPaymentCancel then finds the order through that
 * model. QueryDQCard reads a single card's balance, and DoRefund returns the payment by PaymentId
 * and WebOrderNo.
 */
using Newtonsoft.Json;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Repositories.Implementations;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Net.Http;
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Infrastructure.IO;
using PeltaLin.Infrastructure.Helpers;

namespace PeltaLin.Domain.Services.Implementations
{
    public class DQCardPayment : JavaThirdPayPosScanCode
    {
        public const int DQCardPaymentCode1 = -1143;
        public const int DQCardPaymentCode2 = -1145;
        public const int DQCardPaymentCode3 = -1159;
        public DQCardPayment(int payCode, string paymentName, string paymentStringId)
            : base(payCode, paymentName, paymentStringId)
        {
        }

        public IEnumerable<DQCardCost> UsedDQCards { get; set; }

        #region CancelOperation

        /// <summary>
        /// Cancels by the local order number from the last payment response, falling back to
        /// PaymentId only when that number is missing; the cancel response is stored in
        /// UnifiedPaymentCancelResult.
        /// </summary>
        protected override bool UnifiedPaymentCancel(int timeout, out string msg)
        {
            var requestModel = new UnifiedPaymentCancelRequestModel();

            requestModel.localOrderNo = this.UnifiedPaymentPosScanClientResult?.localOrderNo;
            if (string.IsNullOrEmpty(requestModel.localOrderNo))
            {
                requestModel.paymentId = PaymentId;
            }
            requestModel.paymethodCode = GetPaymentCode().ToString();
            requestModel.businessType = this.CurrentContext.BusinessType;

            UnifiedPaymentCancelResponseModel result;
            var service = ObjectsContainer.GetObject<IThirdPayServices>();
            int errorCode;
            var canSuccess = service.JavaUnifiedPaymentDQCancel(requestModel, timeout, out errorCode, out result, out msg);
            this.UnifiedPaymentCancelResult = result;
            return canSuccess;
        }

        #endregion

        /// <summary>
        /// Sends all cards in one request and maps the outcome onto PayStatus. An immediate success
        /// marks the payment Paid, a pending state is polled, and anything else marks it Canceled.
        /// </summary>
        protected override bool DoJavaUnifiedPaymentPosScanClient(int timeout, out string msg)
        {
            // With no cards entered, it returns before any request and leaves PayStatus alone.
            if (UsedDQCards == null || !UsedDQCards.Any())
            {
                msg = "请输入消费卡!";
                return false;
            }

            // A fresh PaymentId is generated on every attempt, so a retry is sent as a new
            // payment.
            PaymentId = UIdGenerator.CreateNew();
            var requestModel = new UnifiedPaymentPosScanClientRequestModel();
            requestModel.businessType = this.CurrentContext.BusinessType;
            requestModel.extraData = this.CurrentContext.ExtraData;
            requestModel.paymentId = this.GetPaymentIdText();
            requestModel.paymethod = PaymentStringId;
            requestModel.cashierNumber = Cashier.Current.JobNumber;
            // One pay channel per card, charging that card's UseAmount; totalAmount is still set
            // separately from PayAmount.
            requestModel.payChannelInfos = this.UsedDQCards.Select(o => new UnifiedPaymentPayChannel()
            {
                paymethodCode = this.GetPaymentCode(),
                code = o.CardNO,
                payAmount = o.UseAmount
            }).ToList();
            requestModel.billInfo = new UnifiedPaymentOrderInfo()
            {
                ticketUid = this.CurrentContext.OrderUId,
                orderUid = this.CurrentContext.OrderUId,
                orderType = this.CurrentContext.OrderType,
                customerUid = this.CurrentContext.Customer?.UId,
                sn = this.CurrentContext.GetOrderSN()
            };
            requestModel.customerUid = this.CurrentContext.Customer?.UId;
            requestModel.products = this.CurrentContext.ProductsForPaymentPlatform;
            requestModel.promotionComboGroupInfos = this.CurrentContext.PackageForPaymentPlatform;
            requestModel.totalAmount = this.PayAmount;
            UnifiedPaymentPosScanClientResponseModel model = null;
            var service = ObjectsContainer.GetObject<IThirdPayServices>();
            var success = service.JavaUnifiedPaymentDQCard(requestModel, timeout, out model, out msg, ref cannelDelegate);
            this.UnifiedPaymentPosScanClientResult = model;
            if (model != null)
            {
                if (model.payStatus == (int)UnifiedPaymentTradeState.Paying)
                {
                    // Polls in one-second waits while PayStatus remains Paying. If something else
                    // changes the status first, the loop ends and the payment falls through to
                    // Canceled.
                    while (PayStatus == PayStatus.Paying)
                    {
                        if (this.DoJavaUnifiedPaymentWaitForUserPaying(model.localOrderNo,
                            1000, out msg))
                        {
                            // The discount is the receipt amount minus the third-party receipt
                            // amount; 100 and 80 give 20.
                            this.PaymentDiscountAmount = (model?.receiptAmount ?? 0) - (model?.thirdPartReceiptAmount ?? 0);
                            return (this.PayStatus == Objects.PayStatus.Paid);
                        }
                        System.Threading.Thread.Sleep(0);
                    }
                }
                else if (model.payStatus == (int)UnifiedPaymentTradeState.Suceess)
                {
                    this.PaymentDiscountAmount = (model?.receiptAmount ?? 0) - (model?.thirdPartReceiptAmount ?? 0);
                    this.PayStatus = PayStatus.Paid;
                    return true;
                }
            }
            // Reached for a null model, any other pay state, or a poll loop left without
            // completion.
            this.PayStatus = PayStatus.Canceled;
            return false;
        }

        /// <summary>
        /// Queries one card's balance with a 6000 timeout; a failed query or any exception returns
        /// null, with the exception message in msg.
        /// </summary>
        public DQCardCost QueryDQCard(string cardNO, out string msg)
        {
            try
            {
                var service = ObjectsContainer.GetObject<IThirdPayServices>();
                decimal balance;
                bool quSuccess = service.JavaUnifiedPaymentDQCardQuery(new UnifiedPaymentDQCardQueryRequestModel
                {
                    paymethodCode = GetPaymentCode(),
                    cardNo = cardNO
                }, 6000, out balance, out msg, ref cannelDelegate);
                if (quSuccess)
                    return new DQCardCost { Balance = balance, CardNO = cardNO };
                else
                    return null;
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                return null;
            }
        }

        /// <summary>
        /// Refunds the full PayAmount under the original PaymentId and WebOrderNo, using the
        /// configured pay timeout.
        /// </summary>
        public override bool DoRefund(out string msg)
        {
            int timeout = GetPayTimeout();
            var service = ObjectsContainer.GetObject<IThirdPayServices>();
            var canSuccess = service.JavaUnifiedPaymentDQRefund(new UnifiedPaymentRefundRequestModel()
            {
                paymentId = PaymentId,
                webOrderNo = this.WebOrderNo,
                totalAmount = PayAmount
            }, timeout, out msg);
            return canSuccess;
        }
    }
}
