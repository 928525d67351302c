/*
 * Tells IProductInput.OnSelected whether a product came from the product or image entry.
 */
namespace PosTouch.ViewModels
{
    public enum ProductSelectEntry
    {
        ProductEntry,
        ImageEntry,
    }
}
