using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Fields of a server ticket that the member's ticket history (054 CustomerTicketHistoryViewModel) reads when it shows,
    /// reprints and rebuilds a history ticket: the line's uid and promotion rule, the payment's id, order numbers and
    /// discount, and the tables the ticket stood on.
    /// </summary>
    public partial class TicketAddRequestModel
    {
        public partial class TicketItem
        {
            public long uid { get; set; }
            public long? promotionRuleUid { get; set; }
        }

        public partial class TicketPayment
        {
            public long paymentId { get; set; }
            public string localOrderNo { get; set; }
            public string externalOrderNo { get; set; }
            public decimal? paymentDiscountAmount { get; set; }
        }

        public partial class TicketOnTable
        {
            public List<TicketOnTableDetail> details { get; set; }
        }

        /// <summary>
        /// One table of a ticket on several tables.
        /// </summary>
        [Serializable]
        public class TicketOnTableDetail
        {
            public long tableUid { get; set; }
            public long tableAreaUid { get; set; }
            public string tableName { get; set; }
        }
    }
}
