namespace PeltaLin.HostExtension.Objects
{
    /// <summary>
    /// 通知分类枚举
    /// </summary>
    public enum NoticeType
    {
        /// <summary>
        /// 默认值
        /// </summary>
        Default = 0,

        /// <summary>
        /// 更新预约单状态
        /// </summary>
        DeleteAppointment = 1,

        /// <summary>
        /// 查询买单
        /// </summary>
        QueryTicket = 2,

        /// <summary>
        /// 点单支付成功厨打
        /// </summary>
        WebOrderKitchen = 3,

        /// <summary>
        /// 退款流水通知删除点单
        /// </summary>
        WebOrderDelete = 4,

        /// <summary>
        /// An online booking was taken (the restaurant floor completes the booking's table status).
        /// </summary>
        OnlineBooking = 5
    }
}
