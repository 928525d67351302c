/*
 * Request body for the face-code command; GetFaceCode sets cmd on it and serializes these string
 * fields, plus the inherited version and timestamp, into the SDK's JSON request.
 */
using PeltaLin.Infrastructure.Data;

namespace PeltaLin.POSExternalDeviceServiceFramework.FacePayDevices
{
    public class FaceCodeRequestModel : FaceDeviceBaseRequestModel
    {
        public string appid { get; set; }

        public string mch_id { get; set; }

        public string sub_appid { get; set; }

        public string sub_mch_id { get; set; }

        public string store_id { get; set; }

        public string openid { get; set; }

        /// <summary>
        /// 用户手机号
        /// </summary>
        public string telephone { get; set; }

        public string out_trade_no { get; set; }

        public string total_fee { get; set; }

        public string face_authtype { get; set; }

        public string authinfo { get; set; }

        public string face_code_type { get; set; }

        public string screen_index { get; set; }

        public string disable_keyboard { get; set; }
    }
}
