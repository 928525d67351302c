/*
 * Drives a local payment device with a previously scanned code. SetScanCode stores the code and
 * marks the payment as Paying. CreateRequest copies the code into QRCCode, which stays null unless
 * SetScanCode runs first.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.POSExternalDeviceServiceFramework.PayDevices;

namespace PeltaLin.PaymentModule.Implementations
{
    public class JiaLiPayment : LocalDevicePay, IScanCodeCallable
    {
        public JiaLiPayment(PayDeviceType deviceType, int payCode, string paymentName, string paymentStringId) 
            : base(deviceType, payCode, paymentName, paymentStringId) { }

        private string ScanCode { get; set; }

        public bool SetScanCode(string code, out string msg)
        {
            this.ScanCode = code;
            msg = string.Empty;
            this.PayStatus = PayStatus.Paying;
            return true;
        }
        protected override PayDeviceRequest CreateRequest(TransactionType transactionType)
        {
            PayDeviceRequest request = base.CreateRequest(transactionType);
            // Only the ITEk838PayDevice type receives this fixed PayCode; every other device type
            // gets an empty string.
            request.PayCode = payDeviceType == PayDeviceType.ITEk838PayDevice ? "007" : "";
            request.QRCCode = ScanCode;
            return request;
        }
    }
}
