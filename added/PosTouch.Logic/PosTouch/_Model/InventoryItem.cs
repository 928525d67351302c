using PeltaLin.Domain.Objects;

namespace PosTouch._Model
{
    /// <summary>
    /// One product the cart asks stock for: the product, its uid and the quantity requested.
    /// </summary>
    public class InventoryItem
    {
        public Product Product { get; set; }

        public long ProductUId { get; set; }

        public decimal Quantity { get; set; }
    }
}
