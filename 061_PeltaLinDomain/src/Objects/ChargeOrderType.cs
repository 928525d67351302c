namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Kind of charge-account order: payment, refund or recharge.
    /// </summary>
    public enum ChargeOrderType
    {
        /// <summary>
        /// 挂账消费
        /// </summary>
        Pay,

        /// <summary>
        /// 挂账退款
        /// </summary>
        Refund,

        /// <summary>
        /// 挂账充值
        /// </summary>
        Recharge,
        RepayCharge,
    }
}
