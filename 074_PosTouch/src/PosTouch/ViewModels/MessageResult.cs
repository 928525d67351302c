/*
 * Results a message box can return to its caller, including NeverNotify.
 */
namespace PosTouch.ViewModels
{
    /// <summary>
    /// 信息框返回结果
    /// </summary>
    public enum MessageResult
    {
        Cancel,
        Ignore,
        Retry,
        Abort,
        Yes,
        No,
        OK,
        NeverNotify
    }
}
