/*
 * Runs a scan-code payment through the third-party pay service and builds the ticket payment
 * record from the replies. DoPay sends one scan-client request with a fresh PaymentId. If the
 * reply says paying, it polls wait-for-paying until PayStatus leaves Paying. Cannel and
 * DoManualCompletion run on another thread and stop the wait by setting PayStatus and calling
 * cannelDelegate, which the service fills in by ref during each remote call. Two lock objects
 * decide when those threads may act. DoRefund picks one of three refund requests by payment code,
 * and BuildTicketPayment reads whichever replies are set.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Linq;

namespace PeltaLin.Domain.Services.Implementations
{
    public class JavaThirdPayPosScanCode : RecordPayment, IScanCodeCallable
    {
        /// <summary>
        /// Each remote pay or poll call fills this by ref; Cannel and DoManualCompletion invoke it
        /// with no arguments to end the wait in progress.
        /// </summary>
        protected Delegate cannelDelegate;
        /// <summary>
        /// Held around each remote scan-client and poll call, and by Cannel and DoManualCompletion,
        /// so a cancel or forced completion can only run between remote calls.
        /// </summary>
        private object cancelSyncObject = new object();
        /// <summary>
        /// Cannel holds this for its whole run; the pay path takes it only after releasing
        /// cancelSyncObject, never nested, so it reads PayStatus after a complete cancel and the
        /// lock order cannot deadlock.
        /// </summary>
        private object cancelEntrySyncObject = new object();

        /// <summary>
        /// 是否已经发起了支付（调用了DoPay）
        /// </summary>
        public bool HasPayAction { get; private set; }
        public JavaThirdPayPosScanCode(int payCode, string paymentName, string paymentStringId)
            : base(payCode, paymentName, paymentStringId)
        {
            // Starting in Paying keeps the poll loop's condition true until a reply, a cancel or a
            // forced completion changes it.
            PayStatus = PayStatus.Paying;
        }

        public string ScanCode { get; set; }

        /// <summary>
        /// 用于统一支付订单的标识，类似微信支付的订单号
        /// </summary>
        public long PaymentId { get; set; }

        /// <summary>
        /// Reply to the first scan-client request; reset to null at the start of each pay attempt.
        /// </summary>
        protected UnifiedPaymentPosScanClientResponseModel UnifiedPaymentPosScanClientResult { get; set; }

        /// <summary>
        /// Latest poll reply; when it carries values, BuildTicketPayment prefers them over the
        /// scan-client reply.
        /// </summary>
        protected WaitForUserPayingResponseModel WaitForUserPayingResult { get; set; }

        protected UnifiedPaymentCancelResponseModel UnifiedPaymentCancelResult { get; set; }

        /// <summary>
        /// 操作员是否请求取消
        /// </summary>
        public bool HasManualCancellation { get; set; }
        /// <summary>
        /// 操作员是否强制完成
        /// </summary>
        public bool HasManualCompletion { get; set; }

        public string ManualTransactionNo { get; set; }

        /// <summary>
        /// 网络订单流水号
        /// </summary>
        public string WebOrderNo { get; set; }

        public object ExtParams { get; set; }

        /// <summary>
        /// Each of order numbers, discounts and coupons falls back separately: the poll reply is
        /// used when it has the value, else the scan-client reply. With neither reply set, those
        /// fields stay null.
        /// </summary>
        public override TicketPayment BuildTicketPayment()
        {
            var re = new TicketPayment()
            {
                UId = this.TicketPaymentId,
                Amount = this.PayAmount,
                PaymentDiscountAmount = this.PaymentDiscountAmount,
                PayMethod = this.PaymentStringId,
                PayMethodCode = this.GetPaymentCode(),
                PayMethodName = PaymentName,
                TicketUId = this.CurrentContext.OrderUId,
                OperateType = (int)TicketPayment.OperateTypes.Collection,
                Change = 0m,
                ReceivedAmount = this.PayAmount,
                PaymentId = this.PaymentId
            };
            if (this.WaitForUserPayingResult != null && !string.IsNullOrEmpty(this.WaitForUserPayingResult.externalOrderNo))
            {
                re.externalOrderNo = this.WaitForUserPayingResult.externalOrderNo;
            }
            else
            {
                re.externalOrderNo = this.UnifiedPaymentPosScanClientResult?.externalOrderNo;
            }
            if (this.WaitForUserPayingResult != null && !string.IsNullOrEmpty(this.WaitForUserPayingResult.localOrderNo))
            {
                re.localOrderNo = this.WaitForUserPayingResult.localOrderNo;
            }
            else
            {
                re.localOrderNo = this.UnifiedPaymentPosScanClientResult?.localOrderNo;
            }
            if (this.WaitForUserPayingResult != null && this.WaitForUserPayingResult.discountDetail != null)
            {
                // The reply object is changed in place so the discount conversion uses the amount
                // worked out locally, not the one the service sent.
                this.WaitForUserPayingResult.discountDetail.discountAmount = this.PaymentDiscountAmount;
                re.discountDetails = this.WaitForUserPayingResult.discountDetail.GetPaymentDiscounts(this.CurrentContext.ProductsForPaymentPlatform);
            }
            else if (this.UnifiedPaymentPosScanClientResult != null && this.UnifiedPaymentPosScanClientResult.discountDetail != null)
            {
                this.UnifiedPaymentPosScanClientResult.discountDetail.discountAmount = this.PaymentDiscountAmount;
                re.discountDetails = this.UnifiedPaymentPosScanClientResult.discountDetail.GetPaymentDiscounts(this.CurrentContext.ProductsForPaymentPlatform);
            }
            if (this.WaitForUserPayingResult != null && this.WaitForUserPayingResult.voucherInfos != null)
            {
                re.ticketCashCouponPayItems = (from o in this.WaitForUserPayingResult.voucherInfos select o.GetTicketCashCouponPayItem()).ToList();
            }
            else
            {
                // Null-conditional access leaves the coupon list null when there is no scan-client
                // reply or it has no vouchers.
                re.ticketCashCouponPayItems = this.UnifiedPaymentPosScanClientResult?.voucherInfos?.Select(o=>o.GetTicketCashCouponPayItem()).ToList();
            }
            return re;
        }

        /// <summary>
        /// Only stores the code; there is no check, so it always succeeds with an empty message.
        /// </summary>
        public bool SetScanCode(string code, out string msg)
        {
            msg = string.Empty;
            this.ScanCode = code;
            return true;
        }

        /// <summary>
        /// A payment code returned by the service overrides the configured one only when the reply
        /// has no paymentType; otherwise, or before any reply, the base code is used.
        /// </summary>
        public override int GetPaymentCode()
        {
            if (this.UnifiedPaymentPosScanClientResult != null && string.IsNullOrEmpty(this.UnifiedPaymentPosScanClientResult.paymentType)
                && this.UnifiedPaymentPosScanClientResult.paymentCode.HasValue)
            {
                return this.UnifiedPaymentPosScanClientResult.paymentCode.Value;
            }
            return base.GetPaymentCode();
        }
        /// <summary>
        /// Both branches of the getter return the base value, so reads and writes pass straight
        /// through to the base property.
        /// </summary>
        public override string PaymentStringId
        {
            get
            {
                if (this.UnifiedPaymentPosScanClientResult != null && string.IsNullOrEmpty(this.UnifiedPaymentPosScanClientResult.paymentType)
                    && this.UnifiedPaymentPosScanClientResult.paymentCode.HasValue)
                {
                    // This branch runs only when paymentType is null or empty, so the configured
                    // base id is kept.
                    return base.PaymentStringId;
                }
                return base.PaymentStringId;
            }
            set
            {
                base.PaymentStringId = value;
            }
        }

        /// <summary>
        /// Marks the cancel as manual even if the remote cancel then fails. On success it invokes
        /// cannelDelegate and sets Canceled, which the pay loop sees the next time it takes
        /// cancelEntrySyncObject.
        /// </summary>
        public virtual bool Cannel(Action<ProgressStep> checkProgressCallback)
        {
            lock (cancelEntrySyncObject)//此方法独占进入锁
            {
                lock (cancelSyncObject)
                {
                    this.HasManualCancellation = true;//这里的取消是操作员手动取消的

                    string msg;
                    int timeout = GetPayTimeout();
                    bool isSuccess = UnifiedPaymentCancel(timeout, out msg);

                    // The cancel reply can reveal that the customer already paid. The payment is
                    // then recorded as Paid and the cancel is reported as failed.
                    if (this.UnifiedPaymentCancelResult != null)
                    {
                        if (this.UnifiedPaymentCancelResult.paid || this.UnifiedPaymentCancelResult.payStatus == (int)PayStatus.Paid)
                        {
                            msg = "检测到已成功支付，不能取消支付！".Localize();
                            this.PayStatus = PayStatus.Paid;
                            isSuccess = false;
                        }
                    }

                    // Only failures with a message are reported; a successful cancel sends no
                    // progress step.
                    if (!string.IsNullOrEmpty(msg) && !isSuccess)
                    {
                        checkProgressCallback?.Invoke(new ProgressStep()
                        {
                            IsSuccess = isSuccess,
                            Message = msg,
                            MessageSource = "CannelMessage",
                            Sender = this,
                        });
                    }

                    if (isSuccess)//取消成功，通知正在等待的支付调用
                    {
                        cannelDelegate?.DynamicInvoke();
                        this.PayStatus = PayStatus.Canceled;
                    }

                    return isSuccess;
                }
            }
        }

        /// <summary>
        /// Takes only cancelSyncObject, so it can run between two poll calls. Setting Paid ends the
        /// poll loop, which then returns true. It always returns true, and a null info gives a null
        /// transaction number.
        /// </summary>
        public bool DoManualCompletion(ManualCompletionInformation info, Action<ProgressStep> checkProgressCallback)
        {
            lock (cancelSyncObject)
            {
                this.HasManualCompletion = true;
                this.ManualTransactionNo = info?.TransactionNo;
                CurrentContext.AppendPaymentRemarkToTicket(string.Format("“{0}”支付操作已被强制完成，交易号：{1}", this.PaymentName, info?.TransactionNo));
                cannelDelegate?.DynamicInvoke();
                this.PayStatus = PayStatus.Paid;
                return true;
            }
        }

        /// <summary>
        /// 反复刷卡模式使用
        /// </summary>
        /// <param name="checkProgressCallback"></param>
        /// <returns></returns>
        public virtual bool DoPay(Action<ProgressStep> checkProgressCallback)
        {
            string msg;
            bool isSuccess = false;
            try
            {
                if (this.CurrentContext == null)
                {
                    msg = "支付上下文为空，无法完成支付！".Localize();
                }
                else
                {

                    this.PayStatus = PayStatus.Paying;
                    // The first scan-client call uses this fixed timeout, not GetPayTimeout; later
                    // polls use 1000 ms each.
                    int timeout = 4000;

                    isSuccess = DoJavaUnifiedPaymentPosScanClient(timeout, out msg);

                }
            }
            catch (Exception ex)
            {
                msg = string.Format("调用{0}支付方式时出错！信息：".Localize(), this.PaymentName) + ex.Message;
            }
            // The fixed manual-cancel text is not passed to the callback, so an operator cancel
            // does not show up as an error.
            if (!string.IsNullOrEmpty(msg) && msg != "请求已被手动取消！")
            {
                checkProgressCallback?.Invoke(new ProgressStep()
                {
                    IsSuccess = isSuccess,
                    Message = msg,
                    MessageSource = "DoPayMessage",
                    Sender = this,
                });
            }
            return isSuccess;
        }

        /// <summary>
        /// Wraps the out-message overload, turning a missing context or an exception into a message
        /// that is sent with the result.
        /// </summary>
        public virtual bool DoRefund(Action<ProgressStep> checkProgressCallback)
        {
            string msg;
            bool isSuccess = false;
            try
            {
                if (this.CurrentContext == null)
                {
                    msg = "支付上下文为空，无法完成支付！".Localize();
                }
                else
                {
                    isSuccess = DoRefund(out msg);
                }
            }
            catch (Exception ex)
            {
                msg = string.Format("调用{0}支付方式时出错！信息：".Localize(), this.PaymentName) + ex.Message;
            }
            if (!string.IsNullOrEmpty(msg))
            {
                checkProgressCallback?.Invoke(new ProgressStep()
                {
                    IsSuccess = isSuccess,
                    Message = msg,
                    MessageSource = "DoRefundMessage",
                    Sender = this,
                });
            }
            return isSuccess;
        }

        public virtual bool DoRefund(out string msg)
        {
            int timeout = GetPayTimeout();
            var client = ObjectsContainer.GetObject<IThirdPayServices>(false);
            // The code lists are checked in order. A code in the pay-online list gets a request
            // keyed by ticket and cashier; a network-order code sends WebOrderNo as the payment
            // id; any other code sends PaymentId text plus WebOrderNo.
            if (this.UsePayOnline())
            {
                return client.PaymentRefund(new PaymentRefundRequestModel()
                {
                    paymethodCode = this.GetPaymentCode(),
                    cashierUid = PeltaLin.Domain.Objects.Cashier.Current.UId,
                    totalAmount = this.PayAmount,
                    ticketUid = this.CurrentContext.OrderUId,
                    webOrderNo = this.WebOrderNo
                }, timeout, out msg);
            }
            else if (this.UseNetworkOrderPayment())
            {
                return client.UnifiedPaymentRefund(new UnifiedPaymentRefundRequestModel()
                {
                    paymentId = this.WebOrderNo,
                    totalAmount = this.PayAmount
                }, timeout, out msg);
            }
            else
            {
                return client.UnifiedPaymentRefund(new UnifiedPaymentRefundRequestModel()
                {
                    paymentId = this.GetPaymentIdText(),
                    webOrderNo = this.WebOrderNo,
                    totalAmount = this.PayAmount
                }, timeout, out msg);
            }
        }

        /// <summary>
        /// A PaymentId of zero or below gives an empty string, so requests send no id rather than
        /// "0".
        /// </summary>
        public string GetPaymentIdText()
        {
            if (this.PaymentId <= 0)
            {
                return string.Empty;
            }
            return this.PaymentId.ToString();
        }

        /// <summary>稳定SDK异步调用超时</summary>
        /// <returns></returns>
        protected int GetPayTimeout()
        {
            // The config value is read as seconds. "5" gives 5000 ms; "3", anything lower, or
            // non-numeric text keeps the 8000 ms default.
            var configRepository = ObjectsContainer.GetObject<IUserConfigRepository>(false);
            var timeout = 8000;
            var userConfigTimeout = configRepository.GetValue(UserConfigKeys.PAYONLINETIMEOUT);
            int t = 0;
            if (!string.IsNullOrEmpty(userConfigTimeout) && int.TryParse(userConfigTimeout, out t))
            {
                if (t > 3)
                {
                    timeout = t * 1000;
                }
            }
            return timeout;
        }

        private bool UsePayOnline()
        {
            // Membership is tested against the code from GetPaymentCode, so a code returned by the
            // service can switch the refund branch.
            return new int[] { 11, 12, 13, 25 }.Contains(this.GetPaymentCode());
        }

        /// <summary>
        /// 是否使用网络订单支付类型single-pay/create和single-pay/query
        /// </summary>
        /// <returns></returns>
        private bool UseNetworkOrderPayment()
        {
            return new int[] { 8, 17 }.Contains(this.GetPaymentCode());
        }

        /// <summary>
        /// Returns true only when the payment ends Paid. A null reply, a non-paying status, a
        /// failed poll or a cancel all end in Canceled and false.
        /// </summary>
        protected virtual bool DoJavaUnifiedPaymentPosScanClient(int timeout, out string msg)
        {
            UnifiedPaymentPosScanClientResponseModel result = null;

            lock (cancelSyncObject)
            {
                var currentTick = DataReportServicesFactory.DataReportService.SafeGetTickCount();

                // Each attempt gets a new id and clears the earlier replies, so a retry after
                // ResetPayStatus never reuses the last request's id or data.
                this.PaymentId = Infrastructure.Data.UIdGenerator.CreateNew();
                this.WaitForUserPayingResult = null;
                this.UnifiedPaymentPosScanClientResult = null;
                var request = new UnifiedPaymentPosScanClientRequestModel();
                request.code = this.ScanCode;
                // Caller-supplied ExtParams are sent as given; otherwise customer phone and order
                // remark are sent, each null when the context has none.
                if (this.ExtParams == null)
                {
                    request.extParams = new
                    {
                        mobile = CurrentContext?.Customer?.Tel,
                        remark = CurrentContext?.GetRemarkWithAdditionalRemark()
                    };
                }
                else
                {
                    request.extParams = this.ExtParams;
                }
                request.businessType = this.CurrentContext.BusinessType;
                request.extraData = this.CurrentContext.ExtraData;
                request.paymentId = this.GetPaymentIdText();
                request.billInfo = new UnifiedPaymentOrderInfo()
                {
                    ticketUid = this.CurrentContext.OrderUId,
                    orderUid = this.CurrentContext.OrderUId,
                    orderType = this.CurrentContext.OrderType,
                    customerUid = this.CurrentContext.Customer?.UId,
                    sn = this.CurrentContext.GetOrderSN(),
                };
                request.customerUid = this.CurrentContext.Customer?.UId;
                request.paymethod = this.PaymentStringId;
                request.paymethodCode = GetPaymentCode();
                request.totalAmount = this.PayAmount;
                request.cashierNumber = PeltaLin.Domain.Objects.Cashier.Current.JobNumber;
                request.products = this.CurrentContext.ProductsForPaymentPlatform;
                request.promotionComboGroupInfos = this.CurrentContext.PackageForPaymentPlatform;

                var _client = ObjectsContainer.GetObject<IThirdPayServices>(false);
                // Set before the call so that a failed or cancelled call still counts as a pay
                // attempt until ResetPayStatus clears it.
                this.HasPayAction = true;
                bool isSuccess = _client.JavaUnifiedPaymentPosScanClient(request, timeout, out result, out msg, ref cannelDelegate);
                this.UnifiedPaymentPosScanClientResult = result;
            }
            lock (cancelEntrySyncObject)
            {
                // A Cannel that ran between releasing cancelSyncObject and taking this lock has
                // already set Canceled; returning here keeps that status.
                if (this.PayStatus == PayStatus.Canceled) return false;
            }

            if (result?.payStatus == (int)PayStatus.Paying)//接口已证明开始支付，需要查询支付状态
            {

                // The loop ends when a poll reaches a final state, or when Cannel or
                // DoManualCompletion changes PayStatus between polls.
                while (this.PayStatus == PayStatus.Paying)//这里的Paying状态发生在第一次查询支付状态后
                {
                    bool isSuccess2;
                    lock (cancelSyncObject)
                    {
                        // Each poll holds cancelSyncObject for up to its 1000 ms timeout, so a
                        // waiting Cannel blocks for about that long at most.
                        isSuccess2 = DoJavaUnifiedPaymentWaitForUserPaying(result.localOrderNo, 1000, out msg);
                    }
                    lock (cancelEntrySyncObject)
                    {
                        if (isSuccess2)
                        {
                            // A true return means the poll reached a final state, and PayStatus
                            // tells which one: Paid returns true, Canceled returns false.
                            return this.PayStatus == PayStatus.Paid;
                        }
                        if (this.PayStatus == PayStatus.Canceled) return false;
                    }
                    // Gives up the rest of the time slice so a thread blocked in Cannel or
                    // DoManualCompletion can take the lock before the next poll.
                    System.Threading.Thread.Sleep(0);
                }
                // This catches a forced completion that ended the loop by setting Paid.
                if (this.PayStatus == PayStatus.Paid) return true;
            }
            else if (result?.payStatus == (int)PayStatus.Paid)
            {
                //成功
                this.PaymentDiscountAmount = (result?.receiptAmount ?? 0) - (result?.thirdPartReceiptAmount ?? 0);
                this.PayStatus = PayStatus.Paid;
                return true;
            }
            // This is reached when the reply is null, its status is neither Paying nor Paid, or
            // the loop ended without Paid.
            this.PayStatus = PayStatus.Canceled;

            return false;
        }

        /// <summary>
        /// Returns true when polling should stop (final state set) and false while the payment is
        /// still paying. Each reply replaces WaitForUserPayingResult even when it is null.
        /// </summary>
        protected bool DoJavaUnifiedPaymentWaitForUserPaying(string localOrderNo, int timeout, out string msg)
        {
            var request = new UnifiedPaymentWaitForUserPayingRequestModel()
            {
                localOrderNo = localOrderNo,
                businessType = this.CurrentContext.BusinessType,
                paymethodCode = this.GetPaymentCode(),
            };

            var _client = ObjectsContainer.GetObject<IThirdPayServices>(false);

            WaitForUserPayingResponseModel result;
            var isSuccess = _client.JavaUnifiedPaymentWaitForUserPaying(request, timeout, out result, out msg, ref cannelDelegate);
            this.WaitForUserPayingResult = result;
            // A failed call stops polling and cancels rather than retrying.
            if (!isSuccess)//调用接口异常，终止支付
            {
                this.PayStatus = PayStatus.Canceled;
                return true;
            }

            if (this.WaitForUserPayingResult != null)
            {
                if (this.WaitForUserPayingResult.payStatus == (int)PayStatus.Paid)//成功
                {
                    this.PayStatus = PayStatus.Paid;
                    this.PaymentDiscountAmount = (this.WaitForUserPayingResult?.receiptAmount ?? 0) - (this.WaitForUserPayingResult?.thirdPartReceiptAmount ?? 0);
                    return true;
                }
                else if (WaitForUserPayingResult.payStatus != (int)PayStatus.Paying)//非支付中状态，终止支付
                {
                    // Status 8 keeps the service's own message. Every other end status replaces it
                    // with a localized text that carries the status code.
                    if (WaitForUserPayingResult.payStatus != 8)
                    {
                        msg = "Key_支付失败状态代码".Localize("Full", "支付失败！错误代码：{0}");
                        msg = string.Format(msg, WaitForUserPayingResult?.payStatus.ToString() ?? "未知状态");
                    }
                    this.PayStatus = PayStatus.Canceled;
                    return true;
                }
            }
            // A successful call with a null reply counts as still paying, so the caller polls
            // again.
            this.PayStatus = PayStatus.Paying;
            return false;
        }

        protected virtual bool UnifiedPaymentCancel(int timeout, out string msg)
        {
            var request = new UnifiedPaymentCancelRequestModel();
            // The cancel is keyed by the local order number from the scan-client reply. If there
            // is none, for example when the first call failed, it falls back to the PaymentId
            // text, which may be empty.
            request.localOrderNo = this.UnifiedPaymentPosScanClientResult?.localOrderNo;
            if (string.IsNullOrEmpty(request.localOrderNo))
            {
                request.paymentId = this.GetPaymentIdText();//paymentId对应localOrderno，两者兼容
            }
            request.paymethodCode = GetPaymentCode().ToString();
            request.businessType = this.CurrentContext.BusinessType;
            UnifiedPaymentCancelResponseModel result;
            var _client = ObjectsContainer.GetObject<IThirdPayServices>(false);
            int payStatus;
            // The payStatus out value is discarded; Cannel reads the paid state from the stored
            // reply instead.
            bool isSuccess = _client.JavaUnifiedPaymentCancel(request, timeout, out payStatus, out result, out msg);
            this.UnifiedPaymentCancelResult = result;
            return isSuccess;
        }

        /// <summary>
        /// Returns the object to its pre-pay state so DoPay can run again. It does not clear the
        /// stored replies or PaymentId; the next attempt replaces them.
        /// </summary>
        public void ResetPayStatus()
        {
            this.PayStatus = PayStatus.Paying;
            this.HasPayAction = false;
        }
    }
}
