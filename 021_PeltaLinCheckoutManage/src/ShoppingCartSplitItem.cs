/*
 * Holds a V_TicketItem together with a split quantity and batch identifiers, with no behavior of
 * its own.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.CheckoutManage
{
    class ShoppingcartSplitItem
    {
        public V_TicketItem SourceItem { get; set; }
        public decimal SplitQuantity { get; set; }
        public long GroupBatchUId { get; set; }
        public long? BatchAddUid { get; set; }
        public decimal? GroupQuantity { get; set; }
        /// <summary>
        /// Starts as true unless a caller sets it otherwise.
        /// </summary>
        public bool EnjoyOtherDiscount { get; set; } = true;
    }
}
