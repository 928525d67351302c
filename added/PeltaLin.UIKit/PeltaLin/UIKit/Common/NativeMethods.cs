/*
 * P/Invoke declarations for window focus, position, style and thread-input calls, plus the style
 * and SetWindowPos flag constants they take. The flags are bits to combine with OR; GWL_EXSTYLE
 * selects the extended style for GetWindowLong and SetWindowLong.
 */
using System;
using System.Runtime.InteropServices;

namespace PeltaLin.UIKit.Common
{
    /// <summary>
    /// user32/kernel32 functions the UIKit window helpers call.
    /// </summary>
    internal static class NativeMethods
    {
        /// <summary>
        /// Same layout as the public Common.RECT: four ints in left, top, right, bottom order.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        public const int GWL_EXSTYLE = -20;
        public const int WS_EX_NOACTIVATE = 0x08000000;
        public const int WS_EX_TOOLWINDOW = 0x00000080;
        /// <summary>
        /// Passed as the insert-after window to SetWindowPos, -1 places the window above all
        /// non-topmost windows.
        /// </summary>
        public static readonly IntPtr HWND_TOPMOST = new IntPtr(-1);
        public const uint SWP_NOSIZE = 0x0001;
        public const uint SWP_NOMOVE = 0x0002;
        public const uint SWP_NOACTIVATE = 0x0010;
        public const uint SWP_SHOWWINDOW = 0x0040;

        /// <summary>
        /// Takes thread ids such as those returned by GetCurrentThreadId and
        /// GetWindowThreadProcessId.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool AttachThreadInput(int idAttach, int idAttachTo, bool fAttach);

        [DllImport("kernel32.dll")]
        public static extern int GetCurrentThreadId();

        [DllImport("user32.dll")]
        public static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll")]
        public static extern bool GetWindowRect(IntPtr hWnd, out RECT lpRect);

        /// <summary>
        /// Overload that fills the public RECT type, which can convert itself to a WPF Rect.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool GetWindowRect(IntPtr hWnd, ref PeltaLin.UIKit.Common.RECT lpRect);

        /// <summary>
        /// Returns the window's thread id; the process id comes out through the out parameter.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int GetWindowThreadProcessId(IntPtr hWnd, out int lpdwProcessId);

        [DllImport("user32.dll")]
        public static extern bool IsWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern bool IsWindowEnabled(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        /// <summary>
        /// Returns the style as a 32-bit int; with GWL_EXSTYLE it reads the extended style.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetWindowLong")]
        public static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        /// <summary>
        /// Returns the previous value of the style it replaces.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetWindowLong")]
        public static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        [DllImport("user32.dll")]
        public static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, uint uFlags);
    }
}
