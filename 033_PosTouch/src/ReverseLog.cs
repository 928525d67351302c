/*
 * Records one ticket reversal: the ticket, cashier, time and remark. It converts to a
 * `ReverTicketItem` for output.
 */
namespace PosTouch
{
    using System;

    internal class ReverseLog
    {
        public ReverseLog()
        {
        }

        public ReverseLog(long ticketUId, long cashierUId, DateTime reverseTime, string remark)
        {
            this.TicketUId = ticketUId;
            this.CashierUId = cashierUId;
            this.ReverseTime = reverseTime;
            this.Remark = remark;
        }

        public long TicketUId { get; set; }

        public long CashierUId { get; set; }

        public DateTime ReverseTime { get; set; }

        public string Remark { get; set; }

        /// <summary>
        /// Copies the four fields one-to-one into a new `ReverTicketItem`; no other fields of the
        /// target are set here.
        /// </summary>
        public ReverTicketItem ToReverTicketItem()
        {
            return new ReverTicketItem
            {
                cashierUid = this.CashierUId,
                remark = this.Remark,
                reverTime = this.ReverseTime,
                ticketUid = this.TicketUId
            };
        }
    }
}
