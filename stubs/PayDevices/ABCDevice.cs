// Stand-in for the Agricultural Bank (农行) POS terminal driver (PeltaLin.POSExternalDeviceServiceFramework
// .PayDevices.UnionPayDevices.ABCDevice), held in no part: the terminal and its vendor library cannot be
// had. It holds only the members the ticket module's device refunds call: the terminal is never
// present and a call reports that it is not available.
namespace PeltaLin.POSExternalDeviceServiceFramework.PayDevices.UnionPayDevices
{
    public class ABCDevice : IPayDevice
    {
        private const string NotAvailable = "农行POS设备不可用";

        public static bool IsExist
        {
            get { return false; }
        }

        public bool Enable
        {
            get { return IsExist; }
        }

        public bool CallDevice(PayDeviceRequest request, out PayDeviceResult result)
        {
            result = new PayDeviceResult { Message = NotAvailable };
            return false;
        }
    }
}
