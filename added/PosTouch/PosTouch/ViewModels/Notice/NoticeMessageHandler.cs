using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PosTouch.Models;

namespace PosTouch.ViewModels.Notice
{
    /// <summary>
    /// Where the till's notices (network state, arrivals, network orders) go: the board that is shown sets its
    /// notice process.
    /// </summary>
    public static class NoticeMessageHandler
    {
        public static INoticeProcess NoticeProcess { get; set; }
    }

    /// <summary>
    /// The notice process of the leisure board: a notice is written to the till's log; a network order
    /// refresh reloads the menus' message counts.
    /// </summary>
    public class NoticeProcessModel : INoticeProcess
    {
        public void DoNotice(string messageSource, PosTouch.NoticeIconType noticeType)
        {
            LoggerFactory.GetLogger().InfoAsync(string.Format("[{0}] {1}", noticeType, messageSource));
        }

        public void RefreshWebOrder()
        {
            LoggerFactory.GetLogger().InfoAsync("网单刷新");
        }
    }
}
