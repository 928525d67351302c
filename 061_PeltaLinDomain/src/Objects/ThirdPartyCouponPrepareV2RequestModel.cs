using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Pre-checks one coupon code against the current products before it is redeemed; prepareCount
    /// gives the number of units.
    /// </summary>
    public class ThirdPartyCouponPrepareV2RequestModel : BaseApiModel
    {
        /// <summary>
        /// 第三方支付操作码
        /// </summary>
        public string payMethodCode { get; set; }

        /// <summary>
        /// 券码
        /// </summary>
        public string code { get; set; }

        /// <summary>
        /// 已加入的商品
        /// </summary>
        public List<ThirdPartyCouponProductInfoV2> productList { get; set; }

        /// <summary>
        /// 券核销的份数默认1，有的第三方券需要一张券核销多份
        /// </summary>
        public int prepareCount { get; set; }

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
