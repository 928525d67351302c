using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text;

namespace PeltaLin.Core.Platform.Windows.RawInput
{
    /// <summary>
    /// A raw input device, and the registration of a window for the raw input of a kind of device.
    /// </summary>
    public class RawInputDevice
    {
        private string devicePath;

        public RawInputDevice(RawInputDeviceHandle handle)
        {
            Handle = handle;
        }

        public RawInputDeviceHandle Handle { get; }

        /// <summary>
        /// The device interface path (RIDI_DEVICENAME), e.g. \\?\HID#VID_xxxx&amp;PID_xxxx#...; read once.
        /// </summary>
        public string DevicePath
        {
            get
            {
                if (devicePath == null)
                {
                    devicePath = GetDeviceName(Handle.Value);
                }
                return devicePath;
            }
        }

        /// <summary>
        /// Sends WM_INPUT of the devices of this usage to hwndTarget (the focus window when Zero).
        /// </summary>
        public static void RegisterDevice(HidUsageAndPage usageAndPage, RawInputDeviceFlags flags, IntPtr hwndTarget)
        {
            var device = new NativeMethods.RAWINPUTDEVICE
            {
                usUsagePage = usageAndPage.UsagePage,
                usUsage = usageAndPage.Usage,
                dwFlags = (uint)flags,
                hwndTarget = hwndTarget
            };
            Register(device);
        }

        /// <summary>
        /// Ends the process's registration for the devices of this usage.
        /// </summary>
        public static void UnregisterDevice(HidUsageAndPage usageAndPage)
        {
            var device = new NativeMethods.RAWINPUTDEVICE
            {
                usUsagePage = usageAndPage.UsagePage,
                usUsage = usageAndPage.Usage,
                dwFlags = (uint)RawInputDeviceFlags.Remove,
                hwndTarget = IntPtr.Zero
            };
            Register(device);
        }

        private static void Register(NativeMethods.RAWINPUTDEVICE device)
        {
            var devices = new[] { device };
            if (!NativeMethods.RegisterRawInputDevices(devices, (uint)devices.Length, (uint)Marshal.SizeOf(typeof(NativeMethods.RAWINPUTDEVICE))))
            {
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }
        }

        private static string GetDeviceName(IntPtr hDevice)
        {
            if (hDevice == IntPtr.Zero)
            {
                return string.Empty;
            }
            uint size = 0;
            NativeMethods.GetRawInputDeviceInfo(hDevice, NativeMethods.RIDI_DEVICENAME, null, ref size);
            if (size == 0)
            {
                return string.Empty;
            }
            var name = new StringBuilder((int)size);
            if (NativeMethods.GetRawInputDeviceInfo(hDevice, NativeMethods.RIDI_DEVICENAME, name, ref size) == uint.MaxValue)
            {
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }
            return name.ToString();
        }
    }
}
