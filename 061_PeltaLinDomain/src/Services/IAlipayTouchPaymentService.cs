/*
 * Declares the Alipay Touch payment device service: configuration and support checks, reading a
 * scan code by touch for a pay amount in several checkout modes, paying and paid state changes,
 * stopping, and binding or reading the device serial number.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
    public interface IAlipayTouchPaymentService : IBaseServices
    {
        void Init();

        AlipayTouchPaymentConfig GetConfig();

        /// <summary>
        /// 检查当前支持支付宝Touch付
        /// </summary>
        bool IsTouchPayEnabled();

        bool IsTouchPaymentSupported(IPayment payment);

        bool GetScanCodeByTouch(decimal payAmount, bool useCustomerPay, out AlipayTouchPaymentResult alipayTouchPaymentResult, out string message);
        bool GetScanCodeInQuickCashier(decimal payAmount, out string message);

        bool GetScanCodeForFastPay(decimal payAmount, out string message);

        void StopTouchPayAsync();
        void SetPaying();
        void SetPaid();

        /// <summary>
        /// Returns a nullable bool, so null must be handled as a third outcome.
        /// </summary>
        bool? BindingDevice(string sn, out string message);

        /// <summary>Binds the device, waiting at most <paramref name="timeout"/> ms for the server.</summary>
        bool? BindingDevice(string sn, out string message, int timeout);

        bool GetDeviceSN(out string sn, out string message);
        /// <summary>
        /// uploadLog is the only difference from the overload above.
        /// </summary>
        bool GetDeviceSN(bool uploadLog, out string sn, out string message);
    }
}
