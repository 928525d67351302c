using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Card query request. It can carry a card number, a code and the pay method code.
    /// </summary>
    public class UnifiedPaymentVelteRixCardQueryRequestModel : BaseApiModel
    {
        /// <summary>
        /// 卡号
        /// </summary>
        public string cardNo { get; set; }

        /// <summary>
        /// 优惠码
        /// </summary>
        public string code { get; set; }

        /// <summary>
        /// 支付方式编码
        /// </summary>
        public int paymethodCode { get; set; }
    }

    /// <summary>
    /// Wraps the card balance data under result.
    /// </summary>
    [Serializable]
    public class UnifiedPaymentVelteRixCardQueryResponseModel : ApiResult
    {
        /// <summary>
        /// 返回值
        /// </summary>
        public VelteRixCardQueryResponseData result { get; set; }
    }

    /// <summary>
    /// Reports both the card balance and the usable balance, which are kept as separate values.
    /// </summary>
    [Serializable]
    public class VelteRixCardQueryResponseData
    {
        /// <summary>
        /// 卡余额
        /// </summary>
        public decimal cardBalance { get; set; }

        /// <summary>
        /// 可用余额
        /// </summary>
        public decimal useBalance { get; set; }
    }
}
