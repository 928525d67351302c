namespace PeltaLin.Domain.Objects
{
    public partial class PendingOrderItem
    {
        /// <summary>
        /// The times left on a bought pass product, carried between the cart line and the held order line.
        /// </summary>
        public decimal? BuyPassProductAvailableTimes { get; set; }
    }
}
