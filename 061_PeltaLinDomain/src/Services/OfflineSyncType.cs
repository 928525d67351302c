namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// Category of data queued for offline sync; Default (zero) means the type was never set.
    /// </summary>
    public enum OfflineSyncType
    {
        /// <summary>
        /// 未指定 
        /// </summary>
        Default = 0,
        /// <summary>
        /// 订单
        /// </summary>
        Ticket = 1,
        /// <summary>
        /// 退单
        /// </summary>
        ReverseTicket = 2,
        /// <summary>
        /// 卡券
        /// </summary>
        Coupon = 3,
        /// <summary>
        /// 交班信息
        /// </summary>
        HandOver = 4
    }
}
