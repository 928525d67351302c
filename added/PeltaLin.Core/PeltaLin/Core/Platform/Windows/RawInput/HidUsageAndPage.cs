using System;

namespace PeltaLin.Core.Platform.Windows.RawInput
{
    /// <summary>
    /// A HID usage page and usage, which name the kind of device a registration is for.
    /// </summary>
    public struct HidUsageAndPage : IEquatable<HidUsageAndPage>
    {
        /// <summary>Generic desktop page (1), keyboard usage (6).</summary>
        public static readonly HidUsageAndPage Keyboard = new HidUsageAndPage(0x01, 0x06);

        public HidUsageAndPage(ushort usagePage, ushort usage)
        {
            UsagePage = usagePage;
            Usage = usage;
        }

        public ushort UsagePage { get; }

        public ushort Usage { get; }

        public bool Equals(HidUsageAndPage other)
        {
            return UsagePage == other.UsagePage && Usage == other.Usage;
        }

        public override bool Equals(object obj)
        {
            return obj is HidUsageAndPage && Equals((HidUsageAndPage)obj);
        }

        public override int GetHashCode()
        {
            return (UsagePage << 16) | Usage;
        }
    }
}
