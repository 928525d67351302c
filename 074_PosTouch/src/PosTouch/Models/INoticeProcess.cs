using PeltaLin.Domain.Objects;

namespace PosTouch.Models
{
    public interface INoticeProcess
    {
        /// <summary>
        /// noticeType takes the domain NoticeIconType, so this interface depends on the PeltaLin
        /// domain objects.
        /// </summary>
        void DoNotice(string messageSource, NoticeIconType noticeType);

        /// <summary>
        /// 刷新网单
        /// </summary>
        void RefreshWebOrder();
    }
}
