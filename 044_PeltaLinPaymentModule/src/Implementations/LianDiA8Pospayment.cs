/*
 * Builds the request sent to the local payment device and stamps it with this payment's code. For
 * a refund, void or cancel, it also copies the identifiers of the previous device result onto the
 * request, so the reversal can refer to the original transaction.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.POSExternalDeviceServiceFramework.PayDevices;
using System;

namespace PeltaLin.PaymentModule.Implementations
{
    class LianDiA8PosPayment : LocalDevicePay
    {
        public const string DeviceType = "LD_A8";

        public LianDiA8PosPayment(PayDeviceType deviceType, int payCode, string paymentName, string paymentStringId) : base(deviceType, payCode, paymentName, paymentStringId)
        {

        }

        protected override PayDeviceRequest CreateRequest(TransactionType transactionType)
        {
            var request = base.CreateRequest(transactionType);
            request.PayCode = paymentCode.ToString();

            // Only reversal-type transactions carry the previous transaction's identifiers; a sale
            // request keeps the base values.
            if (transactionType == TransactionType.Refund || transactionType == TransactionType.Void || transactionType == TransactionType.Cancel)
            {
                // With no earlier device result, the reversal fields stay as the base request set
                // them.
                if (DevicePayResult != null)
                {
                    request.InvoiceNumber = DevicePayResult.InvoiceNumber;
                    request.AuthorizationNumber = DevicePayResult.AuthorizationNumber;
                    // The previous trace number is filled from the result's CertificateNumber.
                    request.OldTraceNo = DevicePayResult.CertificateNumber;
                    request.BatchNumber = DevicePayResult.BatchNumber;
                    request.OldDate = DevicePayResult.TradingDate;
                    request.OldRefNo = DevicePayResult.TradingRefNumber;
                    request.MerchantTradeNumber = DevicePayResult.MerchantTradeNumber;
                }    
            }

            return request;
        }
    }
}
