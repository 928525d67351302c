using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;

namespace PosTouch
{
    internal partial class TicketManager
    {
        /// <summary>
        /// A pay-code sale ticket (收款码销售单据, sn) came from the server: checked against the
        /// till's tickets by the Domain's PeltalinH5PaySyncPolicy. True when the row is taken over
        /// (the sync then does not store it). A ticket the till already holds is not fetched again
        /// and the row is stored as sent (with its comment). No
        /// part holds a server query of a ticket by its number, so a ticket the till does not hold is
        /// left in the local database too (false).
        /// </summary>
        internal static bool CheckPeltalinH5PayTicket(string sn, string comment)
        {
            if (string.IsNullOrEmpty(sn))
            {
                return false;
            }
            var ticketRepository = ObjectsContainer.GetObject<ITicketRepository>(false);
            var ticket = ticketRepository.GetByTicketSn(sn);
            var action = PeltalinH5PaySyncPolicy.Evaluate(ticket != null, SecurityContext.Cashier != null && SecurityContext.Cashier.UId != 0);
            return PeltalinH5PaySyncPolicy.ResolveFilterResult(action, () =>
            {
                LoggerFactory.GetLogger().InfoFormat("收款码销售单据 {0} 本机没有，暂时先写入本地数据库", sn);
                return false;
            });
        }
    }
}
