/*
 * A grid panel that copies the Mode of a ProductCellSize into the ProductOptions product node size
 * mode on the panel whenever ItemSize changes to one.
 */
namespace PeltaLin.ProductModule.Views.Controls
{
    using System.Windows;

    public class ProductGridPanel:GridPanel
    {
        static ProductGridPanel()
        {
            // AddOwner gives this type its own default ProductCellSize and keeps the measure and
            // inherit options. The callback runs only when the value changes, not for the default.
            ItemSizeProperty.AddOwner(typeof(ProductGridPanel),
                                      new FrameworkPropertyMetadata(new ProductCellSize(),
                                                                    FrameworkPropertyMetadataOptions.AffectsMeasure |
                                                                    FrameworkPropertyMetadataOptions.Inherits,
                                      new PropertyChangedCallback(OnItemSizeChanged)));
        }

        static void OnItemSizeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ProductCellSize size = e.NewValue as ProductCellSize;
            // An ItemSize that is not a ProductCellSize leaves the mode unchanged.
            if(size!=null)
            {
                ProductOptions.SetProductNodeSizeMode(d, size.Mode);
            }
        }
    }
}
