using Newtonsoft.Json;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Request to start face payment. It carries the pay method code, device info, the cashier
    /// number and the app id.
    /// </summary>
    public class JavaUnifiedPaymentFaceInitRequestModel : BasePayApiModel
    {
        /// <summary>
        /// 支付方式编号
        /// </summary> 
        public int paymethodCode { get; set; }

        /// <summary>
        /// 设备信息
        /// </summary>
        public string metaInfo { get; set; }

        /// <summary>
        /// 收银员号
        /// </summary>
        public string cashierNumber { get; set; }

        /// <summary>
        /// 应用ID
        /// </summary>
        public string appId { get; set; }
    }
}
