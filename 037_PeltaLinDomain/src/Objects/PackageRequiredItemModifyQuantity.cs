/*
 * Pairs a promotion combo uid with a product quantity for it.
 */
namespace PeltaLin.Domain.Objects
{
    public class PackageRequiredItemModifyQuantity {
        public long PromotionComboUId { get; set; }
        public decimal PromotionComboProductQuantity { get; set; }
    }
}
