using System;
using System.Runtime.InteropServices;
using PeltaLin.Domain.Objects;

namespace PosTouch
{
    /// <summary>
    /// A configured hot key taken as a system hot key of a window while it is active (the window then
    /// gets WM_HOTKEY with the key's Id, as frmCashierDepositBaking.ProcessHotkey reads it). Held in no
    /// part; written from its callers.
    /// </summary>
    internal static class HotKeyRegistration
    {
        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool RegisterHotKey(IntPtr hWnd, int id, uint fsModifiers, uint vk);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool UnregisterHotKey(IntPtr hWnd, int id);

        /// <summary>Takes the key (its modifiers and key code) for the window; false when the system refuses it.</summary>
        public static bool RegisterHotKey(this HotKey hotKey, IntPtr handle)
        {
            if (hotKey == null || hotKey.Keys == 0)
            {
                return false;
            }
            return RegisterHotKey(handle, hotKey.Id, (uint)hotKey.KeyModifier, (uint)hotKey.Keys);
        }

        /// <summary>Gives the key back.</summary>
        public static bool UnregisterHotKey(this HotKey hotKey, IntPtr handle)
        {
            if (hotKey == null)
            {
                return false;
            }
            return UnregisterHotKey(handle, hotKey.Id);
        }
    }
}
