
/*
 * Editor modes for products: ordinary, multi color-and-size, and ordinary product editor.
 */
namespace PosTouch.ViewModels.Products.ProductEditor
{
    public enum ProductEditorEnum
    {
        OrdinaryProduct,
        MoreColorAndSize,
        OrdinaryProductEditor
    }
}
