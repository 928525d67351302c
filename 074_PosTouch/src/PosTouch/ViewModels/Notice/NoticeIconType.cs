namespace PosTouch.ViewModels.Notice
{
    /// <summary>
    /// Values start at 1, so a default zero matches no member; later members count up from there,
    /// and inserting one shifts every value after it.
    /// </summary>
    public enum NoticeIconType
    {
        NetworkAnomaly = 1,
        NetworkDisconnected,
        Warning,
        Notice,
        ArrivalNotice,
        /// <summary>
        /// 自助下单来单提示
        /// </summary>
        SelfServiceOrderNotice,
        /// <summary>
        /// 新的下单系统提醒
        /// </summary>
        SocketOrderNotice,
        /// <summary>
        /// 跨门店的厨打机监控提醒
        /// </summary>
        CrossStoreKitchenDisplayNotice,
        /// <summary>
        /// 广播提示
        /// </summary>
        PhonicNotice,
        /// <summary>
        /// 用餐提醒
        /// </summary>
        CourseNotice,
        /// <summary>
        /// 宠物提醒
        /// </summary>
        PetReminder,
        /// <summary>
        /// 产品促销时间点提醒
        /// </summary>
        ProductPriceScheduleNotice,
        /// <summary>
        /// 预约提醒
        /// </summary>
        AppointmentReminder,
        /// <summary>
        /// Takes the last value in sequence; new kinds should be appended here to keep stored
        /// numbers stable.
        /// </summary>
        AppointmentCancelReminder
    }
}
