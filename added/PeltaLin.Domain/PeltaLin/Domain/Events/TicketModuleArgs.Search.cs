namespace PeltaLin.Domain.Events
{
    /// <summary>
    /// A ticket search (TicketOperateEnum.SearchTicket), as the member coupon history asks for the ticket a coupon
    /// was used on: the ticket number and the account it was sold under.
    /// </summary>
    public partial class TicketModuleArgs
    {
        public string SearchKeyword { get; set; }

        public long? SearchTicketUserId { get; set; }
    }
}
