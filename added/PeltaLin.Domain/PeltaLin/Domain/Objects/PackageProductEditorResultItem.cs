namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// One product chosen in the combo (package) editor: the combo product it was picked from, how
    /// many of it one package holds, and, when the choice edits a combo already in the cart, the
    /// cart line it came from. A replacement product, when chosen, is sold in place of the combo
    /// product.
    /// </summary>
    public partial class PackageProductEditorResultItem
    {
        public long ProductUid { get; set; }

        public PromotionComboProduct PromotionComboProduct { get; set; }

        public decimal Quantity { get; set; }

        public V_TicketItem SourceItem { get; set; }

        public Product ReplaceProduct { get; set; }
    }
}
