/*
 * Request body that reports a payment outcome through UpdatePayResult; payresult is the string 1
 * for success or 0 for failure.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.FacePayDevices
{
    public class FaceDevicePayResultUpdateRequestModel : FaceDeviceBaseRequestModel
    {
        public string appid { get; set; }
        public string mch_id { get; set; }
        public string store_id { get; set; }
        public string authinfo { get; set; }

        /// <summary>
        /// 支付结果。成功1，失败0
        /// </summary>
        public string payresult { get; set; }
    }
}
