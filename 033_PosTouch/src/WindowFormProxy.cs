/*
 * Wraps a raw window handle as an IWin32Window so it can serve as a WinForms owner window.
 */
using System;
using System.Windows.Forms;

namespace PosTouch
{
    public class WindowFormProxy : IWin32Window
    {
        public WindowFormProxy(IntPtr handle)
        {
            Handle = handle;
        }

        public IntPtr Handle { get; private set; }
    }
}
