/*
 * Request body for the SDK init command; the nullable ints let proxy type and camera rotation stay
 * unset.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.FacePayDevices
{
    public class FaceDeviceInitRequestModel : FaceDeviceBaseRequestModel
    {
        public string ip { get; set; }
        public string port { get; set; }
        public string user { get; set; }
        public string passwd { get; set; }
        public int? proxy_type { get; set; }
        public int? camera_rotation { get; set; }
    }
}
