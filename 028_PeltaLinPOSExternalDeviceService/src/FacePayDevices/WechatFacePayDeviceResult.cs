/*
 * Status and message fields shared by every deserialized SDK reply.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.FacePayDevices
{
    public class WechatFacePayDeviceResult
    {
        public ReturnCode return_code { get; set; }
        public string return_msg { get; set; }
    }
}
