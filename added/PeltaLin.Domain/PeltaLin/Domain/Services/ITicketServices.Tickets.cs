using System.Collections.Generic;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Objects.Tickets;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// The server calls of the ticket module (063: whole and partial refunds, reversal, the ticket
    /// search, ticket transfer and the generate context) that the interface of 061 does not declare.
    /// </summary>
    public partial interface ITicketServices
    {
        /// <summary>
        /// Asks the server what of a sold ticket may still be refunded (whole refund).
        /// </summary>
        bool RefundValidateTicketV2(long ticketUid, ref ValidateTicketResponseModel refundInfo, ref string message);

        /// <summary>
        /// Same for a partial return.
        /// </summary>
        bool PartRefundValidateTicketV2(long ticketUid, out ValidateTicketResponseModel refundInfo, out string message);

        /// <summary>
        /// Same for a reversal (反结账).
        /// </summary>
        bool ReverseValidateTicketV2(long ticketUid, ref ValidateTicketResponseModel refundInfo, ref string message);

        /// <summary>
        /// Refunds a whole ticket on the server; returnTicketUid is the refund ticket it made.
        /// addTicketOnly tells the caller to store the refund ticket although the call failed.
        /// </summary>
        bool RefundAll(TicketRefundAllRequestModel request, ref long returnTicketUid, ref bool addTicketOnly, ref string message);

        /// <summary>
        /// Refunds part of a ticket on the server; clientTicketId is the refund ticket it made.
        /// </summary>
        bool PartialRefund(TicketPartialRefundRequestModel request, out long clientTicketId, out bool isSaleRefund, out string message);

        /// <summary>
        /// Reverses (voids) a ticket on the server.
        /// </summary>
        bool Reverse(Ticket ticket, long cashierUid, string remark, ref string message);

        /// <summary>
        /// One page of the server's ticket search.
        /// </summary>
        TicketQuerySearchResponseModel TicketQuerySearch(TicketQuerySearchRequestModel request, ref string message);

        /// <summary>
        /// Whether the ticket's shopping money may be transferred (换单).
        /// </summary>
        bool ChangeTicketValid(ChangeTicketValidRequest request, ref string message);

        /// <summary>
        /// The context the server generated the ticket in (JSON), for a ticket stored without it.
        /// </summary>
        bool QueryTicketGenerateContext(long ticketUid, out string contextJsonStr, out string contextReplyDescribe);

        /// <summary>
        /// A stored ticket with its lines and payments in the server's ticket form (the fields the
        /// ticket screens and reprints read); isUsingCustomerPoint keeps the member points used.
        /// </summary>
        TicketAddRequestModel.Ticket ConvertTicketToRequest(Ticket ticket, List<TicketItem> ticketItems, List<TicketPayment> ticketPayments, bool isUsingCustomerPoint);
    }
}
