/*
 * Win32 rectangle with a conversion to a WPF Rect.
 */
using System.Runtime.InteropServices;
using System.Windows;

namespace PeltaLin.UIKit.Common
{
    /// <summary>
    /// Win32 rectangle in device pixels.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct RECT
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;

        public Rect ToWpfRect()
        {
            // Width and height are edge differences: Left 10 and Right 110 give width 100. No DPI
            // scaling is applied.
            return new Rect(Left, Top, Right - Left, Bottom - Top);
        }
    }
}
