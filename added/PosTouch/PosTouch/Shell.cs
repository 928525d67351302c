using System;
using System.Runtime.InteropServices;

namespace PosTouch
{
    /// <summary>
    /// Calls into the Windows shell (user32) that the screens make: SendMessage posts a window message such as
    /// WM_NCLBUTTONDOWN with HTCAPTION, so a press on a custom header drags the window like its title bar.
    /// </summary>
    public static class Shell
    {
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);
    }
}
