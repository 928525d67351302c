/*
 * Immutable description of one payment that can be refunded: its name and code, the amount still
 * refundable, whether the refund goes through the server, the pay method type and an optional
 * device result. Every value is fixed in the constructor and exposed read-only.
 */
using PeltaLin.POSExternalDeviceServiceFramework.PayDevices;

namespace PeltaLin.Domain.Objects
{
    public class RefundablePayment
    {
        /// <summary>
        /// payDeviceResult is optional and is left null when the caller does not pass one.
        /// </summary>
        public RefundablePayment(string paymentName, int paymentCode, decimal refundableAmount, bool refundByServer, int payMethodType, PayDeviceResult payDeviceResult = null)
        {
            PaymentName = paymentName;
            PaymentCode = paymentCode;
            RefundableAmount = refundableAmount;
            RefundByServer = refundByServer;
            PayDeviceResult = payDeviceResult;
            PayMethodType = payMethodType;
        }

        public PayDeviceResult PayDeviceResult { get; }

        public string PaymentName { get; }

        public int PaymentCode { get; }

        public decimal RefundableAmount { get; }

        public bool RefundByServer { get; }

        public int PayMethodType { get; }
    }
}
