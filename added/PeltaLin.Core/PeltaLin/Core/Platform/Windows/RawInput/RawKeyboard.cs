namespace PeltaLin.Core.Platform.Windows.RawInput
{
    /// <summary>
    /// The keyboard part of a raw input (RAWKEYBOARD).
    /// </summary>
    public struct RawKeyboard
    {
        internal RawKeyboard(NativeMethods.RAWKEYBOARD native)
        {
            ScanCode = native.MakeCode;
            Flags = (RawKeyboardFlags)native.Flags;
            VirutalKey = native.VKey;
            WindowMessage = (int)native.Message;
            ExtraInformation = native.ExtraInformation;
        }

        public int ScanCode { get; }

        public RawKeyboardFlags Flags { get; }

        /// <summary>The virtual key code (VK_*).</summary>
        public int VirutalKey { get; }

        /// <summary>The window message the key makes (WM_KEYDOWN, WM_KEYUP, ...).</summary>
        public int WindowMessage { get; }

        public uint ExtraInformation { get; }
    }
}
