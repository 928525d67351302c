using System;

namespace PeltaLin.Core.Platform.Windows.RawInput
{
    /// <summary>
    /// The handle of the device that produced a raw input (hDevice of the header). Zero for input
    /// that comes from no device, such as SendInput.
    /// </summary>
    public struct RawInputDeviceHandle : IEquatable<RawInputDeviceHandle>
    {
        public static readonly RawInputDeviceHandle Zero = new RawInputDeviceHandle(IntPtr.Zero);

        private readonly IntPtr value;

        public RawInputDeviceHandle(IntPtr value)
        {
            this.value = value;
        }

        public IntPtr Value
        {
            get { return value; }
        }

        public bool Equals(RawInputDeviceHandle other)
        {
            return value == other.value;
        }

        public override bool Equals(object obj)
        {
            return obj is RawInputDeviceHandle && Equals((RawInputDeviceHandle)obj);
        }

        public override int GetHashCode()
        {
            return value.GetHashCode();
        }

        public override string ToString()
        {
            return value.ToString();
        }
    }
}
