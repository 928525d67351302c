/*
 * Message states; All is the zero value, so it is also the enum's default.
 */
namespace PeltaLin.MsgFramework.Core.Models
{
    public enum MessageState
    {
        All,
        Todo,
        Pending,
        Scheduled,
        Ignored,
        Notified,
        Processed
    }
}
