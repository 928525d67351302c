namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// The ticket module's (063) ways to make a ticket payment from a server ticket.
    /// </summary>
    public partial class TicketPayment
    {
        /// <summary>
        /// A payment of a stored ticket (the ticket module's ticket conversions).
        /// </summary>
        public TicketPayment(long uid, long ticketUid, string payMethod, decimal amount)
            : this(payMethod, amount)
        {
            UId = uid;
            TicketUId = ticketUid;
        }

        /// <summary>
        /// Same with the method's code and the change given for it.
        /// </summary>
        public TicketPayment(long uid, long ticketUid, string payMethod, int? payMethodCode, decimal amount, decimal change)
            : this(uid, ticketUid, payMethod, amount)
        {
            PayMethodCode = payMethodCode;
            Change = change;
        }

        /// <summary>
        /// The cash the customer handed over and the change given back (null cash: the amount).
        /// </summary>
        public void SetCustomerCashAmount(decimal? customerCashAmount, decimal changeAmount)
        {
            ReceivedAmount = customerCashAmount ?? Amount;
            Change = changeAmount;
        }
    }
}
