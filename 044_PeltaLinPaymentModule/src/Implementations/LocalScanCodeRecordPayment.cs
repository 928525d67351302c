/*
 * Runs a scan-code payment on a local pay device found in ObjectsContainer under "PayDevice" plus
 * the device type. SetScanCode stores the scanned code and makes a new PaymentId. DoPay then sends
 * a Consumption request whose merchant trade number is that id. The returned PayDeviceResult is
 * kept in DevicePayResult and saved to IUnionPayResultRepository. Cannel, DoRefund and
 * QueryPayResult work from that stored result: reversals copy its original trace, reference and
 * date into Void or Cancel requests. QueryPayResult falls back to the repository when nothing is
 * held in memory. BuildTicketPayment copies the PaymentId, the merchant trade number and the
 * device references onto the ticket payment.
 */
using System;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.POSExternalDeviceServiceFramework.PayDevices;

namespace PeltaLin.PaymentModule.Implementations
{
    public class LocalScanCodeRecordPayment : RecordPayment, IScanCodeCallable, IPaymentCallable, IPayResultQueryable, IPollingPayment, IPaymentConfirmable
    {
        protected readonly PayDeviceType payDeviceType;
        protected IPayDevice payDevice;
        /// <summary>
        /// Fixed at construction and exposed only through IPollingPayment.IsSupported.
        /// </summary>
        private readonly bool _isPollingSupported;
        /// <summary>
        /// True only while DoPay is inside its try block. Cannel uses it to choose between a local
        /// cancel and a device Void.
        /// </summary>
        private bool _running;
        /// <summary>
        /// Readable by subclasses, for example to reuse the payment mode, but replaced only here:
        /// by SetScanCode, DoPay, QueryPayResult and ResetPayStatus.
        /// </summary>
        protected PayDeviceResult DevicePayResult
        {
            get;
            private set;
        }

        private string _scanCode = string.Empty;

        public LocalScanCodeRecordPayment(PayDeviceType deviceType, int payCode, string paymentName, string paymentStringId, bool isPollingSupported = false)
            : base(payCode, paymentName, paymentStringId)
        {
            payDeviceType = deviceType;
            payDevice = ObjectsContainer.GetObject<IPayDevice>("PayDevice" + deviceType, false);
            _isPollingSupported = isPollingSupported;
            this.PayStatus = PayStatus.Normal;
        }

        public string ScanCode { get { return _scanCode; } }

        public long PaymentId { get; private set; }

        public bool HasPayAction { get; private set; }

        public override bool Premise(out string msg)
        {
            if (payDevice != null && payDevice.Enable)
            {
                msg = string.Empty;
                return true;
            }

            msg = this.Localize("Key_当前设备或者支付接口不可用", "当前支付设备或者接口不可用，请检查！");
            return false;
        }

        /// <summary>
        /// Every new scan gets a new PaymentId and drops the previous device result, so a rescan
        /// after a failed attempt sends a different merchant trade number.
        /// </summary>
        public virtual bool SetScanCode(string code, out string msg)
        {
            msg = string.Empty;
            // Trims the code, and a null code becomes empty. DoPay then rejects an empty code.
            _scanCode = (code ?? string.Empty).Trim();
            PaymentId = UIdGenerator.CreateNew();
            DevicePayResult = null;
            return true;
        }

        /// <summary>
        /// Checks run in this order: device available, then scan code present. Each failure sets
        /// Error and reports before any device call is made.
        /// </summary>
        public override bool DoPay(Action<ProgressStep> checkProgressCallback)
        {
            if (payDevice == null || !payDevice.Enable)
            {
                PayStatus = PayStatus.Error;
                if (checkProgressCallback != null)
                {
                    checkProgressCallback(new ProgressStep { IsSuccess = false, Message = this.Localize("Key_当前设备或者支付接口不可用", "当前支付设备或者接口不可用，请检查！"), MessageSource = "DoPayMessage", Sender = this });
                }
                return false;
            }

            if (string.IsNullOrWhiteSpace(_scanCode))
            {
                PayStatus = PayStatus.Error;
                if (checkProgressCallback != null)
                {
                    checkProgressCallback(new ProgressStep { IsSuccess = false, Message = this.Localize("请先扫描付款码"), MessageSource = "DoPayMessage", Sender = this });
                }
                return false;
            }

            _running = true;
            HasPayAction = true;
            // GetMerchantTradeNumber returns an empty string for a PaymentId of zero or less. This
            // guard makes sure the request carries a number.
            if (PaymentId <= 0)
            {
                PaymentId = UIdGenerator.CreateNew();
            }
            PayStatus = PayStatus.Paying;

            try
            {
                PayDeviceResult payResult;
                var success = payDevice.CallDevice(CreateRequest(TransactionType.Consumption), out payResult);
                // Kept before saving and before setting the status, so a later Cannel, DoRefund or
                // QueryPayResult can build its request from this result even if the save throws.
                DevicePayResult = payResult;
                try
                {
                    SavePayDeviceResult(payResult, success);
                }
                catch (Exception)
                {
                    // A failed save does not undo a charge the device has taken: the payment
                    // still counts as paid, and only a failed attempt passes the error on.
                    if (!success)
                    {
                        throw;
                    }
                }

                if (success)
                {
                    PayStatus = PayStatus.Paid;
                    return true;
                }

                PayStatus = PayStatus.Error;
                if (checkProgressCallback != null)
                {
                    checkProgressCallback(new ProgressStep { IsSuccess = false, Message = GetPayResultMessage(payResult, this.Localize("支付失败")), MessageSource = "DoPayMessage", Sender = this });
                }
                return false;
            }
            catch (Exception ex)
            {
                PayStatus = PayStatus.Error;
                if (checkProgressCallback != null)
                {
                    checkProgressCallback(new ProgressStep { IsSuccess = false, Message = string.Format("{0}：{1}", this.Localize("调用本地支付设备异常"), ex.Message), MessageSource = "DoPayMessage", Sender = this });
                }
                return false;
            }
            finally
            {
                _running = false;
            }
        }

        /// <summary>
        /// Decides in order. An unavailable device gives false. With no pay action, the payment is
        /// canceled locally. A paid payment cannot be canceled. A payment not currently running is
        /// canceled locally. Only a payment still running sends a Void request to the device.
        /// </summary>
        public virtual bool Cannel(Action<ProgressStep> checkProgressCallback)
        {
            if (payDevice == null || !payDevice.Enable)
            {
                return false;
            }

            if (!HasPayAction)
            {
                PayStatus = PayStatus.Canceled;
                return true;
            }

            if (PayStatus == PayStatus.Paid)
            {
                if (checkProgressCallback != null)
                {
                    checkProgressCallback(new ProgressStep { IsSuccess = false, Message = this.Localize("支付已成功，无法取消"), MessageSource = "CannelMessage", Sender = this });
                }
                return false;
            }

            if (!_running)
            {
                PayStatus = PayStatus.Canceled;
                return true;
            }

            PayDeviceResult payResult;
            if (payDevice.CallDevice(CreateRequest(TransactionType.Void), out payResult))
            {
                PayStatus = PayStatus.Canceled;
                return true;
            }

            PayStatus = PayStatus.Error;
            if (checkProgressCallback != null)
            {
                checkProgressCallback(new ProgressStep { IsSuccess = false, Message = GetPayResultMessage(payResult, this.Localize("取消失败")), MessageSource = "CannelMessage", Sender = this });
            }
            return false;
        }

        public override bool DoRefund(Action<ProgressStep> checkProgressCallback)
        {
            string msg;
            var result = DoRefund(out msg);
            if (!result && !string.IsNullOrWhiteSpace(msg) && checkProgressCallback != null)
            {
                checkProgressCallback(new ProgressStep { IsSuccess = false, Message = msg, MessageSource = "DoRefundMessage", Sender = this });
            }
            return result;
        }

        /// <summary>
        /// msg stays empty when the device is unavailable, so the Action overload reports nothing
        /// in that case. A failed Cancel sets Error and uses the device message, or "退款失败" when
        /// there is none.
        /// </summary>
        public virtual bool DoRefund(out string msg)
        {
            msg = string.Empty;
            if (payDevice == null || !payDevice.Enable)
            {
                return false;
            }

            PayDeviceResult payResult;
            if (payDevice.CallDevice(CreateRequest(TransactionType.Cancel), out payResult))
            {
                PayStatus = PayStatus.Refunded;
                return true;
            }

            PayStatus = PayStatus.Error;
            msg = GetPayResultMessage(payResult, this.Localize("退款失败"));
            return false;
        }

        /// <summary>
        /// Only allowed after DoPay has started. The transaction number comes from info, else from
        /// the merchant trade number. For example, with info null and PaymentId 123 and no stored
        /// result, the remark uses "123". An empty TransactionNo in info is used as given, which
        /// produces the remark without a number. The status stays Paying.
        /// </summary>
        public bool DoManualCompletion(ManualCompletionInformation info, Action<ProgressStep> checkProgressCallback)
        {
            if (!HasPayAction)
            {
                PayStatus = PayStatus.Error;
                if (checkProgressCallback != null)
                {
                    checkProgressCallback(new ProgressStep { IsSuccess = false, Message = this.Localize("支付尚未发起，无法强制完成"), MessageSource = "DoManualCompletionMessage", Sender = this });
                }
                return false;
            }

            var transactionNo = info?.TransactionNo ?? GetMerchantTradeNumber() ?? string.Empty;
            if (!string.IsNullOrEmpty(transactionNo))
            {
                CurrentContext?.AppendPaymentRemarkToTicket(string.Format(this.Localize("“{0}”支付操作已被强制完成，交易号：{1}"), PaymentName, transactionNo));
            }
            else
            {
                CurrentContext?.AppendPaymentRemarkToTicket(string.Format(this.Localize("“{0}”支付操作已被强制完成。"), PaymentName));
            }

            PayStatus = PayStatus.Paying;
            return true;
        }

        protected override TicketPayment BuildTicketPayment()
        {
            var ticketPayment = base.BuildTicketPayment();
            ticketPayment.PaymentId = PaymentId;
            // The local order number is the merchant trade number sent to the device, and the
            // external order number is the device's reference number.
            ticketPayment.localOrderNo = GetMerchantTradeNumber();
            ticketPayment.externalOrderNo = DevicePayResult?.TradingRefNumber;
            ticketPayment.PayDeviceResult = DevicePayResult;
            return ticketPayment;
        }

        /// <summary>
        /// Clears the device result and the flags, but keeps ScanCode and PaymentId. A retry
        /// without a new SetScanCode therefore sends the same merchant trade number.
        /// </summary>
        public override void ResetPayStatus()
        {
            PayStatus = PayStatus.Normal;
            HasPayAction = false;
            DevicePayResult = null;
            _running = false;
        }

        /// <summary>
        /// Returns three states: null when no result is found, true when RetCode trimmed equals
        /// "00" ignoring case (for example " 00 "), and false otherwise, with Error status and a
        /// message.
        /// </summary>
        public bool? QueryPayResult(out string msg)
        {
            msg = string.Empty;
            var payResult = DevicePayResult ?? GetPayDeviceResult();
            if (payResult == null)
            {
                msg = this.Localize("未查询到支付结果");
                return null;
            }

            // The found result is cached, so later reversals use its original references.
            DevicePayResult = payResult;
            if (string.Equals((payResult.RetCode ?? string.Empty).Trim(), "00", StringComparison.OrdinalIgnoreCase))
            {
                PayStatus = PayStatus.Paid;
                return true;
            }

            PayStatus = PayStatus.Error;
            msg = GetPayResultMessage(payResult, this.Localize("支付失败"));
            return false;
        }

        protected virtual PayDeviceRequest CreateRequest(TransactionType transactionType)
        {
            var systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
            // A Consumption charges the amount with additional amount or discount. Cancel and Void
            // send the absolute PayAmount, so a PayAmount of -50 is sent as 50.
            var amount = PayAmountWithAdditionalAmountOrDiscount;
            if (transactionType == TransactionType.Cancel || transactionType == TransactionType.Void)
            {
                amount = Math.Abs(PayAmount);
            }

            var request = new PayDeviceRequest
            {
                PosId = systemSettingRepository.GetValue(SystemSettingKey.社区能效中心PAD设备ID, PosClientContext.DeviceId),
                OperId = systemSettingRepository.GetValue(SystemSettingKey.社区能效中心员工, Cashier.Current.JobNumber),
                Amount = amount,
                Entry = PayDeviceEntryType.Manual,
                TicketUId = (CurrentContext?.OrderUId ?? ((IOrderInfo)RefundContext)?.OrderUId ?? 0).ToString(),
                TransactionType = transactionType,
                QRCCode = transactionType == TransactionType.Consumption ? _scanCode : string.Empty,
                PayCode = GetLocalPayCode(transactionType),
                MerchantTradeNumber = GetMerchantTradeNumber(),
                Currency = DevicePayResult?.Currency,
                PaymentMode = DevicePayResult?.PaymentMode,
                TransTicketNo = DevicePayResult?.TransTicketNo,
                AuthorizationNumber = DevicePayResult?.AuthorizationNumber,
                BatchNumber = DevicePayResult?.BatchNumber,
                InvoiceNumber = DevicePayResult?.InvoiceNumber,
                OldTraceNo = DevicePayResult?.CertificateNumber,
                OldRefNo = DevicePayResult?.TradingRefNumber,
                OldDate = DevicePayResult?.TradingDate,
            };

            // When the device gave no trading date, the saved CreateDate is used in yyyyMMddHHmmss
            // form. For example, 2 March 14:05:09 gives a string ending in "0302140509".
            if (string.IsNullOrWhiteSpace(request.OldDate) && DevicePayResult != null && DevicePayResult.CreateDate > DateTime.MinValue)
            {
                request.OldDate = DevicePayResult.CreateDate.ToString("yyyyMMddHHmmss");
            }

            return request;
        }

        protected virtual string GetLocalPayCode(TransactionType transactionType)
        {
            return string.Empty;
        }

        /// <summary>
        /// Prefers the number the device returned. Otherwise it uses PaymentId as text, or an empty
        /// string when PaymentId is zero or less.
        /// </summary>
        protected virtual string GetMerchantTradeNumber()
        {
            if (!string.IsNullOrWhiteSpace(DevicePayResult?.MerchantTradeNumber))
            {
                return DevicePayResult.MerchantTradeNumber;
            }

            if (PaymentId <= 0)
            {
                return string.Empty;
            }

            return PaymentId.ToString();
        }

        private void SavePayDeviceResult(PayDeviceResult payResult, bool isSuccess)
        {
            // A missing result is neither saved nor remarked, and DoPay then reports the fallback
            // failure text.
            if (payResult == null)
            {
                return;
            }

            // Stamps results that came back without a creation date, so the newest-first lookup in
            // GetPayDeviceResult can order them.
            if (payResult.CreateDate <= DateTime.MinValue)
            {
                payResult.CreateDate = DateTime.Now;
            }

            payResult.OrderUId = (CurrentContext?.OrderUId ?? ((IOrderInfo)RefundContext)?.OrderUId ?? 0).ToString();
            payResult.TicketPaymentUid = TicketPaymentId;
            if (string.IsNullOrWhiteSpace(payResult.MerchantTradeNumber))
            {
                payResult.MerchantTradeNumber = GetMerchantTradeNumber();
            }

            ObjectsContainer.GetObject<IUnionPayResultRepository>(false).Add(payResult);

            // The ticket remark is added only for successful calls, through the overridable
            // GetPaySuccessRemark. A blank remark is skipped.
            if (isSuccess)
            {
                var remark = GetPaySuccessRemark(payResult);
                if (!string.IsNullOrWhiteSpace(remark))
                {
                    CurrentContext?.AppendPaymentRemarkToTicket(remark);
                }
            }
        }

        protected virtual string GetPaySuccessRemark(PayDeviceResult payResult)
        {
            return string.Format(this.Localize("{0}交易单号{1}，金额：{2}"), PaymentName, payResult.CertificateNumber, payResult.Amount);
        }

        private PayDeviceResult GetPayDeviceResult()
        {
            var orderUid = CurrentContext?.OrderUId ?? ((IOrderInfo)RefundContext)?.OrderUId ?? 0;
            // With no current or refund order there is no key to query the repository by.
            if (orderUid <= 0)
            {
                return null;
            }

            var payResults = ObjectsContainer.GetObject<IUnionPayResultRepository>(false).GetPayDeviceResults(orderUid) ?? Enumerable.Empty<PayDeviceResult>();
            // First looks for the result tied to this ticket payment, then takes the newest result
            // of the order that carries this payment's merchant trade number.
            var result = payResults.FirstOrDefault(o => o.TicketPaymentUid == TicketPaymentId);
            if (result != null)
            {
                return result;
            }

            var merchantTradeNumber = GetMerchantTradeNumber();
            // Without a merchant trade number the second search cannot run, so no result is
            // returned.
            if (string.IsNullOrEmpty(merchantTradeNumber))
            {
                return null;
            }

            return payResults.Where(o => o.MerchantTradeNumber == merchantTradeNumber).OrderByDescending(o => o.CreateDate).FirstOrDefault();
        }

        /// <summary>
        /// Whitespace-only device messages count as missing and give way to the localized fallback.
        /// </summary>
        private static string GetPayResultMessage(PayDeviceResult payResult, string fallback)
        {
            if (!string.IsNullOrWhiteSpace(payResult?.Message))
            {
                return payResult.Message;
            }

            return fallback;
        }

        bool IPollingPayment.IsSupported
        {
            get
            {
                return _isPollingSupported;
            }
        }

        /// <summary>
        /// Confirmation is always offered for this payment type, whatever the polling setting.
        /// </summary>
        bool IPaymentConfirmable.IsSupported
        {
            get
            {
                return true;
            }
        }
    }
}
