namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Cancels the coupons redeemed on an order; the order can be named by local number, local uid
    /// or third-party order number.
    /// </summary>
    public class ThirdPartyCouponCancelV2RequestModel : BaseApiModel
    {
        /// <summary>
        /// 第三方支付操作码
        /// </summary>
        public string payMethodCode { get; set; }

        /// <summary>
        /// 本地订单号
        /// </summary>
        public string localOrderNo { get; set; }

        /// <summary>
        /// 本地订单Uid
        /// </summary>
        public long? localOrderUid { get; set; }

        /// <summary>
        /// 第三方支付订单Uid
        /// </summary>
        public string peltalinOrderNo { get; set; }
    }
}
