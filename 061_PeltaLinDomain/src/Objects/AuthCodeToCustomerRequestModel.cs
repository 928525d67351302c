using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 通过会员卡支付获取会员请求模型
    /// </summary>
    [Serializable]
    public class AuthCodeToCustomerRequestModel : BaseApiModel
    {
        /// <summary>
        /// 订单编号
        /// </summary>
        public string code { get; set; }

        /// <summary>
        /// 支付方式编码
        /// </summary>
        public int paymethodCode { get; set; }
    }
}
