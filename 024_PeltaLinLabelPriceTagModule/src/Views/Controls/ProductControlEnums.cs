/*
 * Enumerates product node size modes and product entry kinds, each with fixed integer values.
 */
namespace PeltaLin.LabelPriceTagModule.Views.Controls
{
    public enum ProductNodeSizeMode
    {
        Small = 0,
        Normal = 1,
        Large = 2,
    }

    public enum ProductType
    {
        Product = 0,
        PassProduct = 1,
        PromotionComboGroup = 2,
        CreateProduct = 3,
    }
}
