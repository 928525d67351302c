/*
 * Runs a payment where the till scans a code shown by the customer, through the third-party
 * payment service. SetScanCode stores the scanned code, then DoPay sends it by one of two routes.
 * The unified POS-scan call is used for recharging and most methods; a pay-online call is used for
 * certain payment codes and may ask for a password. Unlike the customer-scan flow, DoPay sets Paid
 * itself on success. The response received also decides later behaviour: GetPaymentCode can switch
 * to a server-returned code, which then steers refund routing and the password check. Cannel and
 * DoManualCompletion release a blocked call through the delegate the service assigned by ref.
 */
using System;
using System.Linq;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.Domain.Repositories;

namespace PeltaLin.PaymentModule.Implementations
{
    public class ThirdPayPosScanCode : RecordPayment, IScanCodeCallable
    { 
        public ThirdPayPosScanCode(int payCode, string paymentName, string paymentStringId) : base(payCode, paymentName, paymentStringId)
        {
            PayStatus = PayStatus.Paying;
        }

        /// <summary>
        /// Set through SetScanCode or directly, and sent as the code field by both pay routes.
        /// </summary>
        public string ScanCode { get; set; }
        /// <summary>
        /// Assigned by the service through the ref parameters of the pay-online and POS-scan calls.
        /// It is null until one of them has assigned it.
        /// </summary>
        Delegate cannelDelegate;
        /// <summary>
        /// Nonzero only after DoUnifiedPaymentPosScanClient, or while DoPaymentPayOnline's call is
        /// in progress. The pay-online route resets it to 0 afterwards.
        /// </summary>
        public long PaymentId { get; set; }

        private PaymentPayOnlineResponseModel PaymentPayOnlineResult { get; set; }
        private UnifiedPaymentPosScanClientResponseModel UnifiedPaymentPosScanClientResult { get; set; }
        private WaitForUserPayingResponseModel WaitForUserPayingResult { get; set; }
        private UnifiedPaymentCancelResponseModel UnifiedPaymentCancelResult { get; set; }

        /// <summary>
        /// 表示是否进行了手动取消
        /// </summary>
        public bool HasManualCancellation { get; set; }

        /// <summary>
        /// 表示是否进行了手动完成操作
        /// </summary>
        public bool HasManualCompletion { get; set; }


        public string ManualTransactionNo { get; set; }

        public string WebOrderNo { get; set; }

        /// <summary>
        /// When true, both DoPay and DoRefund take the unified route whatever the payment code is.
        /// </summary>
        public bool ForRecharging { get; set; }

        public override bool EnableCaculateAdditionalAmountOrDiscount()
        {
            return true;
        }

        /// <summary>
        /// No validation is done and the result is always true with an empty message.
        /// </summary>
        public bool SetScanCode(string code, out string msg)
        {
            msg = string.Empty;
            ScanCode = code;
            PayStatus = PayStatus.Paying;
            return true;
        }
        protected override TicketPayment BuildTicketPayment()
        {
            var tp = base.BuildTicketPayment();
            tp.OperateType = 1;
            tp.Change = 0;
            // The POS-scan response takes priority, and the pay-online response is the fallback.
            // Only one of them is filled by a given DoPay.
            tp.externalOrderNo = UnifiedPaymentPosScanClientResult?.externalOrderNo ?? PaymentPayOnlineResult?.externalOrderNo;
            tp.localOrderNo = UnifiedPaymentPosScanClientResult?.localOrderNo ?? PaymentPayOnlineResult?.localOrderNo;
            tp.PaymentId = PaymentId;
            return tp;
        }

        /// <summary>
        /// The server's paymentCode replaces the configured code only when the response has no
        /// paymentType. For example, configured code 3 with a response of paymentType "" and
        /// paymentCode 12 returns 12, so UsePayOnline becomes true for DoRefund.
        /// </summary>
        public override int GetPaymentCode()
        {
            if (UnifiedPaymentPosScanClientResult != null)
            {
                if (string.IsNullOrEmpty(UnifiedPaymentPosScanClientResult.paymentType) && UnifiedPaymentPosScanClientResult.paymentCode != null)
                {
                    return UnifiedPaymentPosScanClientResult.paymentCode.Value;
                }
            }
            return base.GetPaymentCode();
        }

        public override string PaymentStringId
        {
            get
            {
                if (UnifiedPaymentPosScanClientResult != null)
                {
                    if (string.IsNullOrEmpty(UnifiedPaymentPosScanClientResult.paymentType) && UnifiedPaymentPosScanClientResult.paymentCode != null)
                    {
                        // Given the condition, paymentType is empty or null here, so the configured
                        // base value is kept.
                        return base.PaymentStringId;
                    }
                }
                return base.PaymentStringId;
            }
            set
            {
                base.PaymentStringId=value;
            }
        }

        /// <summary>
        /// 取消支付并等待
        /// </summary>
        /// <param name="checkProgressCallback">阻塞等待时的进度检查回调，检查是否允许继续等待，默认允许</param>
        /// <returns>
        /// 结果分为四种，一种是正常中断（如等待支付时间太长，未超过最大支付时间但商户可主动中断，此时返回PayStatus.WaitingForPay）；一种是正常结束（如顾客付款，取消支付；
        /// 此时，如果PayStatus不是Error，则说明取消成功，如果PayStatus是Error，则说明取消失败）；一种是服务端确认支付并返回确认信息，此时支付成功；一种是服务端未确认或未返回信息，支付失败；
        /// </returns>
        public bool Cannel(Action<ProgressStep> checkProgressCallback)
        {
            // The flag is set before the service call, as in DoManualCompletion.
            HasManualCancellation = true;
            string msg;
            var timeout = GetPayTimeout();
            var result = UnifiedPaymentCancel(timeout, out msg);
            if (UnifiedPaymentCancelResult != null)
            {
                // Either the paid flag or payStatus 3 makes this branch treat the order as paid:
                // the status becomes Paid and the cancel is reported as failed.
                if (UnifiedPaymentCancelResult.paid || UnifiedPaymentCancelResult.payStatus == 3)
                {
                    msg = LocalizeExtensions.Localize("检测到已成功支付，不能取消支付！", "PeltaLin.PaymentModule");
                    PayStatus = PayStatus.Paid;
                    result = false;
                }
            }
            if (!string.IsNullOrEmpty(msg) && !result)
            {
                checkProgressCallback?.Invoke(new ProgressStep { IsSuccess = result, Message = msg, MessageSource = "CannelMessage", Sender = this });
            }
            // Status becomes Canceled before the blocked pay call is released. That way DoPay's
            // failure branch finds Canceled and does not set Error.
            if (result)
            {
                PayStatus = PayStatus.Canceled;
                cannelDelegate?.DynamicInvoke();
            }
            else if (PayStatus != PayStatus.Paid)
            {
                PayStatus = PayStatus.Paying;
            }

            return result;
        }

        public bool DoManualCompletion(ManualCompletionInformation info, Action<ProgressStep> checkProgressCallback)
        {
            HasManualCompletion = true;
            ManualTransactionNo = info?.TransactionNo;
            if (!string.IsNullOrEmpty(ManualTransactionNo))
            {
                CurrentContext.AppendPaymentRemarkToTicket( string.Format(LocalizeExtensions.Localize("“{0}”支付操作已被强制完成，交易号：{1}", "PeltaLin.PaymentModule"),PaymentName, info?.TransactionNo));
            }
            else
            {
                CurrentContext.AppendPaymentRemarkToTicket(string.Format(LocalizeExtensions.Localize("“{0}”支付操作已被强制完成。", "PeltaLin.PaymentModule"), PaymentName));
            }
            // The status is set before the release, so DoPay's guard keeps ManualCompleted when
            // its released call returns false.
            PayStatus = PayStatus.ManualCompleted;
            cannelDelegate?.DynamicInvoke();
            return true;
        }

        /// <summary>
        /// 收款操作是否提交到上游
        /// </summary>
        public bool HasPayAction { get; private set; }

        public override bool DoPay(Action<ProgressStep> checkProgressCallback)
        {
            bool result = false;
            string msg;
            try
            {
                var context = CurrentContext;
                if (context == null)
                {
                    msg = LocalizeExtensions.Localize("支付上下文为空，无法完成支付！", "PeltaLin.PaymentModule");
                }
                else
                {
                    // Set before the request and the timeout lookup, so it stays true even if
                    // either of them throws.
                    HasPayAction = true;
                    PayStatus = PayStatus.Paying;
                    var timeout = GetPayTimeout();
                    // Recharging always goes through the unified call. Otherwise the pay-online
                    // call is used for the payment codes in UsePayOnline, and the unified call for
                    // all others.
                    if (ForRecharging)
                    {
                        result = DoUnifiedPaymentPosScanClient(timeout, out msg);
                    }
                    else if (UsePayOnline())
                    {
                        result = DoPaymentPayOnline(timeout, out msg, checkProgressCallback);
                    }
                    else
                    {
                        result = DoUnifiedPaymentPosScanClient(timeout, out msg);
                    }
                    // A failed call keeps any final status that Cannel or DoManualCompletion set
                    // meanwhile. Otherwise it becomes Error. If an exception escapes, PayStatus
                    // keeps its last value.
                    if (result)
                    {
                        PayStatus = PayStatus.Paid;
                    }
                    else if (PayStatus != PayStatus.Canceled && PayStatus != PayStatus.ManualCompleted && PayStatus != PayStatus.Paid)
                    {
                        PayStatus = PayStatus.Error;
                    }
                }
            }
            catch (Exception ex)
            {
                msg = string.Format(LocalizeExtensions.Localize("调用{0}支付方式时出错！信息：", "PeltaLin.PaymentModule"), PaymentName)+ex.Message;
            }
            // Messages equal to the fixed manual-cancellation text are not reported. Every other
            // non-empty message is passed on with the result.
            if (!string.IsNullOrEmpty(msg)&&msg!= "请求已被手动取消！")
            {
                checkProgressCallback?.Invoke(new ProgressStep { IsSuccess = result, Message = msg, MessageSource = "DoPayMessage", Sender =this });
            }
            return result;
        }

        public override bool DoRefund(Action<ProgressStep> checkProgressCallback)
        {
            string msg;
            bool result = false;
            try
            {
                var context = CurrentContext;
                if (context == null)
                {
                    msg = LocalizeExtensions.Localize("支付上下文为空，无法完成支付！", "PeltaLin.PaymentModule");
                }
                else
                {
                    result = DoRefund(out msg);
                }

            }
            catch (Exception ex)
            {
                msg = string.Format(LocalizeExtensions.Localize("调用{0}支付方式时出错！信息：", "PeltaLin.PaymentModule"), PaymentName) + ex.Message;
            }
            if (!string.IsNullOrEmpty(msg))
            {
                checkProgressCallback?.Invoke(new ProgressStep { IsSuccess = result, Message = msg, MessageSource = "DoRefundMessage", Sender = this });
            }
            return result;
        }

        public bool DoRefund(out string msg)
        {
            var timeout = GetPayTimeout();
            var service = ThirdPayServicesFactory.Create();
            bool result = false;
            // The branch order matches DoPay: recharging first, then the pay-online codes, then
            // the codes in UseNetworkOrderPayment, then the default unified refund. GetPaymentCode
            // may already reflect the code returned by the server.
            if (ForRecharging)
            {
                result = service.UnifiedPaymentRefund(new UnifiedPaymentRefundRequestModel
                {
                    paymentId = GetPaymentIdText(),
                    webOrderNo = WebOrderNo,
                    totalAmount = PayAmount
                }, timeout, out msg);
            }
            else if (UsePayOnline())
            {
                result = service.PaymentRefund(new PaymentRefundRequestModel
                {
                    paymethodCode = GetPaymentCode(),
                    cashierUid = Cashier.Current.UId,
                    totalAmount = PayAmount,
                    ticketUid = CurrentContext.OrderUId,
                    webOrderNo = WebOrderNo,
                }, timeout, out msg);
            }
            else if (UseNetworkOrderPayment())
            {
                // For codes 8 and 17, the WebOrderNo itself is sent as the paymentId and no
                // webOrderNo field is set.
                result = service.UnifiedPaymentRefund(new UnifiedPaymentRefundRequestModel
                {
                    paymentId = WebOrderNo,
                    totalAmount = PayAmount
                }, timeout, out msg);
            }
            else
            {
                result = service.UnifiedPaymentRefund(new UnifiedPaymentRefundRequestModel
                {
                    paymentId = GetPaymentIdText(),
                    webOrderNo = WebOrderNo,
                    totalAmount = PayAmount
                }, timeout, out msg);
            }
            if (result)
            {
                PayStatus = PayStatus.Refunded;
            }
            else
            {
                PayStatus = PayStatus.Error;
            }
            return result;
        }
        /// <summary>
        /// Confirms a password for the current ticket under GetPaymentCode. It is called by
        /// DoPaymentPayOnline when the server answers REQUIREPASSWORD.
        /// </summary>
        public bool PasswordConfirm(string password, out string msg)
        {
            var timeout = GetPayTimeout();
            var result = ThirdPayServicesFactory.Create().PasswordConfirm(new PaymentPasswordConfirmRequestModel
            {
                paymentPassword = password,
                paymethodCode = GetPaymentCode(),
                ticketUid = CurrentContext.OrderUId
            }, timeout, out msg);
            return result;
        }
        /// <summary>
        /// The config value is in seconds and must exceed 3 to be used. For example, "15" gives
        /// 15000 ms, and "2" or unparsable text keeps 8000 ms.
        /// </summary>
        private int GetPayTimeout()
        {
            IUserConfigRepository userConfigRepository = ObjectsContainer.GetObject<IUserConfigRepository>(false);
            int timeout = 8000;
            var timeoutValue = userConfigRepository.GetValue(UserConfigKeys.PAYONLINETIMEOUT);
            int timeoutValueInteger = 0;
            if (!string.IsNullOrEmpty(timeoutValue) && int.TryParse(timeoutValue, out timeoutValueInteger))
            {
                if (timeoutValueInteger > 3)
                {
                    timeout = timeoutValueInteger * 1000;
                }
            }

            return timeout;
        }

        private bool UsePayOnline()
        {
            // Uses the possibly server-adjusted code from GetPaymentCode, so the answer can change
            // once a POS-scan response is cached.
            return new int[] { 11, 12, 13, 25 }.Contains(GetPaymentCode());
        }

        private bool UseNetworkOrderPayment()
        {
            return new int[] { 8, 17 }.Contains(GetPaymentCode());
        }

        private bool DoPaymentPayOnline(int timeout, out string msg, Action<ProgressStep> checkProgressCallback)
        {
            PaymentPayOnlineRequestModel paymentPayOnlineModel = new PaymentPayOnlineRequestModel();
            paymentPayOnlineModel.code = ScanCode;
            // The id lives only for the duration of the call. It is reset to 0 afterwards, so a
            // later cancel falls back to the order UId.
            PaymentId = PeltaLin.Infrastructure.Data.UIdGenerator.CreateNew();
            paymentPayOnlineModel.ticketUid = CurrentContext.OrderUId;
            paymentPayOnlineModel.cashierUid = Cashier.Current.UId;
            paymentPayOnlineModel.customerUid = CurrentContext.Customer?.UId;
            paymentPayOnlineModel.totalAmount = PayAmountWithAdditionalAmountOrDiscount;
            paymentPayOnlineModel.paymethodCode = GetPaymentCode();
            paymentPayOnlineModel.products = CurrentContext.ProductsForPaymentPlatform;
            paymentPayOnlineModel.promotionComboGroupInfos = CurrentContext.PackageForPaymentPlatform;
            var payService = ThirdPayServicesFactory.Create();
            PaymentPayOnlineResponseModel response = null;
            var result = payService.PaymentPayOnline(paymentPayOnlineModel, timeout, out msg, ref cannelDelegate, out response);
            PaymentPayOnlineResult = response;
            PaymentId = 0;
            // On REQUIREPASSWORD the callback receives a DoPayRequestPassword step and is expected
            // to put the password in step.Result. A non-empty password that PasswordConfirm
            // accepts turns the result into success, and msg becomes PasswordConfirm's message. A
            // missing password leaves the service's result unchanged.
            if (PaymentPayOnlineResult != null && PaymentPayOnlineResult.errorCode == "REQUIREPASSWORD")
            {
                var step = new ProgressStep { IsSuccess = result, Message = msg, MessageSource = "DoPayRequestPassword", Sender = this };
                checkProgressCallback?.Invoke(step);
                var password = step.Result?.ToString();
                if (!string.IsNullOrEmpty(password))
                {
                    if (PasswordConfirm(password, out msg))
                    {
                        result = true;
                    }
                }
            }
            return result;
        }

        public string GetPaymentIdText()
        {
            if (PaymentId <= 0)
            {
                return string.Empty;
            }
            return PaymentId.ToString();
        }



        private bool DoUnifiedPaymentPosScanClient(int timeout, out string msg)
        {
            UnifiedPaymentPosScanClientRequestModel model = new UnifiedPaymentPosScanClientRequestModel();
            model.code = ScanCode;
            model.businessType = CurrentContext.BusinessType;
            model.extraData = CurrentContext.ExtraData;
            // The new id is kept after the call, so cancel and refund use it afterwards.
            PaymentId = PeltaLin.Infrastructure.Data.UIdGenerator.CreateNew();
            model.paymentId = GetPaymentIdText();
            model.customerUid = CurrentContext.Customer?.UId;
            model.paymethod = this.PaymentStringId;
            model.paymethodCode = GetPaymentCode();
            model.totalAmount = PayAmountWithAdditionalAmountOrDiscount;
            model.cashierNumber = Cashier.Current.JobNumber;
            model.products = CurrentContext.ProductsForPaymentPlatform;
            model.promotionComboGroupInfos = CurrentContext.PackageForPaymentPlatform;
            UnifiedPaymentPosScanClientResponseModel response = null;
            var result = ThirdPayServicesFactory.Create().UnifiedPaymentPosScanClient(model, timeout, out response, out msg, ref cannelDelegate);
            UnifiedPaymentPosScanClientResult = response;
            return result;
        }

        private bool UnifiedPaymentCancel(int timeout, out string msg)
        {
            var cancelModel = new UnifiedPaymentCancelRequestModel();
            // With no PaymentId, which is the case after the pay-online route resets it, the order
            // UId is sent as the paymentId instead.
            if (PaymentId <= 0)
            {
                cancelModel.paymentId = CurrentContext.OrderUId.ToString();
            }
            else
            {
                cancelModel.paymentId = PaymentId.ToString();
            }
            cancelModel.businessType = CurrentContext.BusinessType;
            UnifiedPaymentCancelResponseModel response;
            int errorCode;
            // The error code is read but not used. Only the boolean, the response and the message
            // matter to Cannel.
            var result = ThirdPayServicesFactory.Create().UnifiedPaymentCancel(cancelModel, timeout, out errorCode, out response, out msg);
            UnifiedPaymentCancelResult = response;
            return result;
        }

        public override void ResetPayStatus()
        {
            // Only the status and HasPayAction are reset. ScanCode, PaymentId and the cached
            // responses are kept.
            PayStatus = PayStatus.Normal;
            HasPayAction = false;
        }

    }
}
