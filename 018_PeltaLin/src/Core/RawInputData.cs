/*
 * Tracks whether keyboard input is currently accepted and which raw-input device sent the latest
 * WM_INPUT message, through one shared static instance. Setting EnableGetRawInputData installs or
 * removes a keyboard hook. While it is off, ProcessRawInputData resets the state to accept input
 * with an empty device path. While it is on, each WM_INPUT message is parsed as keyboard data, and
 * that data's Enable flag and device decide CanInput and DevicePath.
 */
using System;
using System.ComponentModel;
using PeltaLin.Core.Platform.Windows.RawInput;
using PeltaLin.Core;
using PeltaLin.Infrastructure.Systems;

namespace PeltaLin.Core
{
    public partial class RawInputData : Bindable
    {
        private bool canInput;
        private bool enableGetRawInputData;

        /// <summary>RawInput registers to handle WM_INPUT messages of the window.</summary>
        private const int WM_INPUT = 0x00FF;

        public static RawInputData Current { get; private set; } = new RawInputData();

        public event PropertyChangedEventHandler PropertyChanged;

        public bool CanInput
        {
            get
            {
                return canInput;
            }
            set
            {
                canInput = value;
                // Only CanInput raises PropertyChanged here; DevicePath changes notify nobody.
                if (PropertyChanged != null)
                {
                    PropertyChanged.Invoke(this, new PropertyChangedEventArgs(nameof(CanInput)));
                }
            }
        }

        public string DevicePath { get; set; }

        public bool EnableGetRawInputData
        {
            get
            {
                return this.enableGetRawInputData;
            }
            set
            {
                this.enableGetRawInputData = value;
                if (value)
                {
                    WindowsWindowsHookHelper.RegisterKeyBoardHookToDisableNextCall();
                }
                else
                {
                    WindowsWindowsHookHelper.UnRegisterKeyBoardHookToDisableNextCall();
                }
            }
        }

        public void ProcessRawInputData(int msg, IntPtr lParam)
        {
            // Runs for any message, so a blocked state left over from raw-input mode clears on the
            // next message once the mode is turned off.
            if (!this.EnableGetRawInputData && !this.CanInput)
            {
                DevicePath = string.Empty;
                CanInput = true;
            }
            if (msg == WM_INPUT)
            {
                if (!this.EnableGetRawInputData)
                {
                    return;
                }

                var x = WindowsRawInputData.FromHandle(lParam) as RawInputKeyboardData;

                // This is a static value, so every WM_INPUT rewrites it for all keyboard data
                // instances.
                RawInputKeyboardData.InputCharInterval = 50;
                if (x.Enable == false)
                {
                    DevicePath = string.Empty;
                    // Input stays blocked until a later WM_INPUT reports an enabled keyboard, or
                    // raw input is switched off.
                    this.CanInput = false;
                    return;
                }
                this.DevicePath = x?.Device?.DevicePath ?? string.Empty;
                this.CanInput = true;
            }
        }
    }
}
