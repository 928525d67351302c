// Stand-in for the Alipay "touch" (碰一下) NFC device SDK (PeltaLin.POSExternalDeviceServiceFramework
// .PayDevices.ABCPService), held in no part: the device and its vendor library cannot be had. It holds
// only the members the till calls (the Domain's AlipayTouchPaymentService and the payment module's device
// service): no SDK is installed (ExistSKD is false), no device answers, and every read or pay call fails
// with the message that the device is not available.
namespace PeltaLin.POSExternalDeviceServiceFramework.PayDevices
{
    public class ABCPService
    {
        private const string NotAvailable = "支付宝碰一下设备不可用";

        public ABCPService(string applicationId, string version, string securityKey)
        {
        }

        /// <summary>Whether the device SDK is installed on this machine.</summary>
        public static bool ExistSKD()
        {
            return false;
        }

        public void Init()
        {
        }

        public bool StartNFCPay(decimal payAmount, string outTradeNo, ref string barCode, ref string message)
        {
            barCode = string.Empty;
            message = NotAvailable;
            return false;
        }

        public bool StartFastNFCPay(decimal payAmount, string outTradeNo, out string barCode, out string message)
        {
            barCode = string.Empty;
            message = NotAvailable;
            return false;
        }

        public bool StartNFCCustomerPay(CustomerPayReqeust request, ref string alipayUId, ref string barCode, ref string message)
        {
            alipayUId = string.Empty;
            barCode = string.Empty;
            message = NotAvailable;
            return false;
        }

        public bool StartFastNFCCustomerPay(decimal payAmount, CustomerPayReqeust request, out string barCode, out string message)
        {
            barCode = string.Empty;
            message = NotAvailable;
            return false;
        }

        public bool StopNFCPay(ref string message)
        {
            return true;
        }

        public bool StopNFCCustomerPay(ref string message)
        {
            return true;
        }

        public bool StartNFCCustomer(int userId, string appId, string merId, string templateId, out string alipayUId, out string cardCode, out string message)
        {
            alipayUId = string.Empty;
            cardCode = string.Empty;
            message = NotAvailable;
            return false;
        }

        public bool StopNFCCustomer(ref string message)
        {
            return true;
        }

        public bool GetDeviceSN(bool uploadLog, out string sn, out string message)
        {
            sn = string.Empty;
            message = NotAvailable;
            return false;
        }

        /// <summary>The member (NFC card) pay request of the device.</summary>
        public class CustomerPayReqeust
        {
            public string appId { get; set; }
            public string providerId { get; set; }
            public string templateId { get; set; }
            public int userId { get; set; }
        }
    }
}
