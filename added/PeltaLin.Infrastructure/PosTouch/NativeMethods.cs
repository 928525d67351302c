/*
 * Declares user32.dll entry points that are called directly with raw window handles and flags:
 * simulated key events, finding and showing a window, and reading or writing a window class value.
 */
using System;
using System.Runtime.InteropServices;

namespace PosTouch
{
    /// <summary>
    /// Calls into user32.dll for NativeMethodHelper.
    /// </summary>
    internal static class NativeMethods
    {
        [DllImport("user32.dll")]
        public static extern void keybd_event(byte bVk, byte bScan, int dwFlags, int dwExtraInfo);

        /// <summary>
        /// CharSet.Ansi matches the ANSI "A" entry point, so the strings are marshalled as ANSI.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Ansi)]
        public static extern IntPtr FindWindowA(string lpClassName, string lpWindowName);

        [DllImport("user32.dll")]
        public static extern int ShowWindow(IntPtr hWnd, int nCmdShow);

        [DllImport("user32.dll")]
        public static extern int GetClassLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        public static extern int SetClassLong(IntPtr hWnd, int nIndex, int dwNewLong);
    }
}
