/*
 * Request body for the SDK stop command, carrying app, merchant and authinfo values alongside the
 * base fields.
 */
using PeltaLin.Infrastructure.Data;

namespace PeltaLin.POSExternalDeviceServiceFramework.FacePayDevices
{
    public class CancelFacePayRequestModel : FaceDeviceBaseRequestModel
    {
        public string appid { get; set; }

        public string mch_id { get; set; }

        public string authinfo { get; set; }
    }
}
