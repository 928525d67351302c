/*
 * Handles a notice message at three points: before showing it, when processing it, and when
 * cancelling it.
 */
namespace PeltaLin.Domain.Objects
{
    public interface INoticeMessageHandler
    {
        void ShowMessageBefore(NoticeMessageContent content);
        void ProcessMessage(NoticeMessageContent content);
        void CancelMessage(NoticeMessageContent content);
    }
}
