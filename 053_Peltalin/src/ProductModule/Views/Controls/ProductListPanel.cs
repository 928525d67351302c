/*
 * Gives ProductListPanel its own metadata for the ItemSize property it shares with ListPanel, with
 * a ProductRowSize default, measure invalidation and inheritance, and keeps ProductNodeSizeMode in
 * step with the Mode of each new ProductRowSize.
 */
using System.Windows;

namespace PeltaLin.ProductModule.Views.Controls
{
    /// <summary>
    /// 产品分类的列表面板
    /// </summary>
    public class ProductListPanel : ListPanel
    {
        static ProductListPanel()
        {
            ListPanel.ItemSizeProperty.AddOwner(
                typeof(ProductListPanel),
                new FrameworkPropertyMetadata(
                    new ProductRowSize(),
                    FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.Inherits,
                    OnItemSizeChanged));
        }

        private static void OnItemSizeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var sizeFactor = e.NewValue as ProductRowSize;
            // Values that are not a ProductRowSize leave the mode unchanged.
            if (sizeFactor != null)
            {
                ProductOptions.SetProductNodeSizeMode(d, sizeFactor.Mode);
            }
        }
    }
}
