/*
 * Declares two calls: show a NoticeMessageContent, and attach an INoticeMessageHandler.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
    public interface INoticeMessageController
    {
        void ShowNotice(NoticeMessageContent content);
        void SetHandler(INoticeMessageHandler noticeMessageHandler);
    }
}
