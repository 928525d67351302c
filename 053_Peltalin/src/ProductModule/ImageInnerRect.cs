/*
 * Pairs a settable rectangle inside an image with a caption.
 */
using PeltaLin.UIKit;
using System.Windows;

namespace PeltaLin.ProductModule
{
    public interface ImageInnerRect
    {
        Rect InnerRect { get; set; }
        string Caption { get; set; }
        
    }
}
