namespace PosTouch
{
    /// <summary>
    /// The notification types (INotifySubscriber.type) the till subscribes to for its kitchen
    /// display devices.
    /// </summary>
    public enum NotifyTypeEnum
    {
        /// <summary>KDS 设备信息变更（出餐屏地址）</summary>
        KDS设备信息 = 34500,

        /// <summary>KDS 启用状态与厨房单状态</summary>
        ENABLED_KDS = 34501,
    }
}
