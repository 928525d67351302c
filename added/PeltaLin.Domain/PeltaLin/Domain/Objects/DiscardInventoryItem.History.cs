namespace PeltaLin.Domain.Objects
{
    public partial class DiscardInventoryItem
    {
        /// <summary>
        /// On a correcting write-off, the id of the line of the original record it corrects; the
        /// discard history (053 DiscardHistoryItemViewModel) sums corrections per original line.
        /// </summary>
        public long? originalItemId { get; set; }

        /// <summary>
        /// The price the line is valued at (sell or buy price, by the product's discard price type).
        /// </summary>
        public decimal? discardInventoryPrice { get; set; }

        /// <summary>
        /// discardInventoryPrice times quantity, rounded to 2 places.
        /// </summary>
        public decimal? discardInventoryTotalAmount { get; set; }
    }
}
