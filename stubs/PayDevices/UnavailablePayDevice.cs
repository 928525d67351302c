// Stand-in for the device framework's pay devices that no part holds (the bank card readers the 银联 payment
// asks for, Remote2, UnionPay and UnionPayYL3110, the UnionPay prepaid and industry cards, 通联, 嘉利, 盛思达,
// the campus card ...): the terminals and their vendor libraries cannot be had. The payment module maps it
// under each device type no class serves, so the payment list can be built: the terminal is never enabled
// (its payment says the device is not available) and a call reports that it is not available.
namespace PeltaLin.POSExternalDeviceServiceFramework.PayDevices
{
    public class UnavailablePayDevice : IPayDevice
    {
        private const string NotAvailable = "支付设备不可用";

        public bool Enable
        {
            get { return false; }
        }

        public bool CallDevice(PayDeviceRequest request, out PayDeviceResult result)
        {
            result = new PayDeviceResult { Message = NotAvailable };
            return false;
        }
    }
}
