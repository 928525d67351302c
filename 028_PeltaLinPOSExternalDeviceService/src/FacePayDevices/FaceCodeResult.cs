/*
 * Reply to the face-code command; a non-empty face_code on a SUCCESS reply is what GetFaceCode
 * records as an obtained face code.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.FacePayDevices
{
    public class FaceCodeResult : WechatFacePayDeviceResult
    {
        public string face_code { get; set; }

        public string openid { get; set; }

        /// <summary>
        /// 子商家商户号有可能为空
        /// </summary>
        public string sub_openid { get; set; }

        /// <summary>
        /// 手机号是否被有效使用
        /// </summary>
        public int telephone_used { get; set; }

        public string face_sid { get; set; }
    }
}
