using System.Collections.Generic;

namespace PeltaLin.Core.Platform.Windows.RawInput
{
    /// <summary>
    /// A raw keyboard input. Enable tells whether it came within InputCharInterval milliseconds
    /// of the previous input of the same device, as a scanner or card reader types; the first
    /// input of a device and input typed slower are not enabled.
    /// </summary>
    public class RawInputKeyboardData : WindowsRawInputData
    {
        private static readonly Dictionary<RawInputDeviceHandle, int> lastInputTicks = new Dictionary<RawInputDeviceHandle, int>();

        private readonly int? elapsedSincePrevious;

        /// <summary>
        /// The longest time in milliseconds between two inputs of one device for the later one to
        /// be enabled.
        /// </summary>
        public static int InputCharInterval { get; set; }

        internal RawInputKeyboardData(RawInputHeader header, RawKeyboard keyboard, int tickCount)
            : base(header)
        {
            Keyboard = keyboard;
            lock (lastInputTicks)
            {
                int last;
                if (lastInputTicks.TryGetValue(header.DeviceHandle, out last))
                {
                    elapsedSincePrevious = unchecked(tickCount - last);
                }
                lastInputTicks[header.DeviceHandle] = tickCount;
            }
        }

        public RawKeyboard Keyboard { get; }

        /// <summary>
        /// Compared with InputCharInterval when read, so a change of the interval applies to
        /// input already read.
        /// </summary>
        public bool Enable
        {
            get { return elapsedSincePrevious.HasValue && elapsedSincePrevious.Value <= InputCharInterval; }
        }
    }
}
