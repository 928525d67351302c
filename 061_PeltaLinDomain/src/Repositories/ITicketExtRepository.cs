using PeltaLin.Domain.Objects;
namespace PeltaLin.Domain.Repositories
{
    /// <summary>
    /// 收银时小票扩展信息
    /// </summary>
    public interface ITicketExtRepository
    {
        /// <summary>
        /// Reads the extension row linked to the ticket uid. AddTicketExt writes it.
        /// </summary>
        TicketExt GetTicketExtByTicketUid(long ticketUid);

        /// <summary>
        /// 添加小票扩展信息
        /// </summary>
        /// <param name="ticketExt"></param>
        /// <returns></returns>
        bool AddTicketExt(TicketExt ticketExt);
    }
}
