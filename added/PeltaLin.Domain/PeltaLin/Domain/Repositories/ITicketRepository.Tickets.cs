using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    /// <summary>
    /// The members the ticket module (063: ticket history, refunds, reversal, the background pull
    /// of refund tickets) uses that the interface of 061 does not declare.
    /// </summary>
    public partial interface ITicketRepository
    {
        /// <summary>
        /// One page (0-based) of the completed tickets of a time window, newest first, whose
        /// searchType field matches the keyword (None: number, member, table, telephone or web
        /// order number); onlySearchOfflineTicket keeps those not yet uploaded.
        /// </summary>
        List<Ticket> GetTicketListPager(string searchKey, DateTime? startTime, DateTime? endTime, int pageIndex, int pageSize, TicketSearchType searchType, bool onlySearchOfflineTicket);

        /// <summary>
        /// Saves a whole ticket in its own transaction.
        /// </summary>
        bool AddTicket(Ticket ticket, IEnumerable<TicketPayment> ticketPayments, IEnumerable<TicketItem> ticketItems);

        /// <summary>
        /// Rewrites the ticket row (header) of a stored ticket.
        /// </summary>
        bool UpdateTicket(Ticket ticket);

        bool UpdateTicketContextJsonStr(long ticketUid, string contextJsonStr);

        bool AddTicketSellReturnRelation(long ticketUid, long sellTicketUid, bool isLocalDevice);

        bool AddReverseLog(ReverseLog reverseLog);

        /// <summary>
        /// Saves (replaces) the records of refund tickets still to be fetched from the server.
        /// </summary>
        bool SaveAbnormalReturnTicketInfos(IEnumerable<AbnormalReturnTicketInfo> abnormalReturnTicketInfos);

        List<AbnormalReturnTicketInfo> GetAbnormalReturnTicketInfos(int abnormalState);
    }
}
