/*
 * Holds an optional start date and end date for a span.
 */
using System;

namespace PeltaLin.UIKit.Controls
{
    public struct DayRange
    {
        public DateTime? DateStart { get; set; }
        public DateTime? DateEnd { get; set; }
    }
}
