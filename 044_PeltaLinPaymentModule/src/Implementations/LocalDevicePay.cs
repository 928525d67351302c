/*
 * Pays through a local card or pay device that is looked up by device type in ObjectsContainer,
 * and records each device result against the order. DoPay sends a Consumption request and saves
 * the returned PayDeviceResult to IUnionPayResultRepository. It then sets PayStatus to Paid or
 * Error. DoRefund sends a Cancel request built by the same CreateRequest. The running flag, set
 * only while DoPay is inside its try block, tells Cannel whether it can stop the payment itself.
 * OKCashierScanCodePayment reuses the scan-code base class and adjusts the pay code and success
 * remark for its device.
 */
using System;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.POSExternalDeviceServiceFramework.PayDevices;
using PeltaLin.POSExternalDeviceServiceFramework.PayDevices.UnionPayDevices;

namespace PeltaLin.PaymentModule.Implementations
{
    public partial class LocalDevicePay : RecordPayment, IPaymentCallable
    {
        /// <summary>
        /// Resolved by the second constructor from the key "PayDevice" plus the device type. The
        /// first constructor leaves it unset, so Premise, DoPay, Cannel and DoRefund return false
        /// until something assigns it.
        /// </summary>
        protected IPayDevice payDevice;

        protected PayDeviceType payDeviceType;

        public LocalDevicePay(int payCode, string paymentName, string paymentStringId)
            : base(payCode, paymentName, paymentStringId)
        {
        }

        public LocalDevicePay(PayDeviceType deviceType, int payCode, string paymentName, string paymentStringId)
            : base(payCode, paymentName, paymentStringId)
        {
            payDevice = ObjectsContainer.GetObject<IPayDevice>("PayDevice" + deviceType, false);
            payDeviceType = deviceType;
            // The payment starts as Paying as soon as a device type is given, before any device
            // call.
            PayStatus = PayStatus.Paying;
        }

        /// <summary>
        /// Set by DoPay and cleared only by ResetPayStatus.
        /// </summary>
        public bool HasPayAction { get; private set; }

        /// <summary>
        /// While DoPay is still running, the cancel is refused and HasManualCancellation is set.
        /// The cashier must then cancel on the device itself. Otherwise the status becomes Canceled
        /// without contacting the device. An unavailable device always gives false.
        /// </summary>
        public virtual bool Cannel(Action<ProgressStep> checkProgressCallback)
        {
            if (payDevice != null && payDevice.Enable)
            {
                if (running)
                {
                    HasManualCancellation = true;
                    if (checkProgressCallback != null)
                    {
                        checkProgressCallback(new ProgressStep { Message = this.Localize("无法完成取消，请先前往支付设备上操作取消！"), IsSuccess = false, MessageSource = "CannelMessage", Sender = this });
                    }

                    return false;
                }

                PayStatus = PayStatus.Canceled;
                return true;
            }

            return false;
        }

        private bool running = false;

        public override bool Premise(out string msg)
        {
            // Evaluates to true when the device is disabled, so a missing or disabled device fails
            // Premise with the localized message.
            if (payDevice == null || !payDevice.Enable == true)
            {
                msg = this.Localize("Key_当前设备或者支付接口不可用", "当前支付设备或者接口不可用，请检查！");
                return false;
            }

            msg = string.Empty;
            return true;
        }

        protected PayDeviceResult DevicePayResult { set; get; }

        public bool HasManualCompletion { private set; get; }

        public string ManualTransactionNo { private set; get; }

        public bool HasManualCancellation { private set; get; }

        /// <summary>
        /// Returns false without touching PayStatus when the device is unavailable. The finally
        /// block clears running even if CallDevice or the repository throws, so Cannel is not left
        /// blocked.
        /// </summary>
        public override bool DoPay(Action<ProgressStep> checkProgressCallback)
        {
            if (payDevice != null && payDevice.Enable == true)
            {
                try
                {
                    running = true;

                    this.PayStatus = PayStatus.Paying;
                    HasPayAction = true;
                    PayDeviceResult payResult;
                    var flag = payDevice.CallDevice(CreateRequest(TransactionType.Consumption), out payResult);
                    // A progress message is sent only for a failed call that carries a non-empty
                    // device message. A success is reported through the ticket remark instead.
                    if (!string.IsNullOrEmpty(payResult?.Message) && flag == false && checkProgressCallback != null)
                    {
                        checkProgressCallback(new ProgressStep { Message = payResult.Message, IsSuccess = flag, MessageSource = "DoPayMessage", Sender = this });
                    }

                    // The result is stored before the status is set, so BuildTicketPayment can
                    // attach it to the ticket payment.
                    DevicePayResult = payResult;
                    if (DevicePayResult != null)
                    {
                        var repository = ObjectsContainer.GetObject<IUnionPayResultRepository>(false);
                        // Tags the saved result with the current order and ticket payment. Without
                        // these tags the repository row could not be matched back to this payment.
                        DevicePayResult.OrderUId = CurrentContext.OrderUId.ToString();
                        DevicePayResult.TicketPaymentUid = TicketPaymentId;
                        repository.Add(DevicePayResult);

                        if (flag)
                        {
                            CurrentContext.AppendPaymentRemarkToTicket(string.Format(this.Localize("{0}交易单号{1}，金额：{2}"), this.PaymentName, DevicePayResult.CertificateNumber, DevicePayResult.Amount));
                        }
                    }

                    if (!flag)
                    {
                        this.PayStatus = PayStatus.Error;
                    }
                    else
                    {
                        this.PayStatus = PayStatus.Paid;
                    }

                    return flag;
                }
                finally
                {
                    running = false;
                }
            }

            return false;
        }

        public override bool EnableCaculateAdditionalAmountOrDiscount()
        {
            return true;
        }

        protected override TicketPayment BuildTicketPayment()
        {
            var result = base.BuildTicketPayment();
            result.PayDeviceResult = DevicePayResult;
            return result;
        }

        /// <summary>
        /// Builds the same request for both Consumption and Cancel, and only TransactionType
        /// differs. The settings fall back to empty strings. The amount includes any additional
        /// amount or discount.
        /// </summary>
        protected virtual PayDeviceRequest CreateRequest(TransactionType transactionType)
        {
            var systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>(false);

            return new PayDeviceRequest
            {
                PosId = systemSettingRepository.GetValue(SystemSettingKey.社区能效中心PAD设备ID, ""),
                OperId = systemSettingRepository.GetValue(SystemSettingKey.社区能效中心员工, ""),
                Amount = this.PayAmountWithAdditionalAmountOrDiscount,
                Entry = PayDeviceEntryType.Manual,
                OldDate = "",
                OldRefNo = "",
                OldTraceNo = "",
                QRCCode = "",
                TicketUId = CurrentContext.OrderUId.ToString(),
                TransactionType = transactionType,
                PayCode = ""
            };
        }

        /// <summary>
        /// 后退款
        /// </summary>
        public virtual bool DoRefund(out string msg)
        {
            // The device message is passed out even on success. Only the Action overload filters
            // it down to failures.
            if (payDevice != null && payDevice.Enable == true)
            {
                PayDeviceResult payResult;
                var flag = payDevice.CallDevice(CreateRequest(TransactionType.Cancel), out payResult);
                msg = payResult?.Message;
                if (flag)
                {
                    PayStatus = PayStatus.Refunded;
                    return flag;
                }

                PayStatus = PayStatus.Error;
                return flag;
            }

            msg = string.Empty;
            return false;
        }

        public override bool DoRefund(Action<ProgressStep> checkProgressCallback)
        {
            string msg;
            var flag = DoRefund(out msg);
            if (string.IsNullOrEmpty(msg) == false && flag == false && checkProgressCallback != null)
            {
                checkProgressCallback(new ProgressStep { Message = msg, IsSuccess = flag, MessageSource = "DoRefundMessage", Sender = this });
            }

            return flag;
        }

        public override void ResetPayStatus()
        {
            this.PayStatus = PayStatus.Normal;
            HasPayAction = false;
        }

        /// <summary>
        /// Always returns true. It records the transaction number from info, which may be null, and
        /// picks the remark with or without a number. The status is left as Paying, not Paid.
        /// </summary>
        public bool DoManualCompletion(ManualCompletionInformation info, Action<ProgressStep> checkProgressCallback)
        {
            HasManualCompletion = true;
            ManualTransactionNo = info?.TransactionNo;

            if (!string.IsNullOrEmpty(ManualTransactionNo))
            {
                CurrentContext.AppendPaymentRemarkToTicket(string.Format(this.Localize("“{0}”支付操作已被强制完成，交易号：{1}"), PaymentName, info?.TransactionNo));
            }
            else
            {
                CurrentContext.AppendPaymentRemarkToTicket(string.Format(this.Localize("“{0}”支付操作已被强制完成。"), PaymentName));
            }

            this.PayStatus = PayStatus.Paying;
            return true;
        }
    }

    /// <summary>
    /// Polling support is switched off for this device by passing false to the base constructor.
    /// </summary>
    public class OKCashierScanCodePayment : LocalScanCodeRecordPayment
    {
        public const string DeviceType = "OK_CASHIER";

        public OKCashierScanCodePayment(int payCode, string paymentName, string paymentStringId)
            : base(PayDeviceType.OK_CASHIER, payCode, paymentName, paymentStringId, false)
        {
        }

        /// <summary>
        /// A Cancel or Void request reuses the payment mode from the earlier device result, so the
        /// reversal names the same payment mode. A Consumption request uses the base value, which
        /// is empty.
        /// </summary>
        protected override string GetLocalPayCode(TransactionType transactionType)
        {
            if (transactionType == TransactionType.Cancel || transactionType == TransactionType.Void)
            {
                return DevicePayResult?.PaymentMode ?? string.Empty;
            }

            return base.GetLocalPayCode(transactionType);
        }

        /// <summary>
        /// Called only after a successful device call. The helper may rename the payment, and it
        /// also extracts a certificate number. That number is copied into OKPayInfo when the
        /// context is a PaymentCaculateContext. A blank remark falls back to the base format.
        /// </summary>
        protected override string GetPaySuccessRemark(PayDeviceResult payResult)
        {
            var paymentName = OKCashierRefundRemarkHelper.GetPaymentName(payResult);
            if (!string.IsNullOrWhiteSpace(paymentName))
            {
                PaymentName = paymentName;
            }

            string certificateNumber;
            var remark = OKCashierRefundRemarkHelper.BuildRemark(payResult, out certificateNumber);
            if (CurrentContext is Domain.Objects.PaymentCaculateContext paymentCaculateContext)
            {
                paymentCaculateContext.OKPayInfo = new OKPayInfo
                {
                    CertificateNumber = certificateNumber
                };
            }

            return string.IsNullOrWhiteSpace(remark) ? base.GetPaySuccessRemark(payResult) : remark;
        }
    }
}
