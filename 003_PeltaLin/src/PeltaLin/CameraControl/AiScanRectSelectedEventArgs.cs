/*
 * Routed event arguments carrying one selected IAiInnerRect.
 */
using System.Windows;

namespace PeltaLin.CameraControl
{
    public class AiScanRectSelectedEventArgs : RoutedEventArgs
    {
        public IAiInnerRect InnerRect { get; set; }
    }
}
