namespace PeltaLin.Domain.Events
{
    /// <summary>
    /// 动作用于决定弹出窗口
    /// </summary>
    public enum WebOrderDeliveryAction
    {
        /// <summary>
        /// 客户取消配送单
        /// </summary>
        Cancelled,
        /// <summary>
        /// 骑手履约后取消配送单
        /// </summary>
        RiderCancelled,

        /// <summary>
        /// 外卖配送单超出配送范围
        /// </summary>
        BeyondScope,

        /// <summary>
        /// 拒绝配送单
        /// </summary>
        Rejected,

        /// <summary>
        /// 配送单超时
        /// </summary>
        TimeOut,

        /// <summary>
        /// 配送单被降级,转为自配送
        /// </summary>
        OrderDeliveryDowngrade
    }
}
