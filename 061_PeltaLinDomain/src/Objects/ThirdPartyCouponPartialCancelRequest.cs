using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 第三方部分撤销卡券
    /// </summary>
    public class ThirdPartyCouponPartialCancelRequest : BaseApiModel
    {
        /// <summary>
        /// 支付方式
        /// </summary>
        public int payMethodCode { get; set; }
        /// <summary>
        /// 订单
        /// </summary>
        public string localOrderNo { get; set; }
        /// <summary>
        /// 卡券集合
        /// </summary>
        public List<string> refundCouponCodeSet { get; set; }
    }
}
