using System.Text;
using PeltaLin.POSExternalDeviceServiceFramework.PayDevices;

namespace PeltaLin.PaymentModule.Implementations
{
    /// <summary>
    /// The ticket remark and payment name of a payment made on the OK cashier scan device
    /// (OKCashierScanCodePayment). Held in no part: written from its caller. The device reports the
    /// channel it took the money through (PaymentMode) and the trade's certificate number, which the
    /// ticket prints as a bar code (OKPayInfo) and a refund sends back.
    /// </summary>
    public static class OKCashierRefundRemarkHelper
    {
        /// <summary>The channel the device reports; empty keeps the configured payment name.</summary>
        public static string GetPaymentName(PayDeviceResult payResult)
        {
            return string.IsNullOrWhiteSpace(payResult?.PaymentMode) ? null : payResult.PaymentMode.Trim();
        }

        /// <summary>The remark of the ticket: channel, certificate number, reference number and amount.</summary>
        public static string BuildRemark(PayDeviceResult payResult, out string certificateNumber)
        {
            certificateNumber = payResult?.CertificateNumber;
            if (payResult == null || string.IsNullOrWhiteSpace(certificateNumber))
            {
                return null;
            }

            var remark = new StringBuilder();
            if (!string.IsNullOrWhiteSpace(payResult.PaymentMode))
            {
                remark.Append(payResult.PaymentMode.Trim());
            }
            remark.Append("交易单号").Append(certificateNumber);
            if (!string.IsNullOrWhiteSpace(payResult.TradingRefNumber))
            {
                remark.Append("，参考号：").Append(payResult.TradingRefNumber);
            }
            remark.Append("，金额：").Append(payResult.Amount);
            return remark.ToString();
        }
    }
}
