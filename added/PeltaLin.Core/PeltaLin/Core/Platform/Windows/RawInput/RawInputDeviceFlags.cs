using System;

namespace PeltaLin.Core.Platform.Windows.RawInput
{
    /// <summary>
    /// RIDEV_* flags of a raw input registration.
    /// </summary>
    [Flags]
    public enum RawInputDeviceFlags
    {
        None = 0,
        /// <summary>Removes the registration of the usage (the target window must be none).</summary>
        Remove = 0x00000001,
        /// <summary>The target window receives input even when it is not in the foreground.</summary>
        InputSink = 0x00000100,
    }
}
