namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Reasons a cashier records for an operation; members carry implicit values 0, 1, 2, so order
    /// matters if stored.
    /// </summary>
    public enum UserOperationReasonType
    {
        /// <summary>
        /// 退单
        /// </summary>
        Refund,

        /// <summary>
        /// 作废单
        /// </summary>
        CancelOrder,

        /// <summary>
        /// 赠菜
        /// </summary>
        Give,
    }
}
