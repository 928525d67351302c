/*
 * Result codes for face pay devices: SUCCESS is zero, followed by error, cancel and scan-payment
 * codes.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.FacePayDevices
{
    public enum ReturnCode
    {
        SUCCESS = 0,
        ERROR = 1,
        PARAM_ERROR = 2,
        SYSTEMERROR = 3,
        USER_CANCEL = 4,
        /// <summary>
        /// 扫码支付
        /// </summary>
        SCAN_PAYMENT = 5
    }
}
