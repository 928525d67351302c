namespace PeltaLin.Domain.Events
{
    /// <summary>
    /// 动作用于决定弹出窗口
    /// </summary>
    public enum WebOrderAppointmentAction
    {
        /// <summary>
        /// 预约时间到
        /// </summary>
        Approaching,
        /// <summary>
        /// 预约超时
        /// </summary>
        OutOfDate,

        /// <summary>
        /// 预约提醒
        /// </summary>
        Notice
    }
}
