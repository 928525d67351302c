/*
 * Cancels and refunds ticket payments on local payment devices, returning a device result and a
 * message.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.POSExternalDeviceServiceFramework.PayDevices;

namespace PeltaLin.Domain.Services
{
    public interface ILocalPayDeviceService
    {
        /// <summary>
        /// Tells whether a payment code belongs to a local device.
        /// </summary>
        bool IsPayDevice(int paymentCode);

        /// <summary>
        /// The result is a nullable bool, with a PayDeviceResult and a message given out.
        /// </summary>
        bool? Cancel(TicketPayment ticketPayment, out PayDeviceResult payDeviceResult, out string message);

        /// <summary>
        /// Full refund; the overload below takes an amount for partial refunds.
        /// </summary>
        bool? Refund(TicketPayment ticketPayment, out PayDeviceResult payDeviceResult, out string message);

        /// <summary>
        /// 有些支付设备支持部分退款
        /// </summary>
        /// <param name="ticketPayment"></param>
        /// <param name="amount"></param>
        /// <param name="payDeviceResult"></param>
        /// <param name="message"></param>
        /// <returns>是否支持退款</returns>
        bool? Refund(TicketPayment ticketPayment, decimal amount, out PayDeviceResult payDeviceResult, out string message);
    }
}
