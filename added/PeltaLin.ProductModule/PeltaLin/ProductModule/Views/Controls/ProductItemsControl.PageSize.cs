using System.Windows;

namespace PeltaLin.ProductModule.Views.Controls
{
    public partial class ProductItemsControl
    {
        /// <summary>
        /// Raised (bubbling, PageSizeChangedEventArgs with the old and new counts) by a product
        /// panel whose number of tiles per page changed (ProductPanel.OnPageSizeChanged).
        /// </summary>
        public static readonly RoutedEvent PageSizeChangedEvent = EventManager.RegisterRoutedEvent(
            "PageSizeChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ProductItemsControl));

        public event RoutedEventHandler PageSizeChanged
        {
            add { AddHandler(PageSizeChangedEvent, value); }
            remove { RemoveHandler(PageSizeChangedEvent, value); }
        }
    }
}
