/*
 * Request model carrying a device's uid, serial number and name as public fields.
 */
namespace PeltaLin.Domain.Objects
{
    public class SaveDeviceSnAndNameRequestModel : BaseApiModel
    {
        public string deviceUid;
        public string deviceSn;
        public string deviceName;
    }
}
