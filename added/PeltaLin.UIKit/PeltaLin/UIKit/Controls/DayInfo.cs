using System;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// The month a <see cref="DayPicker"/> shows, and which of its days cannot be picked.
    /// </summary>
    public class DayInfo
    {
        public int Year { get; set; }

        public int Month { get; set; }

        /// <summary>
        /// Returns true for a day that cannot be picked; null marks none.
        /// </summary>
        public Func<DateTime, bool> UnselectableDayFilter { get; set; }
    }
}
