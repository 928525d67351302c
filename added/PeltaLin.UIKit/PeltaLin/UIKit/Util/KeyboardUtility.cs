using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace PeltaLin.UIKit.Util
{
    /// <summary>
    /// Sends key presses to the focused window as if typed (user32 keybd_event).
    /// </summary>
    public static class KeyboardUtility
    {
        private const uint KEYEVENTF_KEYUP = 0x0002;

        [DllImport("user32.dll")]
        private static extern void keybd_event(byte bVk, byte bScan, uint dwFlags, System.UIntPtr dwExtraInfo);

        private static void KeyDown(Keys key)
        {
            keybd_event((byte)key, 0, 0, System.UIntPtr.Zero);
        }

        private static void KeyUp(Keys key)
        {
            keybd_event((byte)key, 0, KEYEVENTF_KEYUP, System.UIntPtr.Zero);
        }

        /// <summary>
        /// Presses and releases key.
        /// </summary>
        public static void PressKey(Keys key)
        {
            KeyDown(key);
            KeyUp(key);
        }

        /// <summary>
        /// Holds compositeKey (e.g. Control) while key is pressed.
        /// </summary>
        public static void PressCompositeKeys(Keys compositeKey, Keys key)
        {
            KeyDown(compositeKey);
            PressKey(key);
            KeyUp(compositeKey);
        }

        /// <summary>
        /// Clears the focused text input: selects all (Ctrl+A) and deletes it.
        /// </summary>
        public static void SendClear()
        {
            PressCompositeKeys(Keys.ControlKey, Keys.A);
            PressKey(Keys.Delete);
        }
    }
}
