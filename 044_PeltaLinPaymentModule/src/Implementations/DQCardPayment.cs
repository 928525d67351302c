/*
 * Pays with one or more stored-value cards through a remote unified payment service. Caculate sums
 * the UseAmount of each card in UsedDQCards into PayAmount and requires that total to match what
 * is owed or requested. Pay then sends one pay channel per card and maps the returned status to
 * Paid, Paying or Error. QueryDQCard returns a card's balance as a DQCardCost, the element type of
 * UsedDQCards. Cancel asks the service to cancel and falls back to polling Query when the outcome
 * is unclear, and DoRefund refunds PayAmount. CurrentContext, stored by Caculate, supplies the
 * order data that Pay and Cancel send.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Helpers;
using PeltaLin.Infrastructure.Net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace PeltaLin.PaymentModule.Implementations
{
    public class DQCardPayment : JavaThirdPayPosScanCode
    {
        #region UnifiedPaymentService PayMethodCode STATIC ITEM

        public const int DQCardPaymentCode1 = -1143;
        public const int DQCardPaymentCode2 = -1145;
        public const int DQCardPaymentCode3 = -1159;

        #endregion

        public DQCardPayment(int payCode, string paymentName, string paymentStringId) : base(payCode, paymentName, paymentStringId) { }

        public override bool EnableCaculateAdditionalAmountOrDiscount() => false;

        /// <summary>
        /// Cards chosen for this payment. Their UseAmount values feed PayAmount in Caculate, the
        /// per-card channels in Pay and GetActualPayAmount. Pay rejects both null and empty, while
        /// Caculate rejects only null.
        /// </summary>
        public IEnumerable<DQCardCost> UsedDQCards { get; set; }

        #region METHODS

        /// <summary>
        /// Decides the outcome in a fixed order: a timeout or server error gives Error; a response
        /// reporting paid or payStatus 3 gives Paid; a failed call is then handled by errorCode;
        /// only a successful call gives Canceled. The default timeout is 8000 ms.
        /// </summary>
        protected override PayStatus Cancel(string localOrderNo, out UnifiedPaymentCancelResponseModel cancelResponse, out int errorCode, out string msg, int? timeout = default)
        {
            var request = new UnifiedPaymentCancelRequestModel()
            {
                localOrderNo = localOrderNo
            };

            // Without a local order number, the request identifies the payment by PaymentId
            // instead.
            if (string.IsNullOrEmpty(request.localOrderNo))
                request.paymentId = this.PaymentId;

            request.paymethodCode = this.GetPaymentCode().ToString();
            request.businessType = this.CurrentContext.BusinessType;

            var thirdPay = ThirdPayServicesFactory.Create();

            this.WriteInfo(nameof(this.Cancel), "Call", string.Empty);
            var isSuccess = thirdPay.JavaUnifiedPaymentDQCancel(request, timeout ?? 8 * 1000, out errorCode, out cancelResponse, out msg);

            if (PredefinedErrors.IsTimeOut(msg))
            {
                this.WriteInfo(nameof(this.Cancel), "CancelResult.TimeOut", msg);
                return PayStatus.Error;
            }

            if (PredefinedErrors.IsWebServerError(msg))
            {
                this.WriteInfo(nameof(this.Cancel), "CancelResult.ServerError", msg);
                return PayStatus.Error;
            }

            if (cancelResponse != null)
            {
                // Checked before isSuccess, so a payment that already went through is reported as
                // Paid whatever the error code is.
                if (cancelResponse.paid || cancelResponse.payStatus == 3)
                {
                    msg = LocalizeExtensions.Localize("检测到已成功支付，不能取消支付！", "PeltaLin.PaymentModule");
                    this.WriteInfo(nameof(this.Cancel), $"PayStatus.Paid({cancelResponse.paid}|{cancelResponse.payStatus})", msg);
                    return PayStatus.Paid;
                }
            }

            if (!isSuccess)
            {
                this.WriteInfo(nameof(this.Cancel), $"CancelResult.ErrorCode({errorCode})", msg);
                if (errorCode == -1)
                {
                    msg = string.Format(LocalizeExtensions.Localize("{0}交易关闭,请和顾客线下确认支付结果!\n\r{1}", "PeltaLin.PaymentModule"), PaymentName, msg);
                    return PayStatus.Error;
                }
                else if (errorCode == -2)
                {
                    // Error code -2 leaves the result open, so the payment is polled with Query up
                    // to five times.
                    int timeOutTimes = 0;
                    string queryMsg = "";
                    var payStatus = default(PayStatus);
                    // Prefers the order number echoed in the cancel response and falls back to
                    // GetLocalOrderNo when it is missing or the response is null.
                    localOrderNo = string.IsNullOrEmpty(cancelResponse?.localOrderNo) ? this.GetLocalOrderNo() : cancelResponse?.localOrderNo;

                    this.WriteInfo(nameof(this.Cancel) + ".Query", "Call", string.Empty);
                    // Error results count in timeOutTimes, which resets after any other result.
                    // Two Errors in a row stop the loop, as does Paid; any other status polls
                    // again. Example: Error, Paying, Error, Error stops after four queries and
                    // returns Error, while five Paying results return Paying.
                    for (int i = 0; i < 5; i++)
                    {
                        WaitForUserPayingResponseModel queryResponse = null;
                        payStatus = this.Query(localOrderNo, this.GetPaymentIdText(), out queryResponse, out queryMsg);

                        if (payStatus == PayStatus.Error)
                        {
                            timeOutTimes++;
                            if (timeOutTimes < 2)
                                continue;

                            break;
                        }
                        timeOutTimes = 0;

                        if (payStatus == PayStatus.Paid)
                            break;

                        if (payStatus == PayStatus.Error)
                        {
                            payStatus = PayStatus.Canceled;
                            break;
                        }
                    }
                    // The query message is appended after the cancel message, with a blank line
                    // between them when both exist.
                    if (!string.IsNullOrEmpty(queryMsg))
                    {
                        string newMsg = msg;
                        if (!string.IsNullOrEmpty(msg))
                        {
                            newMsg = $"{msg}\n\n";
                        }
                        msg = string.Format(LocalizeExtensions.Localize("{0}查询结果：{1}", "PeltaLin.PaymentModule"), newMsg, queryMsg);
                    }

                    this.WriteInfo(nameof(this.Cancel) + ".Query", $"QueryResult({payStatus})", msg);
                    return payStatus;
                }
                else
                {
                    this.WriteInfo(nameof(this.Cancel), "PayStatus.Error", msg);
                    return PayStatus.Error;
                }
            }

            this.WriteInfo(nameof(this.Cancel), "PayStatus.Canceled", msg);
            return PayStatus.Canceled;
        }

        /// <summary>
        /// Sends every card as its own channel carrying its card number and UseAmount, with
        /// totalAmount set to PayAmount. It relies on Caculate having set PayAmount and
        /// CurrentContext first. The default timeout is 5000 ms.
        /// </summary>
        protected override PayStatus Pay(
            long paymentId,
            Action<ProgressStep> checkProgressCallback,
            out UnifiedPaymentPosScanClientResponseModel payResponse,
            out bool hasPayAction,
            out string msg,
            int? timeout = default)
        {
            hasPayAction = false;
            payResponse = null;
            msg = string.Empty;

            if (this.UsedDQCards == null || !this.UsedDQCards.Any())
            {
                msg = LocalizeExtensions.Localize("请输入消费卡!", "PeltaLin.PaymentModule");
                return PayStatus.Error;
            }

            var request = new UnifiedPaymentPosScanClientRequestModel()
            {
                businessType = this.CurrentContext.BusinessType,
                extraData = this.CurrentContext.ExtraData,
                paymentId = GetPaymentIdText(),
                customerUid = this.CurrentContext.Customer?.UId,
                paymethod = this.PaymentStringId,
                cashierNumber = Cashier.Current.JobNumber,
                payChannelInfos = this.UsedDQCards.Select(o => new UnifiedPaymentPayChannel
                {
                    paymethodCode = this.GetPaymentCode(),
                    code = o.CardNO,
                    payAmount = o.UseAmount
                }).ToList(),
                billInfo = new UnifiedPaymentOrderInfo
                {
                    ticketUid = this.CurrentContext.OrderUId,
                    orderUid = this.CurrentContext.OrderUId,
                    orderType = this.CurrentContext.OrderType,
                    customerUid = this.CurrentContext.Customer?.UId
                },
                products = this.CurrentContext.ProductsForPaymentPlatform,
                promotionComboGroupInfos = this.CurrentContext.PackageForPaymentPlatform,
                totalAmount = this.PayAmount,
            };
            var thirdPay = ThirdPayServicesFactory.Create();

            Delegate progressCallback = null;
            this.WriteInfo(nameof(this.Pay), "Call", string.Empty);
            // Set just before the remote call, so every return after this point reports that a
            // request was sent, timeouts included. The early return for missing cards leaves it
            // false.
            hasPayAction = true;
            thirdPay.JavaUnifiedPaymentDQCard(request, timeout ?? 5 * 1000, out payResponse, out msg, ref progressCallback);
            if (PredefinedErrors.IsTimeOut(msg))
            {
                this.WriteInfo(nameof(this.Pay), "PayResult.TimeOut", msg);
                return PayStatus.Error;
            }
            if (PredefinedErrors.IsWebServerError(msg))
            {
                this.WriteInfo(nameof(this.Pay), "PayResult.ServerError", msg);
                return PayStatus.Error;
            }
            // payStatus 2 maps to Paying and 3 to Paid; any other value, or no response, ends as
            // Error.
            if (payResponse?.payStatus == 2)
            {
                this.WriteInfo(nameof(this.Pay), $"PayStatus.Paying({payResponse?.payStatus})", msg);
                return PayStatus.Paying;
            }

            if (payResponse?.payStatus == 3)
            {
                // The discount is the received amount minus the third party's share, with missing
                // values counted as 0. For example, 100 and 95 give 5.
                this.PaymentDiscountAmount = (payResponse?.receiptAmount ?? 0) - (payResponse?.thirdPartReceiptAmount ?? 0);
                this.WriteInfo(nameof(this.Pay), "PayStatus.Paid", msg);
                return PayStatus.Paid;
            }

            // Fallback order for the message: the service message, then the response's message,
            // then the text for the returned status, then a generic failure text.
            if (string.IsNullOrWhiteSpace(msg))
                msg = payResponse?.message;

            if (string.IsNullOrWhiteSpace(msg))
            {
                if (payResponse?.payStatus != null)
                    msg = PayStatusHelper.GetMessageBy(payResponse.payStatus);
                else
                    msg = LocalizeExtensions.Localize("支付失败！", "PeltaLin.PaymentModule");
            }
            this.WriteInfo(nameof(this.Pay), $"PayStatus.Error({payResponse?.payStatus})", msg);
            return PayStatus.Error;
        }

        /// <summary>
        /// Uses a 6000 ms timeout. Success returns Balance and CardNO with UseAmount left at its
        /// default. Failure returns null with the service message, and an exception returns null
        /// with its message.
        /// </summary>
        public DQCardCost QueryDQCard(string cardNO, out string msg)
        {
            msg = string.Empty;
            try
            {
                var thirdPay = ThirdPayServicesFactory.Create();
                var request = new UnifiedPaymentDQCardQueryRequestModel
                {
                    paymethodCode = this.GetPaymentCode(),
                    cardNo = cardNO
                };
                Delegate progressCallback = null;
                decimal balance = 0;
                var isSuccess = thirdPay.JavaUnifiedPaymentDQCardQuery(request, 6 * 1000, out balance, out msg, ref progressCallback);

                if (isSuccess)
                {
                    return new DQCardCost
                    {
                        Balance = balance,
                        CardNO = cardNO
                    };
                }
                return null;
            }
            catch (Exception e)
            {
                msg = e.Message;
                return null;
            }
        }

        #region Refund

        /// <summary>
        /// Refunds PayAmount for this PaymentId and WebOrderNo, using the timeout from
        /// GetPayTimeout. The outcome is recorded in PayStatus as Refunded or Error.
        /// </summary>
        public override bool DoRefund(out string msg)
        {
            var requestModel = new UnifiedPaymentRefundRequestModel
            {
                paymentId = this.PaymentId,
                webOrderNo = this.WebOrderNo,
                totalAmount = PayAmount
            };
            var timeOut = GetPayTimeout();
            var isSuccess = ThirdPayServicesFactory.Create().JavaUnifiedPaymentDQRefund(
                requestModel,
                timeOut,
                out msg);

            if (isSuccess)
            {
                this.PayStatus = PayStatus.Refunded;
                return isSuccess;
            }
            this.PayStatus = PayStatus.Error;
            return isSuccess;
        }

        #endregion

        #endregion

        #region IPayment

        /// <summary>
        /// Stores context, then sets PayAmount and BookAmount to the card total, even when the
        /// check below fails. An empty card sequence sums to 0 rather than failing. All comparisons
        /// use absolute values.
        /// </summary>
        public override bool Caculate(PaymentCaculateContext context, out string msg)
        {
            context.ErrorCode = PaymentErrorCode.Normal;
            msg = string.Empty;
            CurrentContext = context;

            if (this.UsedDQCards == null)
            {
                msg = LocalizeExtensions.Localize("请输入消费卡!", "PeltaLin.PaymentModule");
                return false;
            }

            var orderAmount = Math.Abs(context.PayableAmount);
            var oldPayAmount = Math.Abs(context.GetPaidAmount(this, context.FullCheck));
            var newPayAmount = Math.Abs(context.RequestPayAmount);
            // The cards must cover exactly what is still unpaid. With payable 100 and 40 already
            // paid, 60 remains, so cards of 30 and 30 pass while 30 and 20 fail.
            if (context.FullCheck)
            {
                var thisUnpayAmount = orderAmount - oldPayAmount;
                // UsedDQCards is known to be non-null here, as checked above.
                this.PayAmount = this.UsedDQCards.ToList().Sum(o => o.UseAmount);
                this.BookAmount = this.PayAmount;
                if (thisUnpayAmount != this.PayAmount)
                {
                    msg = LocalizeExtensions.Localize("支付金额与卡项支付的金额不一致，请检查！", "PeltaLin.PaymentModule");
                    return false;
                }
                return true;
            }

            // Without FullCheck, the card total must equal the requested amount exactly.
            this.PayAmount = this.UsedDQCards.ToList().Sum(o => o.UseAmount);
            this.BookAmount = this.PayAmount;
            if (newPayAmount != this.PayAmount)
            {
                msg = LocalizeExtensions.Localize("请求支付的金额与卡项支付的金额不一致，请检查！", "PeltaLin.PaymentModule");
                return false;
            }

            return true;
        }

        public override bool AllowAutoCalculate => false;

        /// <summary>
        /// Plain card total, without the absolute values or checks used in Caculate.
        /// </summary>
        public override decimal GetActualPayAmount(PaymentCaculateContext context)
        {
            if (this.UsedDQCards == null)
                return decimal.Zero;

            var result = this.UsedDQCards.Sum(o => o.UseAmount);
            return result;
        }

        #endregion

        #region 开发日志
        private void WriteInfo(string method, string description, string message) => this.WriteInfo(nameof(DQCardPayment), method, description, message, null);
        #endregion
    }
}
