/*
 * Button sets a message box can show, including a never-notify option and an update-next-time
 * option.
 */
namespace PosTouch.ViewModels
{
    /// <summary>
    /// 信息框按钮
    /// </summary>
    public enum MessageButtons
    {
        OK,
        OKCancel,
        OKNeverNotify,
        AbortRetryIgnore,
        YesNoCancel,
        YesNo,
        RetryCancel,
        /// <summary>
        /// 下次更新
        /// </summary>
        UpdateNextTime
    }
}
