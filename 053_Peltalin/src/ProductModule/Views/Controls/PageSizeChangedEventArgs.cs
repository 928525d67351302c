/*
 * Routed event arguments that carry the previous (Old) and new (New) page size, both filled in by
 * whoever raises the event.
 */
using System.Windows;

namespace PeltaLin.ProductModule.Views.Controls
{
    public class PageSizeChangedEventArgs : RoutedEventArgs
    {
        public PageSizeChangedEventArgs(RoutedEvent routedEvent, object source)
            : base(routedEvent, source)
        {

        }

        public int New { get; set; }
        public int Old { get; set; }
    }
}
