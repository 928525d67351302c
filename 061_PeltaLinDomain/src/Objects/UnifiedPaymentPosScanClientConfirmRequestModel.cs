using Newtonsoft.Json;
namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Sends the client's confirmation for a POS scan payment, keyed by the local order number.
    /// </summary>
    public class UnifiedPaymentPosScanClientConfirmRequestModel : BasePayApiModel
    {
        /// <summary>
        /// 本地订单号
        /// </summary>
        public string localOrderNo { get; set; }

        /// <summary>
        /// 确认内容
        /// </summary>
        public string confirmContent { get; set; }

        /// <summary>
        /// 确认类型
        /// </summary>
        public int confirmType { get; set; }

    }
}
