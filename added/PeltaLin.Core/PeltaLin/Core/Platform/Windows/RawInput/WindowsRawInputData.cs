using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace PeltaLin.Core.Platform.Windows.RawInput
{
    /// <summary>
    /// One raw input read from the lParam of a WM_INPUT message.
    /// </summary>
    public abstract class WindowsRawInputData
    {
        protected WindowsRawInputData(RawInputHeader header)
        {
            Header = header;
        }

        public RawInputHeader Header { get; }

        /// <summary>
        /// The device that produced the input; null for input that comes from no device.
        /// </summary>
        public RawInputDevice Device
        {
            get
            {
                return Header.DeviceHandle.Equals(RawInputDeviceHandle.Zero) ? null : new RawInputDevice(Header.DeviceHandle);
            }
        }

        /// <summary>
        /// Reads the raw input of the HRAWINPUT handle (the lParam of WM_INPUT). Keyboard input
        /// gives a RawInputKeyboardData; other kinds of input give null.
        /// </summary>
        public static WindowsRawInputData FromHandle(IntPtr lParam)
        {
            uint headerSize = (uint)Marshal.SizeOf(typeof(NativeMethods.RAWINPUTHEADER));
            uint size = 0;
            if (NativeMethods.GetRawInputData(lParam, NativeMethods.RID_INPUT, IntPtr.Zero, ref size, headerSize) != 0)
            {
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }

            IntPtr buffer = Marshal.AllocHGlobal((int)size);
            try
            {
                if (NativeMethods.GetRawInputData(lParam, NativeMethods.RID_INPUT, buffer, ref size, headerSize) == uint.MaxValue)
                {
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                }

                var header = (NativeMethods.RAWINPUTHEADER)Marshal.PtrToStructure(buffer, typeof(NativeMethods.RAWINPUTHEADER));
                if (header.dwType != NativeMethods.RIM_TYPEKEYBOARD)
                {
                    return null;
                }
                var keyboard = (NativeMethods.RAWKEYBOARD)Marshal.PtrToStructure(IntPtr.Add(buffer, (int)headerSize), typeof(NativeMethods.RAWKEYBOARD));
                return new RawInputKeyboardData(new RawInputHeader(header), new RawKeyboard(keyboard), Environment.TickCount);
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }
    }
}
