namespace PeltaLin.Domain.Objects
{
    public partial class V_TicketItem
    {
        /// <summary>
        /// The uid of the sold ticket line this cart line stands for (0 for a new line: a restored coupon line
        /// is set to 0 so it is saved as a line of its own).
        /// </summary>
        public long TicketItemUid { get; set; }
    }
}
