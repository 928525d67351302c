// Stand-in for the OK收银台 payment terminal driver (PeltaLin.POSExternalDeviceServiceFramework.PayDevices
// .UnionPayDevices.OKCashierPayDevice), held in no part: the terminal and its vendor library cannot be
// had. It holds only the members the ticket module's device refunds call: the terminal is never
// enabled and a call reports that it is not available.
namespace PeltaLin.POSExternalDeviceServiceFramework.PayDevices.UnionPayDevices
{
    public class OKCashierPayDevice : IPayDevice
    {
        private const string NotAvailable = "OK收银台设备不可用";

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
