/*
 * Declares the `user32` calls and structures used to register for raw keyboard input and to read
 * `WM_INPUT` data. The structures are sequential so that their layout matches the native ones, and
 * the byte-size arguments the calls need must come from `Marshal.SizeOf` of these types.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace PeltaLin.Core.Platform.Windows.RawInput
{
    /// <summary>
    /// The user32 raw input functions and structures (WM_INPUT).
    /// </summary>
    internal static class NativeMethods
    {
        /// <summary>
        /// The command passed to `GetRawInputData` to read the full input packet.
        /// </summary>
        internal const uint RID_INPUT = 0x10000003;
        /// <summary>
        /// The command passed to `GetRawInputDeviceInfo` to read the device name.
        /// </summary>
        internal const uint RIDI_DEVICENAME = 0x20000007;
        /// <summary>
        /// The `dwType` value in `RAWINPUTHEADER` that marks keyboard input.
        /// </summary>
        internal const uint RIM_TYPEKEYBOARD = 1;

        [StructLayout(LayoutKind.Sequential)]
        internal struct RAWINPUTDEVICE
        {
            public ushort usUsagePage;
            public ushort usUsage;
            public uint dwFlags;
            public IntPtr hwndTarget;
        }

        [StructLayout(LayoutKind.Sequential)]
        internal struct RAWINPUTHEADER
        {
            public uint dwType;
            public uint dwSize;
            public IntPtr hDevice;
            public IntPtr wParam;
        }

        [StructLayout(LayoutKind.Sequential)]
        internal struct RAWKEYBOARD
        {
            public ushort MakeCode;
            public ushort Flags;
            public ushort Reserved;
            public ushort VKey;
            public uint Message;
            public uint ExtraInformation;
        }

        [DllImport("user32.dll", SetLastError = true)]
        internal static extern bool RegisterRawInputDevices(RAWINPUTDEVICE[] pRawInputDevices, uint uiNumDevices, uint cbSize);

        [DllImport("user32.dll", SetLastError = true)]
        internal static extern uint GetRawInputData(IntPtr hRawInput, uint uiCommand, IntPtr pData, ref uint pcbSize, uint cbSizeHeader);

        [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        internal static extern uint GetRawInputDeviceInfo(IntPtr hDevice, uint uiCommand, StringBuilder pData, ref uint pcbSize);
    }
}
