using System;
using System.Runtime.InteropServices;

namespace PosTouch
{
    /// <summary>
    /// The user32.dll calls PPCommonHelper makes to find the PeltaLin on-screen keyboard window and send it
    /// the input box to follow (WM_COPYDATA). Infrastructure's PosTouch.NativeMethods holds other calls
    /// and is internal to it.
    /// </summary>
    internal static class NativeMethods
    {
        /// <summary>The data of a WM_COPYDATA message: a user value, the byte count and the text.</summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct COPYDATASTRUCT
        {
            public IntPtr dwData;
            public int cbData;
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpData;
        }

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern int SendMessage(IntPtr hWnd, int msg, int wParam, ref COPYDATASTRUCT lParam);
    }
}
