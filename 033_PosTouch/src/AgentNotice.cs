/*
 * Delegate that passes a notice type, message text and music file name to a handler.
 */
namespace PosTouch
{
    public delegate void AgentNotice(string noticeType, string message, string musicFile);
}
