namespace PeltaLin.Domain.Objects
{
    //支付活动快照类型
    public enum PaymentSnapshotType
    {
        /// <summary>
        /// Default = 0 is the snapshot kind when none is set. The other kinds name the discount,
        /// coupon, payment, reduction or requested-amount entry recorded.
        /// </summary>
        Default = 0,

        /// <summary>
        /// 折扣
        /// </summary>
        Discount = 1,

        /// <summary>
        /// 是否免单
        /// </summary>
        IsFreeDiscount = 2,

        /// <summary>
        /// 优惠券
        /// </summary>
        Coupon = 3,

        /// <summary>
        /// 支付方式
        /// </summary>
        Payment = 4,

        /// <summary>
        /// 减免费用
        /// </summary>
        ReductionAmount = 5,

        /// <summary>
        /// 请求支付金额
        /// </summary>
        RequestOrderAmount = 6,
    }
}
