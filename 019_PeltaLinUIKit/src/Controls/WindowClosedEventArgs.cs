/*
 * Carries a native window handle, set once in the constructor and read-only afterwards.
 */
using System;

namespace PeltaLin.UIKit.Controls
{
    internal class WindowClosedEventArgs : EventArgs
    {
        public IntPtr WindowHandle { get; }

        public WindowClosedEventArgs(IntPtr windowHandle)
        {
            WindowHandle = windowHandle;
        }
    }
}
