namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 代金券转账请求模型
    /// </summary>
    public class CardToCardTransferCouponRequestModel : BaseApiModel
    {
        /// <summary>
        /// This is the coupon transfer record UID and the cashier UID.
        /// </summary>
        public long uid { get; set; }

        /// <summary>
        /// The source-customer property below is spelled formCustomerUid, unlike fromCustomerUid in
        /// the card transfer. Each spelling must stay as it is for its own request.
        /// </summary>
        public long cashierUid { get; set; }

        /// <summary>
        /// 转出客户UID
        /// </summary>
        public long formCustomerUid { get; set; }

        /// <summary>
        /// 转入客户UID
        /// </summary>
        public long toCustomerUid { get; set; }
    }
}
