namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 支付状态
    /// </summary>
    public enum PayStatus
    {
        /// <summary>
        /// 异常
        /// </summary>
        Error = -1,
        /// <summary>
        /// 无效
        /// </summary>
        Normal = 0,
        /// <summary>
        /// 已支付
        /// </summary>
        Paid = 1,
        /// <summary>
        /// 人工确认支付成功
        /// </summary>
        ManualCompleted = 2,
        /// <summary>
        /// 支付中
        /// </summary>
        Paying = 3,
        /// <summary>
        /// 扫码中
        /// </summary>
        ScanCode = 4,
        /// <summary>
        /// 已取消
        /// </summary>
        Canceled = -2,
        /// <summary>
        /// 已退款
        /// </summary>
        Refunded = 5,
        /// <summary>
        /// 超时未支付
        /// </summary>
        Timeout = -4
    }
}
