using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Redeems the listed coupons against an order and its products.
    /// </summary>
    public class ThirdPartyCouponConsumeV2RequestModel : BaseApiModel
    {
        /// <summary>
        /// 第三方支付操作码
        /// </summary>
        public string payMethodCode { get; set; }

        /// <summary>
        /// 本地订单Uid
        /// </summary>
        public long localOrderUid { get; set; }

        /// <summary>
        /// 核销券集合
        /// </summary>
        public List<ThirdPartyCouponConsumeCodeInfo> consumeCodeInfoList { get; set; }

        /// <summary>
        /// 已加入的商品
        /// </summary>
        public List<ThirdPartyCouponProductInfoV2> productList { get; set; }

        /// <summary>
        /// 第三方支付订单Uid
        /// </summary>
        public string peltalinOrderNo { get; set; }

        /// <summary>
        /// 订单总金额
        /// </summary>
        public decimal orderTotalAmount { get; set; }
    }
}
