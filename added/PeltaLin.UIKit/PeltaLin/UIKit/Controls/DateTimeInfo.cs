using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// One entry (a year, month, day, hour or minute) offered by a <see cref="DateTimeSelector"/>.
    /// Highlighted entries that follow each other form one band: the first is marked
    /// IsHighlightStart, the last IsHighlightEnd.
    /// </summary>
    public class DateTimeInfo : INotifyPropertyChanged
    {
        private bool _isHighlighted;
        private bool _isHighlightStart;
        private bool _isHighlightEnd;

        public DateTime DateTime { get; set; }

        /// <summary>
        /// False for entries shown but not selectable.
        /// </summary>
        public bool IsEnabled { get; set; } = true;

        public bool IsHighlighted
        {
            get { return _isHighlighted; }
            set { SetField(ref _isHighlighted, value, nameof(IsHighlighted)); }
        }

        public bool IsHighlightStart
        {
            get { return _isHighlightStart; }
            set { SetField(ref _isHighlightStart, value, nameof(IsHighlightStart)); }
        }

        public bool IsHighlightEnd
        {
            get { return _isHighlightEnd; }
            set { SetField(ref _isHighlightEnd, value, nameof(IsHighlightEnd)); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void SetField(ref bool field, bool value, string propertyName)
        {
            if (field == value)
            {
                return;
            }
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Marks the entries of items whose DateTime is in dateTimes as highlighted. Two highlighted
        /// entries next to each other in the list belong to one band when isAdjacent says so; a band
        /// starts at an entry whose previous neighbour does not continue it, and ends likewise.
        /// </summary>
        internal static void Highlight(IList<DateTimeInfo> items, ICollection<DateTime> dateTimes, Func<DateTime, DateTime, bool> isAdjacent)
        {
            if (items == null)
            {
                return;
            }
            for (var i = 0; i < items.Count; i++)
            {
                var item = items[i];
                item.IsHighlighted = dateTimes != null && dateTimes.Contains(item.DateTime);
            }
            for (var i = 0; i < items.Count; i++)
            {
                var item = items[i];
                if (!item.IsHighlighted)
                {
                    item.IsHighlightStart = false;
                    item.IsHighlightEnd = false;
                    continue;
                }
                item.IsHighlightStart = !(i > 0 && Continues(items[i - 1], item, isAdjacent));
                item.IsHighlightEnd = !(i < items.Count - 1 && Continues(item, items[i + 1], isAdjacent));
            }
        }

        private static bool Continues(DateTimeInfo first, DateTimeInfo second, Func<DateTime, DateTime, bool> isAdjacent)
        {
            return first.IsHighlighted && second.IsHighlighted
                && (isAdjacent == null || isAdjacent(first.DateTime, second.DateTime));
        }
    }
}
