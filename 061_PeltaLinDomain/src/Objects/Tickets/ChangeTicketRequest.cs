/*
 * Request to change one ticket into another. It links the old and new ticket uids, lists the
 * payments involved as TicketPayment rows with method, amount, code, local order number and
 * payment id, and carries the new ticket body as a TicketAddRequestModel.Ticket.
 */
using System.Collections.Generic;
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Objects.Tickets
{
    public class ChangeTicketRequest: BaseApiModel
    {
        public long oldTicketUid { get; set; }

        public long newTicketUid { get; set; }

        public List<TicketPayment> ticketpayments { get; set; }

        public TicketAddRequestModel.Ticket ticketAddDto { get; set; }

        public class TicketPayment
        {
            public string payMethod { get; set; }
            public decimal amount { get; set; }
            public int? payMethodCode { get; set; }
            public string localOrderNo { get; set; }
            public long paymentId { get; set; }
        }
    }
}
