/*
 * Payments made through a local pay device. JiaLiPayment keeps the last scanned code and adds it
 * to each device request, with a fixed pay code only for the Jiali device type. LDE520PosPayment
 * fixes the device type, pay code and name.
 */
using PeltaLin.POSExternalDeviceServiceFramework.PayDevices;
using static PeltaLin.LocalizeExtensions;

namespace PeltaLin.Domain.Services.Implementations
{
    public class JiaLiPayment : LocalDevicePay,IScanCodeCallable
    {
        public JiaLiPayment(PayDeviceType deviceType, int payCode, string paymentName, string paymentStringId)
            : base(deviceType, payCode, paymentName, paymentStringId)
        {
         
        }

        private string ScanCode { get; set; }
        /// <summary>
        /// Accepts any code, null included, and always succeeds; the code is only used when the
        /// next request is built.
        /// </summary>
        public bool SetScanCode(string code, out string msg)
        {
            ScanCode = code;
            msg = string.Empty;
            return true;
        }

        protected override PayDeviceRequest CreateRequest(TransactionType transactionType)
        {
            var request = base.CreateRequest(transactionType);
            // Other device types get an empty pay code.
            request.PayCode = payDeviceType == PayDeviceType.Jiali? "007" : "";
            request.QRCCode = ScanCode;
            return request;
        }
    }

    public class LDE520PosPayment : LocalDevicePay
    {
        public LDE520PosPayment()
            : base(PayDeviceType.LDE520DeviceCall, -1141, Localize("Key_三方支付", "Full", defaultText: "三方支付"), "三方支付")
        {
        }
    }
}
