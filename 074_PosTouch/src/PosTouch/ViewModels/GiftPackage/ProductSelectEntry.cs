/*
 * Tells GiftPlatterIProductInput.OnSelected whether a product came from the product or image
 * entry.
 */
namespace PosTouch.ViewModels.GiftPackage
{
    public enum ProductSelectEntry
    {
        ProductEntry,
        ImageEntry,
    }
}
