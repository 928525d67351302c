/*
 * Sends cancel and refund requests for a ticket payment to a local payment terminal. Cancel and
 * Refund both take the stored device result for the payment, require its RetCode to be "00", map
 * the payment method code to a device config, pick a device factory by the lower-cased device type
 * and call the device. They return null when no device path applies (no payment, no stored result,
 * no config, unknown or disabled device), false when it applies but fails (with a message) and
 * true on success. The device's own request factory is used when it has one; otherwise the request
 * is built from the stored result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.POSExternalDeviceServiceFramework.PayDevices.UnionPayDevices;
using PeltaLin.POSExternalDeviceServiceFramework.PayDevices;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Core;
using PeltaLin.Infrastructure;
using PeltaLin.Domain.Repositories;

namespace PeltaLin.TicketModule.Models
{
    class LocalPayDeviceService : ILocalPayDeviceService
    {
        /// <summary>
        /// Keys are lower-cased to match the lower-cased device type read from config, so the
        /// configured type's case does not matter. Each value is a factory that creates a new
        /// device on every call.
        /// </summary>
        private Dictionary<string, Func<IPayDevice>> PayDevices = new Dictionary<string, Func<IPayDevice>>()
        {
            {"LD_AxPOS_A8S".ToLower(),()=>new LANDIAxPOSA8SDevice()},
            {"OK_CASHIER".ToLower(),()=>new OKCashierPayDevice()},
        };
        /// <summary>
        /// Resolved once per instance, when the field is initialised, under the name "NEWPAY3.0".
        /// </summary>
        private IPaymentServices _paymentService = InstanceFactory.Current.GetInstance<IPaymentServices>("NEWPAY3.0");
        public LocalPayDeviceService()
        {
        }

        /// <summary>
        /// True when any POS device config has this payMethodCode. A code with no config gives
        /// false.
        /// </summary>
        public bool IsPayDevice(int paymentCode)
        {
            return _paymentService.GetPOSDeviceConfigs().FirstOrDefault(o => o.payMethodCode == paymentCode) != null;
        }

        /// <summary>
        /// 撤销付款
        /// </summary>
        public bool? Cancel(TicketPayment ticketPayment, out PayDeviceResult payDeviceResult, out string message)
        {
            payDeviceResult = null;
            message = string.Empty;
            // A null payment gives null with an empty message, the same result as a payment that
            // has no device.
            if (ticketPayment == null)
            {
                return null;
            }

            // Loads every device result stored for the ticket and picks the one for this payment
            // by payment UId. A null list is treated as no match.
            var unionPayResults = ObjectsContainer.GetObject<IUnionPayResultRepository>(false).GetPayDeviceResults(ticketPayment.TicketUId);
            var oldPayDeviceResult = unionPayResults?.FirstOrDefault(o => o.TicketPaymentUid == ticketPayment.UId);
            if (oldPayDeviceResult == null)
            {
                return null;
            }

            // A stored result whose RetCode is not "00" gives false with a message instead of
            // null, so the caller sees a failure rather than "not a device payment".
            if (oldPayDeviceResult.RetCode != "00")
            {
                message = LocalizeExtensions.Localize("未查询到付款记录！不支持退款！");
                return false;
            }

            var posDeviceConfig = _paymentService.GetPOSDeviceConfigs().FirstOrDefault(o => o.payMethodCode == ticketPayment.PayMethodCode);
            if (posDeviceConfig == null)
            {
                return null;
            }

            // A null device type becomes empty and, like a type missing from PayDevices, gives
            // null.
            string deviceType = (posDeviceConfig.GetDeviceType() ?? string.Empty).ToLower();
            if (string.IsNullOrEmpty(deviceType) || !PayDevices.ContainsKey(deviceType))
            {
                return null;
            }

            var payDevice = PayDevices[deviceType]();
            if (!payDevice.Enable)
            {
                return null;
            }

            // When the device does not implement IPayDeviceRequestFactory, a
            // PreAuthorizationCancel request is built from the stored result.
            var cancelRequest = (payDevice as IPayDeviceRequestFactory)?.CreateCancelRequest(oldPayDeviceResult) ?? CreatePayDeviceRequestBy(TransactionType.PreAuthorizationCancel, oldPayDeviceResult);
            if (!payDevice.CallDevice(cancelRequest, out payDeviceResult))
            {
                // Uses the device's message when it has text, otherwise a generic localized
                // failure text.
                message = string.IsNullOrWhiteSpace(payDeviceResult.Message) ? LocalizeExtensions.Localize("退款失败！") : payDeviceResult.Message;
                return false;
            }

            return true;
        }

        public bool? Refund(TicketPayment ticketPayment, out PayDeviceResult payDeviceResult, out string message)
        {
            // Asks to refund the payment's full Amount. The other overload still caps it at the
            // stored paid amount.
            return this.Refund(ticketPayment, ticketPayment.Amount, out payDeviceResult, out message);
        }

        public bool? Refund(TicketPayment ticketPayment, decimal amount, out PayDeviceResult payDeviceResult, out string message)
        {
            payDeviceResult = null;
            message = string.Empty;
            if (ticketPayment == null)
            {
                return null;
            }

            //加载指定小票uid的交易数据
            var unionPayResults = ObjectsContainer.GetObject<IUnionPayResultRepository>(false).GetPayDeviceResults(ticketPayment.TicketUId);
            var oldPayDeviceResult = unionPayResults?.FirstOrDefault(o => o.TicketPaymentUid == ticketPayment.UId);
            if (oldPayDeviceResult == null)
            {
                return null;
            }

            if (oldPayDeviceResult.RetCode != "00")
            {
                message = LocalizeExtensions.Localize("未查询到付款记录！不支持退款！");
                return false;
            }

            // The stored Amount string must parse as a decimal, because it caps the refund.
            // Unparseable text gives false with the raw value in the message.
            decimal maxAmount = 0;
            if (!decimal.TryParse(oldPayDeviceResult.Amount, out maxAmount))
            {
                message = string.Format(LocalizeExtensions.Localize("支付金额不正确：{0}"), oldPayDeviceResult.Amount);
                return false;
            }

            var posDeviceConfig = _paymentService.GetPOSDeviceConfigs().FirstOrDefault(o => o.payMethodCode == ticketPayment.PayMethodCode);
            if (posDeviceConfig == null)
            {
                return null;
            }

            string deviceType = (posDeviceConfig.GetDeviceType() ?? string.Empty).ToLower();
            if (string.IsNullOrEmpty(deviceType) || !PayDevices.ContainsKey(deviceType))
            {
                return null;
            }

            var payDevice = PayDevices[deviceType]();
            if (!payDevice.Enable)
            {
                return null;
            }

            // When the device does not implement IPayDeviceRequestFactory, a Refund request is
            // built from the stored result.
            var request = (payDevice as IPayDeviceRequestFactory)?.CreateRefundRequest(oldPayDeviceResult) ?? CreatePayDeviceRequestBy(TransactionType.Refund, oldPayDeviceResult);

            // Replaces any amount the factory set with the lesser of the requested and the
            // original paid amount. For example, 120 requested against a stored "100.00" sends
            // 100, while 30 requested sends 30.
            request.Amount = Math.Min(amount, maxAmount);
            if (!payDevice.CallDevice(request, out payDeviceResult))
            {
                message = string.IsNullOrWhiteSpace(payDeviceResult.Message) ? LocalizeExtensions.Localize("退款失败！") : payDeviceResult.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds a request that points the terminal at an earlier transaction. It returns null
        /// when the stored Amount is not a decimal. POS and operator IDs come from system settings
        /// with an empty default. The original date, reference, authorization, batch, invoice and
        /// merchant trade numbers, currency and payment mode are copied from the stored result.
        /// </summary>
        private PayDeviceRequest CreatePayDeviceRequestBy(TransactionType transactionType, PayDeviceResult payDeviceResult)
        {
            decimal amount = 0;
            if (!decimal.TryParse(payDeviceResult.Amount, out amount))
            {
                return null;
            }

            var settingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
            return new PayDeviceRequest()
            {
                PosId = settingRepository.GetValue(SystemSettingKey.UnionPayPosIdSetting, ""),
                OperId = settingRepository.GetValue(SystemSettingKey.UnionPayOperIdSetting, ""),

                TransactionType = transactionType,
                Amount = amount,
                OldDate = payDeviceResult.TradingDate,
                OldRefNo = payDeviceResult.TradingRefNumber,

                AuthorizationNumber = payDeviceResult.AuthorizationNumber,
                BatchNumber = payDeviceResult.BatchNumber,
                InvoiceNumber = payDeviceResult.InvoiceNumber,
                MerchantTradeNumber = payDeviceResult.MerchantTradeNumber,

                Currency = payDeviceResult.Currency,
                PaymentMode = payDeviceResult.PaymentMode,
            };
        }
    }
}
