namespace PeltaLin.Domain.Objects
{
    /// <summary>The constructors the checkout and the order screens build a ticket's payments with.</summary>
    public partial class TicketPayment
    {
        /// <summary>A payment of the ticket by the method (its name) and amount.</summary>
        public TicketPayment(long uid, long ticketUid, string payMethod, decimal amount)
        {
            UId = uid;
            TicketUId = ticketUid;
            PayMethod = payMethod;
            Amount = amount;
        }

        /// <summary>A payment of the ticket by the method (name and code), amount and operation (OperateTypes).</summary>
        public TicketPayment(long uid, long ticketUid, string payMethod, int? payMethodCode, decimal amount, int operateType)
            : this(uid, ticketUid, payMethod, amount)
        {
            PayMethodCode = payMethodCode;
            OperateType = operateType;
        }
    }
}
