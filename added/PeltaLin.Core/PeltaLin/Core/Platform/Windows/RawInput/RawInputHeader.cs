namespace PeltaLin.Core.Platform.Windows.RawInput
{
    /// <summary>
    /// The header of a raw input (RAWINPUTHEADER).
    /// </summary>
    public struct RawInputHeader
    {
        internal RawInputHeader(NativeMethods.RAWINPUTHEADER native)
        {
            Type = (int)native.dwType;
            Size = (int)native.dwSize;
            DeviceHandle = new RawInputDeviceHandle(native.hDevice);
        }

        /// <summary>RIM_TYPEMOUSE (0), RIM_TYPEKEYBOARD (1) or RIM_TYPEHID (2).</summary>
        public int Type { get; }

        public int Size { get; }

        public RawInputDeviceHandle DeviceHandle { get; }
    }
}
