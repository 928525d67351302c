/*
 * Takes a customer's scanned payment code, sends a charge to a remote unified payment service, and
 * follows that charge through payment, status queries, cancellation and refund. SetScanCode
 * assigns a fresh PaymentId, and the first DoPay sends the charge. Each later DoPay polls the same
 * order until ResetPayStatus clears the stored results. The pay, query and cancel responses are
 * kept as shared state, and order numbers, discounts and coupon items are read from them in the
 * order query, then pay, then cancel. When a charge was sent but its outcome is unknown, the
 * abnormal-payment members record it so it can be queried again later and turned into a ticket
 * payment.
 */
using Objects = PeltaLin.Domain.Objects;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Services.Payments;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.PaymentModule.Implementations
{
    /// <summary>
    /// One instance holds the whole life of one scan-code charge. Its stored responses and
    /// HasPayAction decide how cancel, refund and the abnormal-payment checks behave, so reuse it
    /// for a new charge only after ResetPayStatus.
    /// </summary>
    public class JavaThirdPayPosScanCode : RecordPayment, IThirdPartPayResponse, IPaymentConfirmable, IBatchRefundable, IAbnormalPayment, IScanCodeCallable, IPayResultQueryable, IPollingPayment
    {
        public const int REFUND_TIMEOUT = 8000;
        /// <summary>
        /// Timeout that Pay hands to the scan-pay call when the caller gives no timeout argument.
        /// Cancel and Query use their own literal defaults instead.
        /// </summary>
        public const int PAY_TIMEOUT = 5000;
        public const int QUERY_TIMEOUT = 5000;
        public const int CANCEL_TIMEOUT = 8000;

        /// <summary>
        /// Last message from Pay or Query, kept by DoPay so IAbnormalPayment.ErrorMessage and
        /// GenerateAbnormalPaymentInfo can report why the outcome is not known.
        /// </summary>
        private string _payErrorMessage = string.Empty;
        /// <summary>
        /// Ticket serial number, filled only while an abnormal payment is re-queried. WriteInfo
        /// uses it to tag log lines when neither a payment context nor a refund context is
        /// available.
        /// </summary>
        private string _ticketSn;
        /// <summary>
        /// Raw status number from the latest pay or query response (2 paying, 3 paid), or null when
        /// there was no response. IsPaymentSuccess is derived from it.
        /// </summary>
        private int? _lastPayStatus;
        protected bool waiting;
        protected string localOrderNoOfRefund;
        private IAppLogRepository _appLogRepository = ObjectsContainer.GetObject<IAppLogRepository>();
        /// <summary>
        /// Created once per instance. Repeated partial-refund calls on the same object therefore
        /// send the same refundUid.
        /// </summary>
        private string _refundUid = Infrastructure.Data.UIdGenerator.CreateNew().ToString();

        public JavaThirdPayPosScanCode()
            : base()
        {
            // A PaymentId of 0 makes GetPaymentIdText return an empty string until SetScanCode
            // assigns a real id.
            PaymentId = 0;
            PayStatus = PayStatus.Normal;
        }

        public JavaThirdPayPosScanCode(int payCode, string paymentName, string paymentStringId)
            : base(payCode, paymentName, paymentStringId)
        {
            PaymentId = 0;
            PayStatus = PayStatus.Normal;
        }

        public virtual string ScanCode { get; private set; }
        public string ThirdPartUserId
        {
            get
            {
                //payresult里面没有查无此单的情形
                string userId = PayResult?.thirdPartUserId;
                // Whitespace-only ids from the pay response are treated as missing, so the query
                // response's id is used instead.
                if (!string.IsNullOrWhiteSpace(userId))
                {
                    return userId;
                }
                return QueryResult?.thirdPartUserId;
            }
        }
        public long PaymentId { get; private set; }
        protected UnifiedPaymentPosScanClientResponseModel PayResult { get; private set; }
        protected WaitForUserPayingResponseModel QueryResult { get; private set; }
        protected UnifiedPaymentCancelResponseModel CancelResult { get; private set; }
        /// <summary>
        /// 由第三方支付服务器提供的订单号，供线上查询订单，必须和LocalOrderNo至少具有其中一个
        /// </summary>
        public string WebOrderNo { get; set; }
        bool IPaymentConfirmable.IsSupported => true;

        public override bool EnableCaculateAdditionalAmountOrDiscount()
        {
            return true;
        }

        public override List<TicketPaymentDiscount> GetPaymentDiscounts()
        {
            // Platform discounts are added to the base list. The query response is preferred
            // because it reflects the latest server state after polling.
            List<TicketPaymentDiscount> discounts = base.GetPaymentDiscounts();
            if (QueryResult != null && QueryResult.discountDetail != null)
            {
                // PaymentDiscountAmount (receipt amount minus third-party receipt amount, set by
                // Pay or Query) is written into the detail before the platform discount lines are
                // derived from it.
                QueryResult.discountDetail.discountAmount = PaymentDiscountAmount;
                var discountsOfPlatform = QueryResult.discountDetail.GetPaymentDiscounts(CurrentContext.ProductsForPaymentPlatform);
                discounts.AddRange(discountsOfPlatform);
            }
            else if (PayResult != null && PayResult.discountDetail != null)
            {
                PayResult.discountDetail.discountAmount = PaymentDiscountAmount;
                var discountsOfPlatform = PayResult.discountDetail.GetPaymentDiscounts(CurrentContext.ProductsForPaymentPlatform);
                discounts.AddRange(discountsOfPlatform);
            }
            return discounts;
        }

        protected override TicketPayment BuildTicketPayment()
        {
            TicketPayment payment = base.BuildTicketPayment();
            // The result is always recorded with operate type 1 and zero change, because an online
            // charge never returns cash.
            payment.OperateType = 1;
            payment.Change = 0;
            payment.PaymentId = this.PaymentId;
            // The external order number follows the same precedence as GetLocalOrderNo: the query
            // response, then the pay response, then the cancel response, which may leave it null.
            if (QueryResult != null && !string.IsNullOrEmpty(QueryResult.externalOrderNo))
            {
                payment.externalOrderNo = QueryResult.externalOrderNo;
            }
            else if (PayResult != null && !string.IsNullOrEmpty(PayResult.externalOrderNo))
            {
                payment.externalOrderNo = PayResult.externalOrderNo;
            }
            else
            {
                payment.externalOrderNo = CancelResult?.externalOrderNo;
            }
            payment.localOrderNo = GetLocalOrderNo();

            // Coupon items come from the query response when it has voucher data. Otherwise they
            // come from the pay response, and the list stays null when neither has any.
            if (QueryResult != null && QueryResult.voucherInfos != null)
            {
                payment.ticketCashCouponPayItems = QueryResult.voucherInfos.Select(o => o.GetTicketCashCouponPayItem()).ToList();
            }
            else
            {
                payment.ticketCashCouponPayItems = PayResult?.voucherInfos?.Select(o => o.GetTicketCashCouponPayItem()).ToList();
            }
            return payment;
        }

        /// <summary>
        /// Returns the first non-empty local order number, looking in the query, pay and cancel
        /// responses in that order. For an order loaded through LoadOrderPaymentInfo no response
        /// exists, so the stored refund order number is returned.
        /// </summary>
        protected string GetLocalOrderNo()
        {
            if (QueryResult != null && !string.IsNullOrEmpty(QueryResult.localOrderNo))
            {
                return QueryResult.localOrderNo;
            }
            if (PayResult != null && !string.IsNullOrEmpty(PayResult.localOrderNo))
            {
                return PayResult.localOrderNo;
            }
            if (CancelResult != null && !string.IsNullOrEmpty(CancelResult.localOrderNo))
            {
                return CancelResult.localOrderNo;
            }
            return localOrderNoOfRefund;
        }
        public virtual bool SetScanCode(string code, out string msg)
        {
            msg = string.Empty;
            if (this.ScanCode != code)
            {
                this.ScanCode = code;
            }
            // A new PaymentId is generated on every call, even when the same code is scanned
            // again. Each scan therefore produces a distinct id for the server to match on.
            PaymentId = Infrastructure.Data.UIdGenerator.CreateNew();
            return true;
        }

        public override int GetPaymentCode()
        {
            // 三方支付POS扫码优先使用支付返回的paymentCode，以解决由于config文件中没有配置该支付方式的问题
            if (PayResult != null && string.IsNullOrEmpty(PayResult.paymentType) && PayResult.paymentCode.HasValue)
            {
                return PayResult.paymentCode.Value;
            }
            return base.GetPaymentCode();
        }

        public override string PaymentStringId
        {
            get
            {
                // 三方支付POS扫码优先使用支付返回的paymentCode，以解决由于config文件中没有配置该支付方式的问题
                if (PayResult != null && string.IsNullOrEmpty(PayResult.paymentType) && PayResult.paymentCode.HasValue)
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
        /// Returns true only when nothing was ever sent, or when Cancel reports Canceled. When
        /// Cancel reports Paid the charge went through, PayStatus is left at Paid and false is
        /// returned. Every outcome other than Paid is logged as a manual cancel.
        /// </summary>
        public virtual bool Cannel(Action<ProgressStep> checkProgressCallback)
        {
            // With no charge ever sent, nothing remote can be pending, so the payment is marked
            // canceled locally without calling the service.
            if (!HasPayAction)
            {
                PayStatus = Objects.PayStatus.Canceled;
                WriteInfo("Cancel", "PayStatus.Canceled", string.Empty);
                return true;
            }
            string msg = string.Empty;
            int errorCode = 0;
            UnifiedPaymentCancelResponseModel cancelResponse;
            // The status from Cancel replaces PayStatus directly, so a Timeout or Paying result
            // from the fallback query becomes the payment's state.
            PayStatus = Cancel(GetLocalOrderNo(), out cancelResponse, out errorCode, out msg);
            CancelResult = cancelResponse;
            if (PayStatus != Objects.PayStatus.Paid)
            {
                // The cancel response's payStatus is preferred for the log text. When there is no
                // response, 0 is passed, and the log falls into the unknown-status branch.
                WriteCancelPaymentLog(GetPaymentIdText(), errorCode, CancelResult?.payStatus ?? 0, msg);
                return PayStatus == Objects.PayStatus.Canceled;
            }
            return false;
        }
        /// <summary>
        /// Asks the server to stop the charge and maps the reply to a PayStatus. Timeouts and
        /// server errors give Timeout; a reply that says paid gives Paid; error code -1 gives
        /// Error; error code -2 triggers a short query loop; any other failure gives Error; a
        /// successful call gives Canceled.
        /// </summary>
        protected virtual PayStatus Cancel(string localOrderNo, out UnifiedPaymentCancelResponseModel cancelResponse, out int errorCode, out string msg, int? timeout = null)
        {
            //请求网络端中止支付
            UnifiedPaymentCancelRequestModel cancelRequest = new UnifiedPaymentCancelRequestModel { localOrderNo = localOrderNo };
            // When there is no local order number, the request falls back to the PaymentId text so
            // the server can still find the order.
            if (string.IsNullOrEmpty(cancelRequest.localOrderNo))
            {
                cancelRequest.paymentId = GetPaymentIdText();
            }
            cancelRequest.paymethodCode = GetPaymentCode().ToString();
            cancelRequest.PaymentConfig = this.PaymentConfig;
            cancelRequest.businessType = CurrentContext.BusinessType;
            var service = ThirdPayServicesFactory.Create();
            WriteInfo("Cancel", "Call", string.Empty);
            // Defaults to 8000 when no timeout is given, which matches CANCEL_TIMEOUT.
            var canceled = service.JavaUnifiedPaymentCancel(cancelRequest, timeout ?? 8000, out errorCode, out cancelResponse, out msg);

            if (PredefinedErrors.IsTimeOut(msg))
            {
                WriteInfo("Cancel", "CancelResult.TimeOut", msg);
                return Objects.PayStatus.Timeout;
            }
            // A server error is reported as Timeout, not Error, because the charge may still have
            // gone through and its outcome stays unknown.
            if (PredefinedErrors.IsWebServerError(msg))
            {
                WriteInfo("Cancel", "CancelResult.ServerError", msg);
                return Objects.PayStatus.Timeout;
            }
            if (cancelResponse != null)
            {
                //调用Cancel接口返回已支付状态时，应该判定为已失败，表示无法中止
                if (cancelResponse.paid || cancelResponse.payStatus == 3)
                {
                    msg = LocalizeExtensions.Localize("检测到已成功支付，不能取消支付！", "PeltaLin.PaymentModule");
                    WriteInfo("Cancel", $"PayStatus.Paid({cancelResponse.paid}|{cancelResponse.payStatus})", msg);
                    return Objects.PayStatus.Paid;
                }
            }
            if (!canceled)
            {
                WriteInfo("Cancel", $"CancelResult.ErrorCode({errorCode})", msg);
                if (errorCode == -1)
                {
                    msg = string.Format(LocalizeExtensions.Localize("{0}交易关闭,请和顾客线下确认支付结果!\n\r{1}",
                        "PeltaLin.PaymentModule"), PaymentName, msg);
                    return Objects.PayStatus.Error;
                }
                else if (errorCode == -2)
                {
                    // Error code -2 leaves the order state unclear, so the order is queried up to
                    // five times with no delay between attempts. Paid stops the loop, Error is
                    // turned into Canceled, two timeouts in a row stop it, and Paying keeps it
                    // going. For example, Timeout, Paying, Timeout, Paying, Paying runs all five
                    // attempts and returns Paying.
                    int queryTimeoutCount = 0;
                    string queryMsg = "";
                    PayStatus queryStatus = PayStatus.Normal;
                    // The order number from the cancel reply is preferred, since it may be known
                    // even when this object's responses hold none.
                    localOrderNo = string.IsNullOrEmpty(cancelResponse?.localOrderNo) ? GetLocalOrderNo() : cancelResponse?.localOrderNo;
                    WriteInfo("Cancel.Query", "Call", string.Empty);
                    for (int i = 0; i < 5; i++)
                    {
                        WaitForUserPayingResponseModel queryResponse;
                        queryStatus = Query(localOrderNo, GetPaymentIdText(), out queryResponse, out queryMsg);
                        if (queryStatus == Objects.PayStatus.Timeout)
                        {
                            queryTimeoutCount++;
                            if (queryTimeoutCount < 2)
                            {
                                continue;
                            }
                            break;
                        }
                        // Any answer that is not a timeout resets the counter, so only
                        // back-to-back timeouts end the loop early.
                        queryTimeoutCount = 0;
                        if (queryStatus != PayStatus.Paying)
                        {
                            if (queryStatus == PayStatus.Paid)
                            {
                                break;
                            }
                            if (queryStatus == PayStatus.Error)
                            {
                                queryStatus = PayStatus.Canceled;
                                break;
                            }
                        }
                    }
                    // The query message is appended after the cancel message, so the operator sees
                    // both.
                    if (!string.IsNullOrEmpty(queryMsg))
                    {
                        var msgPrefix = msg;
                        if (!string.IsNullOrEmpty(msg))
                        {
                            msgPrefix = msg + "\n\n";
                        }
                        msg = string.Format(LocalizeExtensions.Localize("{0}查询结果：{1}", "PeltaLin.PaymentModule"),
                                                    msgPrefix, queryMsg);
                    }
                    WriteInfo("Cancel.Query", $"QueryResult({queryStatus})", msg);
                    return queryStatus;
                }
                else
                {
                    WriteInfo("Cancel", "PayStatus.Error", msg);
                    return Objects.PayStatus.Error;
                }
            }
            WriteInfo("Cancel", "PayStatus.Canceled", msg);
            return Objects.PayStatus.Canceled;
        }
        private void WriteCancelPaymentLog(string paymentId, int? cancelErrorCode, int? cancelPayStatus, string message)
        {
            string summary = LocalizeExtensions.Localize("（状态码：code = {0}；{1}）", "PeltaLin.PaymentModule");
            string msg = string.Empty;
            //状态码
            //2 当前交易正在支付中
            //3 当前交易已支付
            //4|5|8 当前交易中止
            //6 当前交易已退款
            //7 当前交易失败，已撤销 
            if (cancelPayStatus.HasValue)
            {
                // A paid status returns without writing anything, because the charge stands and
                // was not canceled.
                if (cancelPayStatus == 3) // Paid
                {
                    return;
                }
                // The status numbers follow the server's pay status codes. Statuses 4, 5 and 8
                // share one message, and any number not listed is logged as unknown.
                switch (cancelPayStatus.Value)
                {
                    case 2: //Paying:
                        msg = string.Format(summary, cancelPayStatus, LocalizeExtensions.Localize("当前交易正在支付中", "PeltaLin.PaymentModule"));
                        break;
                    case 4: //Timeout:
                    case 5: //Canceled:
                    case 8: //Failed:
                        msg = string.Format(summary, cancelPayStatus, LocalizeExtensions.Localize("当前交易中止", "PeltaLin.PaymentModule"));
                        break;
                    case 6: //Refunded:
                        msg = string.Format(summary, cancelPayStatus, LocalizeExtensions.Localize("当前交易已退款", "PeltaLin.PaymentModule"));
                        break;
                    case 7: //Cancelled:
                        msg = string.Format(summary, cancelPayStatus, LocalizeExtensions.Localize("当前交易失败，已撤销", "PeltaLin.PaymentModule"));
                        break;
                    default:
                        msg = string.Format(summary, cancelPayStatus, LocalizeExtensions.Localize("未知支付状态", "PeltaLin.PaymentModule"));
                        break;
                }
            }
            //错误码
            //-1 中止交易操作出现错误
            else if (cancelErrorCode.HasValue)
            {
                switch (cancelErrorCode.Value)
                {
                    case -1:
                        msg = string.Format(summary, cancelErrorCode, LocalizeExtensions.Localize("中止交易操作出现错误", "PeltaLin.PaymentModule"));
                        break;
                    default:
                        msg = string.Format(summary, cancelErrorCode, "");
                        break;
                }
            }

            if (string.IsNullOrWhiteSpace(message))
            {
                message = string.Format("（{0}）", message);
            }
            // The log entry names the current cashier, the payment name and amount, and the
            // PaymentId text, and states that no sales document was created.
            _appLogRepository.AddInfo(EventId.CancelPay,
                EventId.CancelPay.ToString(),
                string.Format(LocalizeExtensions.Localize("收银员[{0}]前台手动取消{1}支付，金额{2}元，未生成销售单据。{3}{4}", "PeltaLin.PaymentModule"),
                        new object[] { Cashier.Current.Name, PaymentName, PayAmount, paymentId, msg, message }),
                LogLevel.Normal);

        }

        public bool DoManualCompletion(ManualCompletionInformation info, Action<ProgressStep> checkProgressCallback)
        {
            // Forced completion needs a charge that was actually sent. Otherwise the payment is
            // set to Error and the caller is told through the progress callback.
            if (!HasPayAction)
            {
                PayStatus = Objects.PayStatus.Error;
                WriteInfo("ManualCompletion", "PayStatus.Error", LocalizeExtensions.Localize("支付尚未发起，无法强制完成！", "PeltaLin.PaymentModule"));
                if (checkProgressCallback != null)
                {
                    checkProgressCallback(new ProgressStep
                    {
                        IsSuccess = false,
                        Message = LocalizeExtensions.Localize("Key_支付尚未发起", "PeltaLin.PaymentModule", "支付尚未发起，无法强制完成！"),
                        MessageSource = "DoManualCompletionMessage",
                        Sender = this
                    });
                }
                return false;
            }
            //收集上下文信息
            string transactionNo = info?.TransactionNo ?? GetLocalOrderNo() ?? string.Empty;
            if (!string.IsNullOrEmpty(transactionNo))
            {
                CurrentContext.AppendPaymentRemarkToTicket(string.Format(LocalizeExtensions.Localize("“{0}”支付操作已被强制完成，交易号：{1}", "PeltaLin.PaymentModule"), PaymentName, transactionNo));
            }
            else
            {
                CurrentContext.AppendPaymentRemarkToTicket(string.Format(LocalizeExtensions.Localize("“{0}”支付操作已被强制完成。", "PeltaLin.PaymentModule"), PaymentName));
            }
            // ManualCompleted records that the result was asserted by the operator, not confirmed
            // by the server.
            this.PayStatus = Objects.PayStatus.ManualCompleted;
            WriteInfo("ManualCompletion", "PayStatus.ManualCompleted", "");
            return true;
        }

        /// <summary>
        /// Set only once Pay has passed local code validation and is about to call the service.
        /// When it is false, cancel and batch refund know that nothing remote exists.
        /// </summary>
        public bool HasPayAction { get; private set; }
        /// <summary>
        /// Returns true while the charge is Paid or still Paying. Callers are expected to call
        /// again to poll until the status settles, and a progress message is sent only when there
        /// is text to show.
        /// </summary>
        public override bool DoPay(Action<ProgressStep> checkProgressCallback)
        {
            string msg = string.Empty;
            bool success = false;
            string progressMessageSource = string.Empty;
            try
            {
                if (this.CurrentContext == null)
                {
                    msg = LocalizeExtensions.Localize("支付上下文为空，无法完成支付！", "PeltaLin.PaymentModule");
                }
                else
                {
                    // Cleared first, so a thrown exception leaves the abnormal-payment state as
                    // unknown rather than holding an older status.
                    _lastPayStatus = null;
                    // The first call sends the charge. Once a pay response is stored, later calls
                    // only query it, so the same code is never charged twice by this path.
                    if (PayResult == null)
                    {
                        //发起支付
                        QueryResult = null;
                        progressMessageSource = "DoPayMessage";
                        UnifiedPaymentPosScanClientResponseModel payResponse;
                        bool hasPayAction;
                        PayStatus = Pay(this.PaymentId, checkProgressCallback, out payResponse, out hasPayAction, out msg);
                        PayResult = payResponse;
                        HasPayAction = hasPayAction;
                        _lastPayStatus = payResponse?.payStatus;
                    }
                    else
                    {
                        progressMessageSource = "Query";
                        //查询Pay操作结果
                        WaitForUserPayingResponseModel queryResponse;
                        // Polling uses the order number from the stored pay response.
                        // GetPaymentIdText is passed as the fallback when that number is empty.
                        PayStatus = Query(PayResult.localOrderNo, GetPaymentIdText(), out queryResponse, out msg);
                        QueryResult = queryResponse;
                        _lastPayStatus = queryResponse?.payStatus;
                    }
                    _payErrorMessage = msg;
                    success = (PayStatus == Objects.PayStatus.Paid || PayStatus == Objects.PayStatus.Paying);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are turned into a message and success stays false. PayStatus keeps
                // whatever value it had before the call.
                msg = string.Format(LocalizeExtensions.Localize("调用{0}支付方式时出错！信息：", "PeltaLin.PaymentModule"), PaymentName) + ex.Message;
            }

            if (!string.IsNullOrEmpty(msg) && checkProgressCallback != null)
            {
                checkProgressCallback(new ProgressStep
                {
                    IsSuccess = success,
                    Message = msg,
                    MessageSource = progressMessageSource,
                    Sender = this
                });
            }
            return success;
        }
        /// <summary>
        /// Builds the scan-pay request from the context, checks the code against the configured
        /// channel, sends it, then handles any password or SMS confirmation. The server's status
        /// number is mapped to Paying (2), Paid (3) or Error; timeouts and server errors map to
        /// Timeout.
        /// </summary>
        protected virtual PayStatus Pay(long paymentId, Action<ProgressStep> checkProgressCallback, out UnifiedPaymentPosScanClientResponseModel payResponse, out bool hasPayAction, out string msg, int? timeout = null)
        {
            payResponse = null;
            msg = string.Empty;
            hasPayAction = false;

            // 通过扫码支付发送数据进行性能上的统计
            DataReportServicesFactory.DataReportService.SafeGetTickCount();

            UnifiedPaymentPosScanClientRequestModel posScanClientRequest = new UnifiedPaymentPosScanClientRequestModel();
            posScanClientRequest.code = ScanCode;
            posScanClientRequest.extParams = GetExtParams();
            posScanClientRequest.businessType = CurrentContext.BusinessType;
            posScanClientRequest.extraData = CurrentContext.ExtraData;
            posScanClientRequest.body = CurrentContext.body;
            posScanClientRequest.paymentId = GetPaymentIdText();
            posScanClientRequest.billInfo = new UnifiedPaymentOrderInfo
            {
                ticketUid = CurrentContext.OrderUId,
                orderUid = CurrentContext.OrderUId,
                orderType = CurrentContext.OrderType,
                customerUid = CurrentContext.Customer?.UId,
                sn = CurrentContext.GetOrderSN()
            };
            posScanClientRequest.customerUid = CurrentContext.Customer?.UId;

            posScanClientRequest.PaymentConfig = this.PaymentConfig;
            posScanClientRequest.paymethod = this.PaymentStringId;
            posScanClientRequest.paymethodCode = GetPaymentCode();
            // The amount sent includes any additional amount or discount, not the plain PayAmount.
            posScanClientRequest.totalAmount = this.PayAmountWithAdditionalAmountOrDiscount;
            posScanClientRequest.cashierNumber = Cashier.Current.JobNumber;
            posScanClientRequest.products = CurrentContext.ProductsForPaymentPlatform;
            posScanClientRequest.promotionComboGroupInfos = CurrentContext.PackageForPaymentPlatform;

            IThirdPayServices service = ThirdPayServicesFactory.Create();
            var checker = service.GetThridPayChannels(PaymentConfig);
            //对付款码进一步验证
            if (checker != null && !checker.IsChannel(posScanClientRequest.code))
            {
                msg = string.Format(LocalizeExtensions.Localize("付款码错误，请出示{0}付款码！", "PeltaLin.PaymentModule"), checker.ChannelName());
                WriteInfo("Pay", "PayStatus.Error", LocalizeExtensions.Localize("付款码错误", "PeltaLin.PaymentModule"));
                return Objects.PayStatus.Error;
            }
            WriteInfo("Pay", "Call", string.Empty);
            hasPayAction = true;
            Delegate payValidateCallback = null;
            // The final argument 1 asks for the Android floating window. payValidateCallback is
            // passed by reference but is not used afterwards here.
            service.JavaUnifiedPaymentPosScanClient(posScanClientRequest, timeout ?? PAY_TIMEOUT, out payResponse, out msg, ref payValidateCallback, 1); // 1-使用android悬浮窗

            if (PredefinedErrors.IsTimeOut(msg))
            {
                WriteInfo("Pay", "PayResult.TimeOut", msg);
                return Objects.PayStatus.Timeout;
            }
            if (PredefinedErrors.IsWebServerError(msg))
            {
                WriteInfo("Pay", "PayResult.ServerError", msg);
                return Objects.PayStatus.Timeout;
            }

            if (payResponse != null)
            {
                // Only timeout and server-error messages from the confirmation step stop here.
                // Other failures fall through with a null or unchanged response and end as Error
                // with the confirmation message.
                if (!PayConfirmPasswordOrVerifyCode(payResponse, checkProgressCallback, out payResponse, out msg))
                {
                    if (PredefinedErrors.IsTimeOut(msg))
                    {
                        WriteInfo("Pay.Verify", "VerifyResult.TimeOut", msg);
                        return Objects.PayStatus.Timeout;
                    }
                    if (PredefinedErrors.IsWebServerError(msg))
                    {
                        WriteInfo("Pay.Verify", "VerifyResult.ServerError", msg);
                        return Objects.PayStatus.Timeout;
                    }
                }
            }

            if (payResponse?.payStatus == 2)
            {
                WriteInfo("Pay", $"PayStatus.Paying({payResponse?.payStatus})", msg);
                return Objects.PayStatus.Paying;
            }
            if (payResponse?.payStatus == 3)
            {
                // The discount is what the merchant received minus what the third party actually
                // charged. For example, a receipt of 100 and a third-party receipt of 95 give
                // PaymentDiscountAmount 5.
                this.PaymentDiscountAmount = (payResponse?.receiptAmount ?? 0) - (payResponse?.thirdPartReceiptAmount ?? 0);
                WriteInfo("Pay", $"PayStatus.Paid", msg);
                return Objects.PayStatus.Paid;
            }
            // The error message falls back to the server's message, then to the text for the
            // status number, and finally to a generic failure text when there is no response at
            // all.
            if (string.IsNullOrWhiteSpace(msg))
            {
                msg = payResponse?.message;
            }
            if (string.IsNullOrWhiteSpace(msg))
            {
                int? status = payResponse?.payStatus;
                if (status != null)
                {
                    msg = PayStatusHelper.GetMessageBy(status.Value);
                }
                else
                {
                    msg = LocalizeExtensions.Localize("支付失败！", "PeltaLin.PaymentModule");
                }
            }
            WriteInfo("Pay", $"PayStatus.Error({payResponse?.payStatus})", msg);
            return Objects.PayStatus.Error;
        }

        /// <summary>
        /// Asks the server for the order's current state and maps it the same way Pay does: 3 gives
        /// Paid, 2 gives Paying, timeouts and server errors give Timeout, and anything else gives
        /// Error.
        /// </summary>
        protected PayStatus Query(string localOrderNo, string paymentId, out WaitForUserPayingResponseModel queryResponse, out string msg, int? timeout = null)
        {
            Delegate payValidateCallback = null;
            queryResponse = null;
            msg = string.Empty;

            //获取结果状态
            UnifiedPaymentWaitForUserPayingRequestModel queryRequest = new UnifiedPaymentWaitForUserPayingRequestModel
            {
                localOrderNo = localOrderNo,
                paymethodCode = paymentCode
            };
            // As in Cancel, the PaymentId text is used only when no local order number is known.
            if (string.IsNullOrEmpty(queryRequest.localOrderNo))
            {
                queryRequest.paymentId = paymentId;
            }
            queryRequest.PaymentConfig = this.PaymentConfig;
            queryRequest.businessType = CurrentContext?.BusinessType;
            var service = ThirdPayServicesFactory.Create();
            WriteInfo("Query", "Call", string.Format("[{0}]", string.IsNullOrEmpty(localOrderNo) ? paymentId : localOrderNo));
            service.JavaUnifiedPaymentWaitForUserPaying(queryRequest, timeout ?? 5000, out queryResponse, out msg, ref payValidateCallback);

            if (PredefinedErrors.IsTimeOut(msg))
            {
                WriteInfo("Query", "TimeOut", string.Format("[{0}] {1}", (string.IsNullOrEmpty(localOrderNo) ? paymentId : localOrderNo) , msg));
                return Objects.PayStatus.Timeout;
            }
            if (PredefinedErrors.IsWebServerError(msg))
            {
                WriteInfo("Query", "ServerError", string.Format("[{0}] {1}", (string.IsNullOrEmpty(localOrderNo) ? paymentId : localOrderNo), msg));
                return Objects.PayStatus.Timeout;
            }
            if (queryResponse != null)
            {
                if (queryResponse.payStatus == 3)
                {
                    // The discount is worked out the same way as in Pay, so a later query replaces
                    // any amount Pay set.
                    this.PaymentDiscountAmount = (queryResponse?.receiptAmount ?? 0) - (queryResponse?.thirdPartReceiptAmount ?? 0);
                    WriteInfo("Query", $"PayStatus.Paid({queryResponse.payStatus})", string.Format("[{0}] {1}", (string.IsNullOrEmpty(localOrderNo) ? paymentId : localOrderNo), msg));
                    return Objects.PayStatus.Paid;
                }
                if (queryResponse.payStatus == 2)
                {
                    WriteInfo("Query", $"PayStatus.Paying({queryResponse.payStatus})", string.Format("[{0}] {1}", (string.IsNullOrEmpty(localOrderNo) ? paymentId : localOrderNo), msg));
                    return Objects.PayStatus.Paying;
                }
                // For any other status the server's message replaces whatever message the call
                // returned, and the status text is used if that message is blank.
                msg = queryResponse.message;
                if (string.IsNullOrWhiteSpace(msg))
                {
                    msg = PayStatusHelper.GetMessageBy(queryResponse.payStatus);
                }
                WriteInfo("Query", $"PayStatus.Error({queryResponse.payStatus})", string.Format("[{0}] {1}", (string.IsNullOrEmpty(localOrderNo) ? paymentId : localOrderNo), msg));
                return Objects.PayStatus.Error;
            }
            else
            {
                if (string.IsNullOrWhiteSpace(msg))
                {
                    msg = LocalizeExtensions.Localize("支付失败！", "PeltaLin.PaymentModule");
                }
            }
            WriteInfo("Query", "PayStatus.Error", string.Format("[{0}] {1}", (string.IsNullOrEmpty(localOrderNo) ? paymentId : localOrderNo), msg));
            return Objects.PayStatus.Error;
        }

        /// <summary>
        /// Wraps DoRefund(out msg) so exceptions become a progress message instead of escaping to
        /// the caller.
        /// </summary>
        public override bool DoRefund(Action<ProgressStep> checkProgressCallback)
        {
            string msg = string.Empty;
            bool success = false;
            try
            {
                success = DoRefund(out msg);
            }
            catch (Exception ex)
            {
                msg = string.Format(LocalizeExtensions.Localize("调用{0}支付方式时出错！信息：", "PeltaLin.PaymentModule"), PaymentName) + ex.Message;
            }
            if (!string.IsNullOrEmpty(msg) && checkProgressCallback != null)
            {
                checkProgressCallback(new ProgressStep
                {
                    IsSuccess = success,
                    Message = msg,
                    MessageSource = "DoRefundMessage",
                    Sender = this
                });
            }
            return success;
        }
        public virtual bool DoRefund(out string msg)
        {
            // The value 4000 is passed unchanged to both refund calls as their timeout argument.
            int notifyTimeOutSeconds = 4000;
            bool success = false;
            IThirdPayServices service = ThirdPayServicesFactory.Create();
            // The refund mode comes from the payment context, or from the refund context when no
            // payment context exists. A whole-order refund sends no amount or refundUid, while a
            // partial refund sends the absolute PayAmount, so a negative refund amount of -30 is
            // sent as 30.
            if ((CurrentContext?.PaymentRefundMode ?? RefundContext.PaymentRefundMode) == PaymentRefundMode.RefundOrder)
            {
                WriteInfo("Refund", "Call", string.Empty);
                success = service.JavaUnifiedPaymentRefundAll(new UnifiedPaymentRefundRequestModel
                {
                    paymentId = GetPaymentIdText(),
                    webOrderNo = WebOrderNo,
                    PaymentConfig = this.PaymentConfig,
                    localOrderNo = localOrderNoOfRefund,
                    paymethodCode = GetPaymentCode(),
                }, notifyTimeOutSeconds, out msg);
            }
            else
            {
                WriteInfo("Refund", "Call", string.Empty);
                success = service.JavaUnifiedPaymentRefund(new UnifiedPaymentRefundRequestModel
                {
                    refundUid = _refundUid,
                    paymentId = GetPaymentIdText(),
                    webOrderNo = WebOrderNo,
                    PaymentConfig = this.PaymentConfig,
                    localOrderNo = localOrderNoOfRefund,
                    totalAmount = Math.Abs(PayAmount),
                    paymethodCode = GetPaymentCode()
                }, notifyTimeOutSeconds, out msg);
            }
            // PayStatus is set from the refund result alone: Refunded on success, Error otherwise.
            if (success)
            {
                WriteInfo("Refund", "PayStatus.Refunded", string.Empty);
                PayStatus = Objects.PayStatus.Refunded;
            }
            else
            {
                WriteInfo("Refund", "PayStatus.Error", string.Empty);
                PayStatus = Objects.PayStatus.Error;
            }
            return success;
        }


        private void WriteInfo(string method, string description, string message)
        {
            string identification = null;
            // With no context at all, this instance is handling an abnormal-payment re-query, so
            // the ticket serial found there identifies the log line.
            if (CurrentContext == null && RefundContext == null)
            {
                identification = _ticketSn;
            }
            WriteInfo("JavaThirdPayPosScanCode", method, description, message, identification);
        }

        public string GetPaymentIdText()
        {
            // Non-positive ids, including the 0 set by the constructors, give an empty string,
            // which lets the order-number checks treat the id as absent.
            if (PaymentId <= 0)
            {
                return string.Empty;
            }
            return PaymentId.ToString();
        }
        /// <summary>
        /// Reads the online pay timeout from user config as seconds and returns milliseconds.
        /// Values of 3 or less, text that is not a number, and missing values all keep the 4000
        /// default. For example, "10" gives 10000 and "3" gives 4000.
        /// </summary>
        protected int GetPayTimeout()
        {
            IUserConfigRepository userConfigRepository = ObjectsContainer.GetObject<IUserConfigRepository>();
            int payTimeout = 4000;
            string value = userConfigRepository.GetValue(UserConfigKeys.PAYONLINETIMEOUT);
            int payTimeoutInSeconds = 0;
            if (!string.IsNullOrEmpty(value) && int.TryParse(value, out payTimeoutInSeconds) && payTimeoutInSeconds > 3)
            {
                payTimeout = payTimeoutInSeconds * 1000;
            }
            return payTimeout;
        }

        /// <summary>
        /// Extra parameters sent with the scan-pay request: the customer's phone and the order
        /// remark, each null when the context or customer is missing.
        /// </summary>
        protected virtual object GetExtParams()
        {
            return new
            {
                mobile = CurrentContext?.Customer?.Tel,
                remark = CurrentContext?.GetRemarkWithAdditionalRemark()
            };
        }
        /// <summary>
        /// Clears every stored response and the pay-action flag, so the next DoPay sends a new
        /// charge instead of polling the old one.
        /// </summary>
        public override void ResetPayStatus()
        {
            this.PayStatus = Objects.PayStatus.Normal;
            this.PayResult = null;
            this.QueryResult = null;
            this.CancelResult = null;
            this.HasPayAction = false;
            _lastPayStatus = null;
        }

        /// <summary>
        /// Tri-state result: true when the order is paid, false when the query reports failure,
        /// null when the outcome is still unknown (timeout, still paying, or nothing to look up
        /// by).
        /// </summary>
        public bool? QueryPayResult(out string msg)
        {
            msg = "";
            string localOrderNo = GetLocalOrderNo();
            // A lookup needs either a local order number or a PaymentId. Without both, there is
            // nothing to ask the server about.
            if (string.IsNullOrWhiteSpace(localOrderNo)
                && string.IsNullOrEmpty(GetPaymentIdText()))
            {
                msg = LocalizeExtensions.Localize("LocalOrderNo为空。", "PeltaLin.PaymentModule");
                return null;
            }
            WaitForUserPayingResponseModel WaitForUserPayingResponse;
            PayStatus = Query(localOrderNo, GetPaymentIdText(), out WaitForUserPayingResponse, out msg);
            WriteInfo("QueryPayResult", $"PayStatus({PayStatus})", string.Empty);
            if (PayStatus == Objects.PayStatus.Paid)
            {
                return true;
            }
            if (PayStatus == Objects.PayStatus.Timeout)
            {
                return null;
            }
            if (PayStatus == Objects.PayStatus.Paying)
            {
                msg = PayStatusHelper.GetMessageBy(2);
                return null;
            }
            return false;
        }

        string IAbnormalPayment.ErrorMessage => _payErrorMessage;
        bool? IAbnormalPayment.IsPaymentSuccess
        {
            get
            {
                // Unknown (null) when no charge was sent or no status number came back. Otherwise
                // status 3 means success, 2 means still pending, and any other number means
                // failure.
                if (HasPayAction && _lastPayStatus.HasValue)
                {
                    if (_lastPayStatus == 3)
                    {
                        return true;
                    }
                    else if (_lastPayStatus == 2)
                    {
                        return null;
                    }
                    else
                    {
                        return false;
                    }
                }
                return null;
            }
        }
        bool IAbnormalPayment.IsAbnormalPayment
        {
            get
            {
                // A payment is abnormal when a charge was sent but its success cannot be decided,
                // such as after a timeout or while the server still reports paying.
                bool? w = (this as IAbnormalPayment).IsPaymentSuccess;
                return HasPayAction && !w.HasValue;
            }
        }
        AbnormalTicketPayment IAbnormalPayment.GenerateAbnormalPaymentInfo()
        {
            // Both Uid and PaymentId take this payment's PaymentId. The local order number comes
            // from the query response first, then from the pay response.
            AbnormalTicketPayment abnormalTicketPayment = new AbnormalTicketPayment
            {
                Uid = PaymentId,
                TicketUid = CurrentContext?.OrderUId ?? 0,
                PayMethod = PaymentStringId,
                PayMethodCode = GetPaymentCode(),
                Amount = PayAmount,
                PaymentId = PaymentId,
                LocalOrderNo = QueryResult?.localOrderNo ?? PayResult?.localOrderNo,
                ErrorMessage = _payErrorMessage,
                PayStatus = (int)PayStatus,
                CreateTime = DateTime.Now,
                PaymentProcessBatchId = PaymentProcessBatchId
            };
            return abnormalTicketPayment;
        }
        /// <summary>
        /// Re-queries a recorded abnormal payment and, when the server reports it paid, builds the
        /// ticket payment for it. Returns null when the outcome is still unknown and false when the
        /// record does not match or the payment failed.
        /// </summary>
        bool? IAbnormalPayment.QueryPayResult(AbnormalTicketPayment abnormalTicketPayment, out TicketPayment ticketPayment, out string message)
        {
            message = string.Empty;
            ticketPayment = null;
            if (abnormalTicketPayment == null)
            {
                message = "abnormalTicketPayment null";
                return false;
            }
            // A record made by a different payment method is refused, so the query never runs with
            // the wrong method.
            if (abnormalTicketPayment.PayMethodCode != this.paymentCode)
            {
                message = string.Format(LocalizeExtensions.Localize("paymentCode异常：{0}!={1}", "PeltaLin.PaymentModule"), abnormalTicketPayment.PayMethodCode, paymentCode);
                return false;
            }
            var localOrderNo = abnormalTicketPayment.LocalOrderNo;
            var paymentId = abnormalTicketPayment.PaymentId;
            // A record with neither a local order number nor a PaymentId cannot be looked up, so
            // the result stays unknown.
            if (string.IsNullOrWhiteSpace(localOrderNo) && paymentId == 0)
            {
                message = LocalizeExtensions.Localize("LocalOrderNo为空。", "PeltaLin.PaymentModule");
                return null;
            }
            if (abnormalTicketPayment.TicketUid != 0)
            {
                // Looks up the ticket's serial number only so WriteInfo can tag the query logs for
                // this record.
                _ticketSn = ObjectsContainer.GetObject<ITicketRepository>().GetByTicketUid(abnormalTicketPayment.TicketUid)?.Sn;
            }
            WaitForUserPayingResponseModel responseModel = null;
            var payStatus = Query(localOrderNo, abnormalTicketPayment.PaymentId.ToString(), out responseModel, out message);
            if (payStatus == Objects.PayStatus.Paid)
            {
                // The discount found by the query is added to the one already stored on the
                // record, using the same receipt-minus-third-party difference as Pay.
                decimal changedAmount = (responseModel?.receiptAmount ?? 0) - (responseModel?.thirdPartReceiptAmount ?? 0);
                ticketPayment = ((IAbnormalPayment)this).GenerateTicketPaymentBy(abnormalTicketPayment);
                ticketPayment.PaymentDiscountAmount = abnormalTicketPayment.PaymentDiscountAmount + changedAmount;
                ticketPayment.externalOrderNo = responseModel?.externalOrderNo;
                ticketPayment.ticketCashCouponPayItems = responseModel?.voucherInfos?.Select(o => o.GetTicketCashCouponPayItem()).ToList();
                ticketPayment.localOrderNo = responseModel.localOrderNo;
                return true;
            }
            if (payStatus == Objects.PayStatus.Timeout)
            {
                return null;
            }
            if (payStatus == Objects.PayStatus.Paying)
            {
                message = PayStatusHelper.GetMessageBy(2);
                return null;
            }
            return false;
        }
        TicketPayment IAbnormalPayment.GenerateTicketPaymentBy(AbnormalTicketPayment abnormalTicketPayment)
        {
            // The record's amount is used both as the amount and as the received amount, and the
            // operate type 1 and zero change match BuildTicketPayment.
            return new TicketPayment
            {
                UId = Infrastructure.Data.UIdGenerator.CreateNew(),
                Amount = abnormalTicketPayment.Amount,
                PayMethod = abnormalTicketPayment.PayMethod,
                PayMethodCode = abnormalTicketPayment.PayMethodCode,
                PayMethodName = this.PaymentName,
                TicketUId = abnormalTicketPayment.TicketUid,
                ReceivedAmount = abnormalTicketPayment.Amount,
                OperateType = 1,
                Change = 0,
                PaymentId = abnormalTicketPayment.PaymentId,
                localOrderNo = abnormalTicketPayment.LocalOrderNo
            };
        }
        bool IPollingPayment.IsSupported => true;

        /// <summary>
        /// Prepares this instance to refund an existing order payment. The payment code must match,
        /// and the stored local order number is what GetLocalOrderNo returns later.
        /// </summary>
        public override bool LoadOrderPaymentInfo(OrderPayment orderPayment)
        {
            if (orderPayment == null)
            {
                return false;
            }
            if (orderPayment.PaymentCode != this.paymentCode)
            {
                return false;
            }
            // The refund limit is stored as a negative number. For example, a pay amount of 30 or
            // -30 gives a MaxRefundAmount of -30.
            MaxRefundAmount = -Math.Abs(orderPayment.PayAmount);
            PayAmount = orderPayment.PayAmount;
            PaymentId = orderPayment.PaymentId;
            localOrderNoOfRefund = orderPayment.LocalOrderNo;
            return true;
        }

        #region PayConfirmPasswordOrVerifyCode 验证密码或验证码

        /// <summary>
        /// 验证密码或验证码，判断是否通过密码或验证码验证
        /// </summary>
        /// <param name="posScanClientResult"></param>
        /// <param name="checkProgressCallback"></param>
        /// <param name="newPosScanClientResult"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        protected bool PayConfirmPasswordOrVerifyCode(UnifiedPaymentPosScanClientResponseModel posScanClientResult,
            Action<ProgressStep> checkProgressCallback,
            out UnifiedPaymentPosScanClientResponseModel newPosScanClientResult, out string msg)
        {
            newPosScanClientResult = posScanClientResult;
            msg = string.Empty;

            if (posScanClientResult == null || !posScanClientResult.needConfirm)
            {
                return true;
            }

            // Confirm type 1 means an SMS verification code, and any other value means a password.
            // The choice only changes the message text shown to the user.
            string confirmTypeDesp = posScanClientResult.confirmType == 1
                                        ? LocalizeExtensions.Localize("短信验证码", "PeltaLin.PaymentModule")
                                        : LocalizeExtensions.Localize("密码", "PeltaLin.PaymentModule");

            // Without a callback there is no way to ask the user, so confirmation fails at once.
            if (checkProgressCallback == null)
            {
                msg = confirmTypeDesp + LocalizeExtensions.Localize("验证请求失败！", "PeltaLin.PaymentModule");
                return false;
            }

            // Asks the user repeatedly through the callback, which returns the input in
            // step.Result. The loop ends on a successful confirmation or on empty input, and each
            // failed attempt shows its message before asking again.
            while (true)
            {
                ProgressStep step = new ProgressStep
                {
                    MessageSource = "DoPayRequestPasswordOrVerifyCode",
                    Sender = this,
                    CallBackState = posScanClientResult.confirmType
                };
                checkProgressCallback(step);
                string confirmContent = step.Result?.ToString();

                if (string.IsNullOrEmpty(confirmContent))
                {
                    break;
                }

                IThirdPayServices thirdPayService = ThirdPayServicesFactory.Create();
                UnifiedPaymentPosScanClientConfirmRequestModel js = new UnifiedPaymentPosScanClientConfirmRequestModel
                {
                    localOrderNo = posScanClientResult.localOrderNo,
                    confirmType = posScanClientResult.confirmType,
                    confirmContent = confirmContent
                };
                WriteInfo("Pay.Verify", "Call", string.Empty);
                // On success the confirmed response replaces the original, so Pay reads the status
                // from it.
                bool success = thirdPayService.JavaUnifiedPaymentConfirmPasswordOrVerifyCode(js, out msg, out newPosScanClientResult);

                if (success)
                {
                    return true;
                }

                if (string.IsNullOrEmpty(msg))
                {
                    msg = confirmTypeDesp + LocalizeExtensions.Localize("验证失败！", "PeltaLin.PaymentModule");
                }
                ProgressStep step1 = new ProgressStep { Message = msg };
                checkProgressCallback(step1);
            }

            // Reached only when the user enters nothing. The response is set to null, so Pay ends
            // with Error and this message.
            msg = LocalizeExtensions.Localize("未输入", "PeltaLin.PaymentModule") + confirmTypeDesp + LocalizeExtensions.Localize("验证失败！", "PeltaLin.PaymentModule");
            newPosScanClientResult = null;

            return false;
        }

        #endregion

        public long PaymentProcessBatchId { get; set; }

        void IBatchRefundable.SetPayStatus(Objects.PayStatus payStatus)
        {
            PayStatus = payStatus;
        }

        void IBatchRefundable.BatchRefund()
        {
            // Only a payment that never sent a charge is marked refunded here. One that did send a
            // charge keeps its status.
            if (!this.HasPayAction)
            {
                PayStatus = Objects.PayStatus.Refunded;
            }
        }

        OrderPayment IBatchRefundable.GetOrderPayment()
        {
            OrderPayment orderPayment = new OrderPayment
            {
                PaymentCode = this.paymentCode,
                PaymentId = this.PaymentId,
                LocalOrderNo = GetLocalOrderNo(),
                PayAmount = this.PayAmount
            };
            // Returns null when there is neither a PaymentId nor a local order number, since the
            // server would have no way to find the payment.
            if (orderPayment.PaymentId == 0 && string.IsNullOrWhiteSpace(orderPayment.LocalOrderNo))
            {
                return null;
            }
            return orderPayment;
        }
    }
}
