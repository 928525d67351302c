namespace PeltaLin.Domain.Objects
{
    public partial class PendingOrderItem
    {
        /// <summary>
        /// The times left on a bought pass product, carried between the cart line and the held order line.
        /// </summary>
        public decimal? BuyPassProductAvailableTimes { get; set; }

        /// <summary>
        /// The uid of the line this line was moved to on another table (the move-dishes screen links the two).
        /// </summary>
        public long ToPendingOrderItemUId { get; set; }
    }
}
