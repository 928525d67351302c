namespace PeltaLin.Domain.Events
{
    /// <summary>
    /// Actions the message center module reacts to.
    /// </summary>
    public enum MessageCenterModuleEventAction
    {
        /// <summary>
        /// 打开消息中心
        /// </summary>
        ShowMessageCenter,

        /// <summary>
        /// 打开点餐消息推送设置
        /// </summary>
        ShowWebOrderNotificationSettingWindow
    }
}
