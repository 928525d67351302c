/*
 * Kinds of barcode rule, with values spaced by hundreds. ProductSN and PromotionComboGroup share
 * the 200s.
 */
namespace PeltaLin.Domain.Objects
{
    public enum ProductBarcodeRuleType
    {
        WeightBarcode = 100,
        ProductSN = 200,
        PromotionComboGroup = 201,
        ProductBarcode = 300,
        UniqueBarcode = 400
    }
}
