/*
 * Describes one on-screen keyboard key (virtual key, label, id and shift flags) and sends it to
 * the system with the user32 keybd_event function. KeyPress sends key-down then key-up.
 * KeyPressWithShift wraps that pair in a press and release of a shift key code. KeyItemManager
 * builds its key catalogue from these objects.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace PeltaLin.WPFControls
{
    public class KeyItem
    {
        /// <summary>
        /// Values passed as dwFlags: 0 sends a press and 2 sends a release.
        /// </summary>
        public const int KEYEVENTF_KEYUP = 2;
        public const int KEYEVENTF_KEYDOWN = 0;

        [DllImport("user32.dll")]
        public static extern void keybd_event(byte bVk, byte bScan, int dwFlags, int dwExtraInfo);

        /// <summary>
        /// With an empty label, the second constructor falls back to the enum name, so Keys.A is
        /// labelled "A".
        /// </summary>
        public KeyItem(Keys key,bool isShift=false)  
            : this(key, string.Empty, isShift, true)
        {
        }

        public KeyItem(Keys key, string keyText,bool isShift = false, bool enableChangeShiftState = true)
        {
            this.Key = key;
            this.Id = Enum.GetName(typeof(Keys), key);
            if (string.IsNullOrEmpty(keyText))
            {
                keyText = this.Id;
            }
            this.KeyText = keyText;
            this.ShiftState = isShift;
            this.EnableChangeShiftState = enableChangeShiftState;
        }

        public Keys Key
        {
            get;
            set;
        }

        public string KeyText
        {
            get;
            set;
        }

        public string Id
        {
            get;
            set;
        }

        public bool ShiftState
        {
            get;
            set;
        }

        public bool EnableChangeShiftState
        {
            get;
            set;
        }

        /// <summary>
        /// Fires key
        /// </summary>
        public void KeyPress()
        {
            // The byte cast keeps only the low eight bits of Keys, so modifier bits combined into
            // the value are dropped.
            keybd_event((byte)this.Key, 0, KEYEVENTF_KEYDOWN, 0);
            keybd_event((byte)this.Key, 0, KEYEVENTF_KEYUP, 0);
        }

        public void KeyPressWithShift()
        {
            // The shift code is pressed before the main key and released after it, so the main key
            // is sent while shift is held.
            keybd_event((byte)0xA0, 0, KEYEVENTF_KEYDOWN, 0);
            keybd_event((byte)this.Key, 0, KEYEVENTF_KEYDOWN, 0);
            keybd_event((byte)this.Key, 0, KEYEVENTF_KEYUP, 0);
            keybd_event((byte)0xA0, 0, KEYEVENTF_KEYUP, 0);
        }
    }
}
