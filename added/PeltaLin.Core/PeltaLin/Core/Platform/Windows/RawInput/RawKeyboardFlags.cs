using System;

namespace PeltaLin.Core.Platform.Windows.RawInput
{
    /// <summary>
    /// RI_KEY_* flags of a raw keyboard input.
    /// </summary>
    [Flags]
    public enum RawKeyboardFlags
    {
        None = 0,
        /// <summary>The key went up (RI_KEY_BREAK); without it the key went down.</summary>
        Up = 0x01,
        /// <summary>RI_KEY_E0: the scan code has the E0 prefix.</summary>
        LeftKey = 0x02,
        /// <summary>RI_KEY_E1: the scan code has the E1 prefix.</summary>
        RightKey = 0x04,
    }
}
