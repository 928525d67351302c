namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// The ticket module's (063) ways to make a ticket payment from a server ticket.
    /// </summary>
    public partial class TicketPayment
    {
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
