/*
 * Routed event data that carries a page number; only this assembly can create it, through the
 * internal constructor.
 */
using System.Windows;

namespace PeltaLin.UIKit.Controls
{
    public class PageJumpEventArgs : RoutedEventArgs
    {
        public int CurrentPageNumber { get; private set; }

        internal PageJumpEventArgs(int currentPageNumber,RoutedEvent routedEvent):base(routedEvent)
        {
            CurrentPageNumber = currentPageNumber;
        }
    }
}
