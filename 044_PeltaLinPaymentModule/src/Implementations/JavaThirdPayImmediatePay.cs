/*
 * Runs one online scan payment through a remote unified payment service and records the outcome on
 * the ticket. DoPay calls DoJavaUnifiedPaymentPosScanClient, which sends the order. If the remote
 * side reports it as still paying, that method polls DoJavaUnifiedPaymentWaitForUserPaying under
 * cancelSyncObject until PayStatus leaves Paying, cancelWait is set, or two polling errors occur
 * in a row. Cannel and DoManualCompletion take the same lock, so they run between polling rounds,
 * and Cannel may also block on a ManualResetEvent that the polling loop sets after each round. The
 * stored response models later supply the order numbers, vouchers, discounts and payment code used
 * by BuildTicketPayment, refunds and result queries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Infrastructure;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Repositories;
using System.Threading;

namespace PeltaLin.PaymentModule.Implementations
{
    /// <summary>
    /// 基于Java接口的即时收款。
    /// </summary>
    public class JavaThirdPayImmediatePay : RecordPayment, IPaymentCallable, IPayResultQueryable
    {
        #region 变量

        #region

        /// <summary>
        /// 支付平台返回的支付中状态。
        /// </summary>
        private const int RemotePayStatusPaying = 2;

        /// <summary>
        /// 支付平台返回的已支付状态。
        /// </summary>
        private const int RemotePayStatusPaid = 3;

        /// <summary>
        /// 取消同步。
        /// </summary>
        private object cancelSyncObject = new object();

        /// <summary>
        /// 等待。
        /// </summary>
        private ManualResetEvent manualResetEvent;

        /// <summary>
        /// 是否取消等待。
        /// </summary>
        private bool cancelWait = false;

        /// <summary>
        /// 取消操作。
        /// </summary>
        protected Delegate cannelDelegate;

        /// <summary>
        /// 是否等待中。
        /// </summary>
        private bool waiting = false;

        #endregion

        #endregion

        #region 构造函数

        /// <summary>
        /// 基于Java接口的即时收款构造。
        /// </summary>
        /// <param name="payCode">支付方式Id。</param>
        /// <param name="paymentName">支付名称。</param>
        /// <param name="paymentStringId">字符串id。</param>
        public JavaThirdPayImmediatePay( int payCode, string paymentName, string paymentStringId )
            : base(payCode, paymentName, paymentStringId)
        {
            // The status is Paying before anything is sent; Cannel uses HasPayAction, not this
            // status, to tell whether a remote request exists.
            PayStatus = Domain.Objects.PayStatus.Paying;
        }
        #endregion

        /// <summary>
        /// 正在执行的PaymentId。
        /// </summary>
        public long PaymentId
        {
            // A new generated id is assigned on every DoJavaUnifiedPaymentPosScanClient call;
            // GetPaymentIdText treats zero or negative values as no id.
            get;
            set;
        }

        /// <summary>
        /// 支付结果。
        /// </summary>
        protected UnifiedPaymentPosScanClientResponseModel UnifiedPaymentPosScanClientResult
        {
            // Response of the initial scan request; it is cleared at the start of each attempt and
            // by ResetPayStatus.
            get;
            set;
        }

        /// <summary>
        /// 等待支付结果。
        /// </summary>
        protected WaitForUserPayingResponseModel WaitForUserPayingResult
        {
            // Latest polling response; every wait call overwrites it, possibly with null.
            get;
            set;
        }

        /// <summary>
        /// 取消支付结果。
        /// </summary>
        protected UnifiedPaymentCancelResponseModel UnifiedPaymentCancelResult
        {
            // Set by UnifiedPaymentCancel even when the cancel fails, so Cannel can detect that
            // the order was paid anyway.
            get;
            set;
        }

        /// <summary>
        /// 是否有取消手动支付。
        /// </summary>
        public bool HasManualCancellation
        {
            // Set to true at the start of every Cannel call, before any remote request is made;
            // nothing in this class sets it back.
            get;
            set;
        }

        /// <summary>
        /// 是否有手动完成流程
        /// </summary>
        public bool HasManualCompletion { get; set; }

        /// <summary>
        /// 强制完成后的交易号。
        /// </summary>
        public string ManualTransactionNo { get; set; }

        /// <summary>
        /// Sent only with refund requests; this class never assigns it.
        /// </summary>
        public string WebOrderNo { get; set; }

        #region 支付优惠

        /// <summary>
        /// Always returns true, which switches on the additional-amount-or-discount calculation for
        /// this payment kind.
        /// </summary>
        public override bool EnableCaculateAdditionalAmountOrDiscount()
        {
            return true;
        }

        /// <summary>
        /// Base discounts come first. At most one remote discount detail is added, and the polling
        /// response takes priority over the initial scan response.
        /// </summary>
        public override List<TicketPaymentDiscount> GetPaymentDiscounts()
        {
            var result = base.GetPaymentDiscounts();

            if (WaitForUserPayingResult != null && WaitForUserPayingResult.discountDetail != null)
            {
                // Replaces the remote discount amount with PaymentDiscountAmount, which a
                // successful payment sets to receiptAmount minus thirdPartReceiptAmount; for
                // example 100 and 92 give 8.
                WaitForUserPayingResult.discountDetail.discountAmount = PaymentDiscountAmount;
                var waitForUserPayingResultDiscounts = WaitForUserPayingResult.discountDetail.GetPaymentDiscounts(CurrentContext.ProductsForPaymentPlatform);
                result.AddRange(waitForUserPayingResultDiscounts);
            }
            else if (UnifiedPaymentPosScanClientResult != null && UnifiedPaymentPosScanClientResult.discountDetail != null)
            {
                UnifiedPaymentPosScanClientResult.discountDetail.discountAmount = PaymentDiscountAmount;
                var unifiedPaymentPosScanClientResultDiscounts = UnifiedPaymentPosScanClientResult.discountDetail.GetPaymentDiscounts(CurrentContext.ProductsForPaymentPlatform);
                result.AddRange(unifiedPaymentPosScanClientResultDiscounts);
            }

            return result;
        }

        #endregion

        #region 支付

        #region 生成账单支付记录

        /// <summary>
        /// 创建基于Java接口的即时收款的账单支付记录。
        /// </summary>
        /// <returns>返回新构建的账单支付记录。</returns>
        protected override TicketPayment BuildTicketPayment()
        {
            // Starts from the base record, then fills in the remote identifiers. For each field
            // the polling response is preferred over the initial scan response.
            var result = base.BuildTicketPayment();
            result.OperateType = 1;
            result.Change = 0;
            result.PaymentId = PaymentId;
            // A polling response with an empty externalOrderNo falls back to the scan response,
            // and the field stays null when no scan response exists.
            if (this.WaitForUserPayingResult != null && !string.IsNullOrEmpty(this.WaitForUserPayingResult.externalOrderNo))
            {
                result.externalOrderNo = this.WaitForUserPayingResult.externalOrderNo;
            }
            else
            {
                result.externalOrderNo = this.UnifiedPaymentPosScanClientResult?.externalOrderNo;
            }

            result.localOrderNo = GetLocalOrderNo();
            // Polling vouchers are used whenever that list is non-null, even if empty; otherwise
            // the scan vouchers are used, or null when neither list exists.
            if (this.WaitForUserPayingResult != null && this.WaitForUserPayingResult.voucherInfos != null)
            {
                result.ticketCashCouponPayItems = this.WaitForUserPayingResult.voucherInfos.Select(o => o.GetTicketCashCouponPayItem()).ToList();
            }
            else
            {
                result.ticketCashCouponPayItems = this.UnifiedPaymentPosScanClientResult?.voucherInfos?.Select(o => o.GetTicketCashCouponPayItem()).ToList();
            }

            return result;
        }

        /// <summary>
        /// 获取本地订单号。
        /// </summary>
        /// <returns>订单好字符串。</returns>
        private string GetLocalOrderNo()
        {
            // Uses the polling localOrderNo if it is non-empty, otherwise the scan response's
            // value, which can be null.
            if (this.WaitForUserPayingResult != null && !string.IsNullOrEmpty(this.WaitForUserPayingResult.localOrderNo))
            {
                return this.WaitForUserPayingResult.localOrderNo;
            }
            return this.UnifiedPaymentPosScanClientResult?.localOrderNo;
        }

        #endregion

        /// <summary>
        /// 获取账单中记录的支付方式编码。
        /// </summary>
        /// <returns>账单中记录的支付方式编码。</returns>
        public override int GetPaymentCode()
        {
            // The remote paymentCode replaces the configured code only when a scan response
            // exists, its paymentType is empty and paymentCode has a value. For example, an empty
            // paymentType with paymentCode 7 returns 7, but any non-empty paymentType returns the
            // base code.
            if (this.UnifiedPaymentPosScanClientResult != null)
            {
                if (string.IsNullOrEmpty(UnifiedPaymentPosScanClientResult.paymentType))
                {
                    if (UnifiedPaymentPosScanClientResult.paymentCode.HasValue)
                    {
                        return UnifiedPaymentPosScanClientResult.paymentCode.Value;
                    }
                }
            }
            return base.GetPaymentCode();
        }

        /// <summary>
        /// 支付方式字符串ID。
        /// </summary>
        public override string PaymentStringId
        {
            get
            {
                if (this.UnifiedPaymentPosScanClientResult != null && string.IsNullOrEmpty(UnifiedPaymentPosScanClientResult.paymentType))
                {
                    if (UnifiedPaymentPosScanClientResult.paymentCode.HasValue)
                    {
                        return base.PaymentStringId;
                    }
                }
                return base.PaymentStringId;
            }
            set
            {
                base.PaymentStringId = value;
            }
        }

        /// <summary>
        /// 取消支付。
        /// </summary>
        /// <param name="checkProgressCallback">回调。</param>
        /// <returns>返回一个值，该值表示支付是否执行成功。</returns>
        public virtual bool Cannel(Action<ProgressStep> checkProgressCallback)
        {
            // All status decisions happen under cancelSyncObject, so they never overlap a polling
            // round. The method returns true when the payment ends up cancelled or closed for
            // offline confirmation, and false when it was paid or the outcome is still unknown.
            bool result = false;
            string msg;
            lock (this.cancelSyncObject)
            {
                HasManualCancellation = true;
                // When no request was sent, cancelling is purely local and makes no remote call.
                if (!HasPayAction)
                {
                    PayStatus = Domain.Objects.PayStatus.Canceled;
                    return true;
                }
                int errorCode;
                var timeout = this.GetPayTimeout();
                result = this.UnifiedPaymentCancel(timeout, out errorCode, out msg);
                // A paid flag or remote status 3 in the cancel response overrides a successful
                // cancel: the payment is marked Paid and the cancel is reported as failed.
                if (this.UnifiedPaymentCancelResult != null && (this.UnifiedPaymentCancelResult.paid || this.UnifiedPaymentCancelResult.payStatus == RemotePayStatusPaid))
                {
                    msg = "检测到已成功支付，不能取消支付！".Localize();
                    PayStatus = Domain.Objects.PayStatus.Paid;
                    result = false;
                }
                if (!result)
                {
                    // Paid can only be reached here through the check above, so the cancel stays
                    // failed.
                    if (PayStatus == Domain.Objects.PayStatus.Paid)
                    {
                        result = false;
                    }
                    else if (errorCode == -1)
                    {
                        // For error code -1 the remote transaction is treated as closed. The
                        // payment becomes Error, HasPayAction is cleared so a later cancel stays
                        // local, and the cancel counts as done, with a message asking for offline
                        // confirmation.
                        PayStatus = Domain.Objects.PayStatus.Error;
                        msg = String.Format("{0}交易关闭,请和顾客线下确认支付结果!\n\r{1}".Localize(), PaymentName, msg);
                        this.HasPayAction = false;
                        result = true;
                    }
                    else if (errorCode == -2)
                    {
                        // For error code -2 the outcome is unknown, so the payment is put back to
                        // Paying and its result is queried directly.
                        PayStatus = Domain.Objects.PayStatus.Paying;
                        result = false;
                        var queryCount = 0;
                        // Makes up to five queries. Paid ends the loop and the cancel fails. A
                        // single Error is retried, and a second Error in a row stops the loop with
                        // status Error. If every query stays Paying, the wait after the lock
                        // follows.
                        for (int i = 0; i < 5; i++)
                        {
                            string temp = "";
                            this.QueryPayResult(out temp);
                            if (this.PayStatus == Domain.Objects.PayStatus.Error)
                            {
                                queryCount++;
                                if (queryCount < 2)
                                {
                                    continue;
                                }
                                break;
                            }
                            else
                            {
                                queryCount = 0;
                            }
                            if (this.PayStatus != Domain.Objects.PayStatus.Paying)
                            {
                                if (this.PayStatus == Domain.Objects.PayStatus.Paid)
                                {
                                    result = false;
                                    break;
                                }
                                else if (this.PayStatus == Domain.Objects.PayStatus.Error)
                                {
                                    this.PayStatus = Domain.Objects.PayStatus.Canceled;
                                    result = true;
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Any other error code leaves the payment Paying, which leads to the
                        // background query and wait below.
                        Logger.ErrorAsync(String.Format("未知的ErrorCode:{0}", errorCode));
                        PayStatus = Domain.Objects.PayStatus.Paying;
                        result = false;
                    }
                    // A message is reported only on failure paths, and only when it is not blank.
                    if (!string.IsNullOrWhiteSpace(msg)
                        && checkProgressCallback != null)
                    {
                        checkProgressCallback(new ProgressStep()
                        {
                            IsSuccess = result,
                            Message = msg,
                            MessageSource = "CannelMessage",
                            Sender = this,
                        });
                    }
                }
                else
                {
                    // On a successful remote cancel, HasPayAction is cleared so that a repeated
                    // cancel does not call the remote side again.
                    PayStatus = Domain.Objects.PayStatus.Canceled;
                    HasPayAction = false;
                }
            }
            // This runs after the lock is released. If no polling round is active, a background
            // query is started. This thread then waits for a polling round to finish, and an Error
            // status at that point is turned into a successful cancellation.
            if (PayStatus == Domain.Objects.PayStatus.Paying)
            {
                if (!waiting)
                {
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        string temp;
                        this.QueryPayResult(out temp);
                    });
                }
                manualResetEvent = new System.Threading.ManualResetEvent(false);
                manualResetEvent.Reset();
                // cancelWait makes the polling loop in DoJavaUnifiedPaymentPosScanClient stop
                // before its next round, and it stays set until ResetPayStatus.
                cancelWait = true;
                // Waits at most 5000 ms. The return value is ignored, so a timeout and a signal
                // from the polling loop are handled the same way.
                manualResetEvent.WaitOne(5 * 1000);
                manualResetEvent.Dispose();
                manualResetEvent = null;
                if (this.PayStatus == Domain.Objects.PayStatus.Error)
                {
                    PayStatus = Domain.Objects.PayStatus.Canceled;
                    return true;
                }
            }

            return result;
        }

        /// <summary>
        /// 完成手动支付
        /// </summary>
        /// <param name="info">手动完成支付的临时交易的信息。</param>
        /// <param name="checkProgressCallback"></param>
        /// <returns></returns>
        public bool DoManualCompletion(ManualCompletionInformation info, Action<ProgressStep> checkProgressCallback)
        {
            // Forced completion is refused, and the payment marked Error, when no remote request
            // was ever sent.
            if (!HasPayAction)
            {
                this.PayStatus = Domain.Objects.PayStatus.Error;
                if (checkProgressCallback != null)
                {
                    checkProgressCallback(new ProgressStep()
                    {
                        IsSuccess = false,
                        Message = "Key_支付尚未发起".Localize("支付尚未发起，无法强制完成！"),
                        MessageSource = "DoManualCompletionMessage",
                        Sender = this,
                    });
                }
                return false;
            }

            lock (this.cancelSyncObject)
            {
                HasManualCompletion = true;
                // The transaction number comes from the caller's number, then the local order
                // number, then an empty string; an empty value selects the remark without a
                // number.
                ManualTransactionNo = info?.TransactionNo ?? GetLocalOrderNo() ?? string.Empty;
                if (!string.IsNullOrEmpty(ManualTransactionNo))
                {
                    CurrentContext.AppendPaymentRemarkToTicket(String.Format("“{0}”支付操作已被强制完成，交易号：{1}".Localize(), this.PaymentName, ManualTransactionNo));
                }
                else
                {
                    CurrentContext.AppendPaymentRemarkToTicket(String.Format("“{0}”支付操作已被强制完成。".Localize(), this.PaymentName));
                }
                // Taking cancelSyncObject means a running polling loop sees this status at its
                // next round and ends the attempt as not paid.
                PayStatus = Domain.Objects.PayStatus.ManualCompleted;
                return true;
            }
        }

        /// <summary>
        /// 是否发起了支付操作。
        /// </summary>
        public bool HasPayAction { get; private set; }

        /// <summary>
        /// 支付。
        /// </summary>
        /// <param name="checkProgressCallback">回调。</param>
        /// <returns>返回一个值，该值表示支付是否执行成功。</returns>
        public override bool DoPay(Action<ProgressStep> checkProgressCallback)
        {
            // Exceptions become a failure message instead of propagating, and any message is
            // passed to the callback with the result.
            var msg = string.Empty;
            bool result = false;
            try
            {
                if (CurrentContext == null)
                {
                    msg = "支付上下文为空，无法完成支付！".Localize();
                }
                else
                {
                    // Status is forced to Paying before the request, because the polling loop only
                    // continues while it stays Paying.
                    PayStatus = Domain.Objects.PayStatus.Paying;
                    int timeout = this.GetPayTimeout();
                    result = this.DoJavaUnifiedPaymentPosScanClient(timeout, out msg);
                }
            }
            catch (Exception ex)
            {
                msg = "调用{0}支付方式时出错！信息：".Localize().FormatWith(this.PaymentName) + ex.Message;
            }
            // The manual-cancel message is not reported through the callback.
            if (!string.IsNullOrEmpty(msg) && msg != "请求已被手动取消！" && checkProgressCallback != null)
            {
                checkProgressCallback(new ProgressStep()
                {
                    IsSuccess = result,
                    Message = msg,
                    MessageSource = "DoPayMessage",
                    Sender = this,
                });
            }
            return result;
        }

        #endregion

        /// <summary>
        /// Same wrapper pattern as DoPay: a missing context or an exception becomes a failure
        /// message reported through the callback.
        /// </summary>
        public override bool DoRefund(Action<ProgressStep> checkProgressCallback)
        {
            var msg = string.Empty;
            bool result = false;
            try
            {
                if (CurrentContext == null)
                {
                    msg = "支付上下文为空，无法完成支付！".Localize();
                }
                else
                {
                    result = DoRefund(out msg);
                }
            }
            catch (Exception ex)
            {
                msg = "调用{0}支付方式时出错！信息：".Localize().FormatWith(this.PaymentName) + ex.Message;
            }
            if (!string.IsNullOrEmpty(msg) && checkProgressCallback != null)
            {
                checkProgressCallback(new ProgressStep()
                {
                    IsSuccess = result,
                    Message = msg,
                    MessageSource = "DoRefundMessage",
                    Sender = this,
                });
            }
            return result;
        }

        /// <summary>
        /// Order-level refund mode refunds the whole order without an amount; otherwise PayAmount
        /// is sent. Success sets Refunded and any failure sets Error.
        /// </summary>
        public virtual bool DoRefund(out string msg)
        {
            
            var timeout = this.GetPayTimeout();

            var thirdPayService = ThirdPayServicesFactory.Create();
            bool isRefund=false;
            if (CurrentContext.PaymentRefundMode == PaymentRefundMode.RefundOrder)
            {
                isRefund = thirdPayService.JavaUnifiedPaymentRefundAll(new UnifiedPaymentRefundRequestModel
                {
                    PaymentConfig = this.PaymentConfig,
                    paymentId = this.GetPaymentIdText(),
                    paymethodCode = this.GetPaymentCode(),
                    webOrderNo = WebOrderNo
                }, timeout, out msg);
            }
            else
            {
                isRefund = thirdPayService.JavaUnifiedPaymentRefund(new UnifiedPaymentRefundRequestModel
                {
                    PaymentConfig = this.PaymentConfig,
                    paymentId = this.GetPaymentIdText(),
                    totalAmount = this.PayAmount,
                    paymethodCode = this.GetPaymentCode(),
                    webOrderNo = WebOrderNo
                }, timeout, out msg);
            }
            if (isRefund)
            {
                this.PayStatus = Domain.Objects.PayStatus.Refunded;
            }
            else
            {
                this.PayStatus = Domain.Objects.PayStatus.Error;
            }
            return isRefund;
        }

        /// <summary>
        /// 获取当前交易标识。
        /// </summary>
        /// <returns>当前交易标识。</returns>
        public string GetPaymentIdText()
        {
            // A payment that never started has PaymentId 0, which is sent as an empty string
            // rather than "0".
            if (PaymentId <= 0)
            {
                return string.Empty;
            }
            return PaymentId.ToString();
        }

        #region 读取训设置值

        /// <summary>
        /// 获取超时时间。
        /// </summary>
        protected int GetPayTimeout()
        {
            // The default is 4000 ms. A configured value in seconds replaces it only if it parses
            // and is greater than 3; for example "10" gives 10000 ms, while "3", "abc" or an empty
            // value keep 4000.
            var repository = ObjectsContainer.GetObject<IUserConfigRepository>( );
            int timeout = 4000;
            var userConfigTimeout = repository.GetValue( UserConfigKeys.PAYONLINETIMEOUT );
            int intValue = 0;
            if ( !string.IsNullOrEmpty( userConfigTimeout ) && int.TryParse( userConfigTimeout, out intValue ) && intValue > 3 )
            {
                timeout = intValue * 1000;
            }
            return timeout;
        }

        #endregion

        #region 支付相关

        /// <summary>
        /// 是否使用PayOnline接口。
        /// </summary>
        /// <returns>返回一个值，该值表示是否使用PayOnline接口。</returns>
        private bool UsePayOnline()
        {
            var useJavaPayInterface = new []{11, 12, 13,25};
            return useJavaPayInterface.Contains(this.GetPaymentCode());
        }

        /// <summary>
        /// 是否使用PayNetworkOrder接口。
        /// </summary>
        /// <returns>返回一个值，该值表示是否使用PayNetworkOrder接口。</returns>
        private bool UseNetworkOrderPayment()
        {
            var useNetworkOrderPayment = new []{8, 17};
            return useNetworkOrderPayment.Contains(this.GetPaymentCode());
        }

        /// <summary>
        /// Sent as extParams. A null context, customer or remark source yields null fields rather
        /// than an exception.
        /// </summary>
        protected virtual object GetExtParams()
        {
            var extParams = new
            {
                tel = this.CurrentContext?.Customer?.Tel,
                remark = ((IRemarkWriteable)this.CurrentContext)?.GetRemarkWithAdditionalRemark()
            };
            return extParams;
        }

        /// <summary>
        /// 执行基于Java接口的即时收款。
        /// </summary>
        /// <param name="timeout">超时时长。</param>
        /// <param name="msg">返回错误信息。</param>
        /// <returns>返回一个值，该值表示是否执行成功。</returns>
        protected virtual bool DoJavaUnifiedPaymentPosScanClient(int timeout, out string msg)
        {
            DataReportServicesFactory.DataReportService.SafeGetTickCount();
            // A fresh PaymentId and cleared responses ensure data from an earlier attempt never
            // reaches this attempt's ticket record.
            PaymentId = Infrastructure.Data.UIdGenerator.CreateNew();
            WaitForUserPayingResult = null;
            UnifiedPaymentPosScanClientResult = null;
            // The amount sent is PayAmountWithAdditionalAmountOrDiscount, not PayAmount.
            var paymentUnionPayRequest = new UnifiedPaymentPosScanClientRequestModel
            {
                code = this.PaymentStringId,
                extParams = GetExtParams(),
                businessType = CurrentContext.BusinessType,
                extraData = CurrentContext.ExtraData,
                paymentId = this.GetPaymentIdText(),
                billInfo = new UnifiedPaymentOrderInfo()
                {
                    ticketUid = CurrentContext.OrderUId,
                    orderUid = CurrentContext.OrderUId,
                    orderType = CurrentContext.OrderType,
                    customerUid = CurrentContext?.Customer?.UId,
                    sn = CurrentContext.GetOrderSN()
                },
                customerUid = CurrentContext?.Customer?.UId,
                PaymentConfig = this.PaymentConfig,
                paymethod = this.PaymentStringId,
                paymethodCode = this.GetPaymentCode(),
                totalAmount = PayAmountWithAdditionalAmountOrDiscount,
                cashierNumber = Cashier.Current.JobNumber,
                products = CurrentContext.ProductsForPaymentPlatform,
                promotionComboGroupInfos = CurrentContext.PackageForPaymentPlatform,
            };
            UnifiedPaymentPosScanClientResponseModel unifiedPaymentResult = null;
            var thirdPayServices = ThirdPayServicesFactory.Create();
            // Set before the call, so a Cannel running during the request sends a remote cancel
            // instead of cancelling only locally.
            this.HasPayAction = true;
            // cannelDelegate is passed by ref, so the service can place a cancel action in it.
            thirdPayServices.JavaUnifiedPaymentPosScanClient(paymentUnionPayRequest, timeout, out unifiedPaymentResult, out msg, ref cannelDelegate);
            this.UnifiedPaymentPosScanClientResult = unifiedPaymentResult;

            // A timeout of the initial request ends the attempt as Error without polling.
            if (msg == PredefinedErrors.TimeOut)
            {
                PayStatus = Domain.Objects.PayStatus.Error;
                return false;
            }
            if (this.UnifiedPaymentPosScanClientResult?.payStatus == RemotePayStatusPaying)
            {
                // Counts polling errors in a row. One error is retried after resetting to Paying;
                // two in a row end the attempt as failed.
                var tryWaitForUserPayingErrorCount = 0;
                while (this.PayStatus == Domain.Objects.PayStatus.Paying)
                {
                    // Cannel sets cancelWait, and the loop stops here without another remote call.
                    if (cancelWait)
                    {
                        break;
                    }

                    try
                    {
                        // While this flag is true, Cannel does not start its own background query.
                        this.waiting = true;
                        lock (this.cancelSyncObject)
                        {
                            // Cannel or DoManualCompletion may have changed the status while this
                            // thread waited for the lock, and the attempt then ends as not paid.
                            if (this.PayStatus != Domain.Objects.PayStatus.Paying)
                            {
                                return false;
                            }
                            // Each polling round waits up to 8000 ms, independent of the
                            // configured timeout.
                            this.DoJavaUnifiedPaymentWaitForUserPaying(this.UnifiedPaymentPosScanClientResult.localOrderNo, 8000, out msg);
                            if (this.PayStatus == Domain.Objects.PayStatus.Paid)
                            {
                                return true;
                            }
                            if (this.PayStatus == Domain.Objects.PayStatus.Error)
                            {
                                tryWaitForUserPayingErrorCount++;
                                if (tryWaitForUserPayingErrorCount >= 2)
                                {
                                    return false;
                                }
                                this.PayStatus = Domain.Objects.PayStatus.Paying;
                            }
                            else
                            {
                                tryWaitForUserPayingErrorCount = 0;
                            }
                        }
                    }
                    finally
                    {
                        this.waiting = false;
                        // After each round, wakes a Cannel call that is blocked on the event;
                        // Thread.Sleep(0) yields so that call can take the lock before the next
                        // round.
                        if (manualResetEvent != null)
                        {
                            manualResetEvent.Set();
                            System.Threading.Thread.Sleep(0);
                        }
                    }
                    // Pauses 500 ms between polling rounds, outside the lock.
                    System.Threading.Thread.Sleep(500);
                }
                return false;
            }
            else if (this.UnifiedPaymentPosScanClientResult?.payStatus == RemotePayStatusPaid)
            {
                // Paid at once: the discount is the receipt amount minus the third-party receipt
                // amount, each taken as 0 when missing; for example 50 and 45 give 5.
                this.PaymentDiscountAmount = (this.UnifiedPaymentPosScanClientResult?.receiptAmount ?? 0) - (this.UnifiedPaymentPosScanClientResult?.thirdPartReceiptAmount??0);
                PayStatus = Domain.Objects.PayStatus.Paid;
                return true;
            }
            else
            {
                // Any other remote status is a failure. A message is filled in from the status, or
                // a generic one is used when the service gave none.
                PayStatus = Domain.Objects.PayStatus.Error;
                if (string.IsNullOrWhiteSpace(msg))
                {
                    if (this.UnifiedPaymentPosScanClientResult?.payStatus != null)
                    {
                        msg = PayStatusHelper.GetMessageBy(this.UnifiedPaymentPosScanClientResult.payStatus);
                    }
                    else
                    {
                        msg = "支付失败！".Localize();
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// 等待是否支付。
        /// </summary>
        /// <param name="localOrderNo">本地订单号。</param>
        /// <param name="timeout"></param>
        /// <param name="msg"></param>
        protected bool DoJavaUnifiedPaymentWaitForUserPaying(string localOrderNo, int timeout, out string msg)
        {
            // Sets PayStatus from the remote status and returns true only when the order is paid.
            // The order is identified by localOrderNo when present.
            var request = new UnifiedPaymentWaitForUserPayingRequestModel();
            request.localOrderNo = localOrderNo;
            if (string.IsNullOrEmpty(request.localOrderNo))
            {
                //当localOrderNo为空事采用原来处理方式。
                request.paymentId = this.GetPaymentIdText();
            }
            request.businessType = CurrentContext.BusinessType;
            request.PaymentConfig = this.PaymentConfig;
            WaitForUserPayingResponseModel result = null;
            var thirdPayServices = ThirdPayServicesFactory.Create();
            thirdPayServices.JavaUnifiedPaymentWaitForUserPaying(request, timeout, out result, out msg, ref cannelDelegate);
            WaitForUserPayingResult = result;
            // A timeout sets Error, which counts toward the polling loop's error limit.
            if (msg == PredefinedErrors.TimeOut)
            {
                PayStatus = Domain.Objects.PayStatus.Error;
                return false;
            }
            if (WaitForUserPayingResult != null)
            {
                if (WaitForUserPayingResult.payStatus == RemotePayStatusPaid)
                {
                    PayStatus = Domain.Objects.PayStatus.Paid;
                    this.PaymentDiscountAmount = (WaitForUserPayingResult?.receiptAmount ?? 0) - (WaitForUserPayingResult?.thirdPartReceiptAmount??0);
                    return true;
                }
                if (WaitForUserPayingResult.payStatus == RemotePayStatusPaying)
                {
                    PayStatus = Domain.Objects.PayStatus.Paying;
                    return false;
                }
                else
                {
                    // Uses the remote message first, then a text derived from the status code.
                    msg = WaitForUserPayingResult.message;
                    if (string.IsNullOrWhiteSpace(msg))
                    {
                        msg = PayStatusHelper.GetMessageBy(WaitForUserPayingResult.payStatus);
                    }
                    PayStatus = Domain.Objects.PayStatus.Error;
                    return false;
                }
                
            }
            // A null response without a timeout is also treated as Error.
            PayStatus = Domain.Objects.PayStatus.Error;
            return false;
        }

        /// <summary>
        /// 取消统一支付。
        /// </summary>
        /// <param name="timeout">超时时间。</param>
        /// <param name="errorCode">返回错误代号。</param>
        /// <param name="msg">返回错误信息。</param>
        /// <returns>返回一个值，该值表示是否执行成功。</returns>
        protected virtual bool UnifiedPaymentCancel(int timeout, out int errorCode, out string msg)
        {
            // Identifies the order by the scan response's localOrderNo, falling back to the
            // payment id text; the payment code is sent as a string.
            var request = new UnifiedPaymentCancelRequestModel();
            request.localOrderNo = this.UnifiedPaymentPosScanClientResult?.localOrderNo;
            if (string.IsNullOrEmpty(request.localOrderNo))
            {
                //当localOrderNo为空事采用原来处理方式。
                request.paymentId = this.GetPaymentIdText();
            }
            request.paymethodCode = this.GetPaymentCode().ToString();
            request.businessType = CurrentContext.BusinessType;
            request.PaymentConfig = this.PaymentConfig;
            UnifiedPaymentCancelResponseModel result;
            var thirdPayServices = ThirdPayServicesFactory.Create();
            var isCancel = thirdPayServices.JavaUnifiedPaymentCancel(request, timeout, out errorCode, out result, out msg);
            // Stored regardless of isCancel, because Cannel inspects the paid flag even after a
            // failed cancel.
            this.UnifiedPaymentCancelResult = result;
            return isCancel;
        }
        #endregion

        #region 状态相关

        /// <summary>
        /// 重置支付状态。
        /// </summary>
        public override void ResetPayStatus()
        {
            // Clears cancelWait so a new attempt can poll again. WaitForUserPayingResult and
            // PaymentId are kept until the next DoJavaUnifiedPaymentPosScanClient call.
            PayStatus = Domain.Objects.PayStatus.Normal;
            this.UnifiedPaymentPosScanClientResult = null;
            this.HasPayAction = false;
            cancelWait = false;
        }

        #endregion

        public Nullable<bool> QueryPayResult(out string msg)
        {
            // Forces Paying, then makes one wait call with the configured timeout. Paid returns
            // true, Error returns null for an unknown result, and Paying returns false with the
            // paying-status message. Because it rewrites PayStatus, the Cannel retry loop reads
            // its outcome from that status.
            msg = "";
            var localOrderNo = GetLocalOrderNo();
            this.PayStatus = Domain.Objects.PayStatus.Paying;
            this.DoJavaUnifiedPaymentWaitForUserPaying(localOrderNo, this.GetPayTimeout(), out msg);
            if (this.PayStatus == Domain.Objects.PayStatus.Paid)
            {
                return true;
            }
            else if (this.PayStatus == Domain.Objects.PayStatus.Error)
            {
                return null;
            }
            else if (this.PayStatus == Domain.Objects.PayStatus.Paying)
            {
                msg = PayStatusHelper.GetMessageBy(RemotePayStatusPaying);
                return false;
            }
            else
            {
                return false;
            }
        }
    }

}
