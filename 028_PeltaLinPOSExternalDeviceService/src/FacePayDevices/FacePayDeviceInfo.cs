/*
 * Reply to the raw-data command, adding the SDK's RawData string.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.FacePayDevices
{
    public class FacePayDeviceInfo : WechatFacePayDeviceResult
    {
        public string RawData { set; get; }
    }
}
