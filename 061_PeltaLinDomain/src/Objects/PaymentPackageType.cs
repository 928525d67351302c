namespace PeltaLin.Domain.Objects
{
    //支付套餐类型
    public enum PaymentPackageType
    {
        /// <summary>
        /// 客户余额支付
        /// </summary>
        CustomerAmount = 1,
        /// <summary>
        /// 大众点评聚合支付
        /// </summary>
        AggregatePayment = 2,
        /// <summary>
        /// 客户余额+聚合支付
        /// </summary>
        ABCPayment = 3,
        /// <summary>
        /// 代金券
        /// </summary>
        PeltaLinPayCoupon = 4,

        // Packages the payment module's methods name.
        FaceNo = 5,
        Aggregate = 6,
    }
}
