using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// 推送显示屏服务
    /// </summary>
    public interface IPosToMonitorService
    {
        /// <summary>
        /// 发送消息给显示屏
        /// </summary>
        /// <param name="text"></param>
        void SendMessageToMonitor(string text);

        /// <summary>
        /// infoMonitorType selects how the ticket item is shown.
        /// </summary>
        void SendMessageToMonitor(SendInfoMonitorType infoMonitorType, V_TicketItem v_TicketItem);

        /// <summary>
        /// 显示屏测试(设置界面中的测试)
        /// </summary>
        /// <param name="testInfo"></param>
        /// <param name="msg"></param>
        void SendMessageTest(string testInfo, out string msg);
    }
}
