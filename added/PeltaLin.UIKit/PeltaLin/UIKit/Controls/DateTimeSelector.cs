/*
 * Keeps a ListBox selection and five nullable date parts in step over a list of DateTimeInfo
 * entries, optionally showing only one page of them. The ListBox always shows _displayItems, a
 * copy of the current page of DateTimeSource. FillDisplayItems rebuilds that copy, and
 * RefreshDisplayItems refills it and reselects through SyncSelectionFromParts whenever the source,
 * its contents or PageSize change. Setting a part searches the whole source for the first enabled
 * entry matching every used part, turning to that entry's page if needed. A user pick goes the
 * other way in OnSelectionChanged, writing parts back and raising their events, while
 * _isSyncingSelection keeps each direction from setting off the other.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// List of <see cref="DateTimeInfo"/> entries (DateTimeSource) to pick one from; the part the
    /// year, month, day, hour and minute pickers are built on. Each of SelectedYear ... SelectedMinute
    /// that a picker has set takes part in the selection: setting them selects the entry that matches
    /// them all, and picking an entry writes its parts back and raises the matching ...Changed event.
    /// With PageSize set only one page of entries is shown (PreviousPageCommand / NextPageCommand turn
    /// pages).
    /// </summary>
    public class DateTimeSelector : ListBox
    {
        /// <summary>
        /// Both commands are handled by the bindings added in the constructor, so only commands
        /// routed through this control, from elements inside it or aimed at it, reach TurnPage.
        /// </summary>
        public static readonly RoutedCommand PreviousPageCommand = new RoutedCommand("PreviousPage", typeof(DateTimeSelector));
        public static readonly RoutedCommand NextPageCommand = new RoutedCommand("NextPage", typeof(DateTimeSelector));

        /// <summary>
        /// The values double as indexes into _usedParts, so the order Year to Minute is also the
        /// order in which UsedParts yields them.
        /// </summary>
        private enum Part { Year, Month, Day, Hour, Minute }

        /// <summary>
        /// Page buffer the ListBox shows; it holds the same DateTimeInfo objects as DateTimeSource,
        /// so an entry found in the source can be selected directly once it is on the shown page.
        /// </summary>
        private readonly ObservableCollection<DateTimeInfo> _displayItems = new ObservableCollection<DateTimeInfo>();
        /// <summary>
        /// One flag per Part, set the first time that part's property changes and never cleared
        /// here, so the part counts in matching from then on.
        /// </summary>
        private readonly bool[] _usedParts = new bool[5];
        /// <summary>
        /// True while the control itself changes SelectedItem, the display list or a part property,
        /// so the callbacks this triggers do not start the opposite sync.
        /// </summary>
        private bool _isSyncingSelection;
        /// <summary>
        /// Index in DateTimeSource of the first shown entry; it has meaning only while PageSize is
        /// above zero.
        /// </summary>
        private int _pageStartIndex;

        public DateTimeSelector()
        {
            // The ListBox never sees DateTimeSource directly, only the page buffer.
            ItemsSource = _displayItems;
            // Previous is enabled while the shown page does not start at the first entry.
            CommandBindings.Add(new CommandBinding(PreviousPageCommand,
                (s, e) => TurnPage(-1), (s, e) => e.CanExecute = PageSize != null && _pageStartIndex > 0));
            // Next is enabled while entries remain after the shown page, e.g. start 14, PageSize 7
            // and 25 entries give 21 < 25.
            CommandBindings.Add(new CommandBinding(NextPageCommand,
                (s, e) => TurnPage(1), (s, e) => e.CanExecute = PageSize != null && _pageStartIndex + PageSize.Value < SourceCount));
        }

        #region DateTimeSource

        public static readonly DependencyProperty DateTimeSourceProperty =
            DependencyProperty.Register("DateTimeSource", typeof(ObservableCollection<DateTimeInfo>), typeof(DateTimeSelector),
                new PropertyMetadata(null, DateTimeSourcePropertyChangedCallback));

        public ObservableCollection<DateTimeInfo> DateTimeSource
        {
            get { return (ObservableCollection<DateTimeInfo>)GetValue(DateTimeSourceProperty); }
            set { SetValue(DateTimeSourceProperty, value); }
        }

        private static void DateTimeSourcePropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var selector = (DateTimeSelector)d;
            // Moves the CollectionChanged handler from the old collection to the new one, so edits
            // to a replaced collection no longer refresh this control.
            if (e.OldValue is ObservableCollection<DateTimeInfo> oldSource)
            {
                oldSource.CollectionChanged -= selector.DateTimeSourceCollectionChanged;
            }
            if (e.NewValue is ObservableCollection<DateTimeInfo> newSource)
            {
                newSource.CollectionChanged += selector.DateTimeSourceCollectionChanged;
            }
            // A new source opens on its first page; the sync inside RefreshDisplayItems may still
            // jump to the page of the matching entry.
            selector._pageStartIndex = 0;
            selector.RefreshDisplayItems();
        }

        private void DateTimeSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Any add, remove, move or reset rebuilds the page and reselects; the details of the
            // event are not used.
            RefreshDisplayItems();
        }

        /// <summary>
        /// Zero when no source is set, which keeps NextPage disabled.
        /// </summary>
        private int SourceCount => DateTimeSource?.Count ?? 0;

        #endregion

        #region PageSize

        /// <summary>
        /// A new PageSize keeps the current start index; FillDisplayItems pulls it back when it
        /// lies past the end.
        /// </summary>
        public static readonly DependencyProperty PageSizeProperty =
            DependencyProperty.Register("PageSize", typeof(int?), typeof(DateTimeSelector),
                new PropertyMetadata(null, (d, e) => ((DateTimeSelector)d).RefreshDisplayItems()));

        /// <summary>
        /// Number of entries shown at once; null shows all.
        /// </summary>
        public int? PageSize
        {
            get { return (int?)GetValue(PageSizeProperty); }
            set { SetValue(PageSizeProperty, value); }
        }

        #endregion

        #region selected parts

        public static readonly DependencyProperty SelectedYearProperty = RegisterPart("SelectedYear", Part.Year);
        public static readonly DependencyProperty SelectedMonthProperty = RegisterPart("SelectedMonth", Part.Month);
        public static readonly DependencyProperty SelectedDayProperty = RegisterPart("SelectedDay", Part.Day);
        public static readonly DependencyProperty SelectedHourProperty = RegisterPart("SelectedHour", Part.Hour);
        public static readonly DependencyProperty SelectedMinuteProperty = RegisterPart("SelectedMinute", Part.Minute);

        public int? SelectedYear
        {
            get { return (int?)GetValue(SelectedYearProperty); }
            set { SetValue(SelectedYearProperty, value); }
        }

        public int? SelectedMonth
        {
            get { return (int?)GetValue(SelectedMonthProperty); }
            set { SetValue(SelectedMonthProperty, value); }
        }

        public int? SelectedDay
        {
            get { return (int?)GetValue(SelectedDayProperty); }
            set { SetValue(SelectedDayProperty, value); }
        }

        public int? SelectedHour
        {
            get { return (int?)GetValue(SelectedHourProperty); }
            set { SetValue(SelectedHourProperty, value); }
        }

        public int? SelectedMinute
        {
            get { return (int?)GetValue(SelectedMinuteProperty); }
            set { SetValue(SelectedMinuteProperty, value); }
        }

        public event EventHandler SelectedYearChanged;
        public event EventHandler SelectedMonthChanged;
        public event EventHandler SelectedDayChanged;
        public event EventHandler SelectedHourChanged;
        public event EventHandler SelectedMinuteChanged;

        /// <summary>
        /// All five part properties share one change callback that carries which part changed, so
        /// OnPartChanged handles them alike.
        /// </summary>
        private static DependencyProperty RegisterPart(string name, Part part)
        {
            return DependencyProperty.Register(name, typeof(int?), typeof(DateTimeSelector),
                new PropertyMetadata(null, (d, e) => ((DateTimeSelector)d).OnPartChanged(part)));
        }

        private void OnPartChanged(Part part)
        {
            // Any change marks the part used, including a change to null; a null part never equals
            // an entry's int value, so no entry matches while it is null.
            _usedParts[(int)part] = true;
            // Changes made by the control itself are skipped here, which keeps the write-back in
            // OnSelectionChanged from searching and reselecting again.
            if (!_isSyncingSelection)
            {
                SyncSelectionFromParts();
            }
        }

        private DependencyProperty GetPartProperty(Part part)
        {
            // Minute is the fallback in this and the next two switches, covering the last Part
            // value.
            switch (part)
            {
                case Part.Year: return SelectedYearProperty;
                case Part.Month: return SelectedMonthProperty;
                case Part.Day: return SelectedDayProperty;
                case Part.Hour: return SelectedHourProperty;
                default: return SelectedMinuteProperty;
            }
        }

        private static int GetPartValue(DateTime dateTime, Part part)
        {
            switch (part)
            {
                case Part.Year: return dateTime.Year;
                case Part.Month: return dateTime.Month;
                case Part.Day: return dateTime.Day;
                case Part.Hour: return dateTime.Hour;
                default: return dateTime.Minute;
            }
        }

        private void RaisePartChanged(Part part)
        {
            switch (part)
            {
                case Part.Year: SelectedYearChanged?.Invoke(this, EventArgs.Empty); break;
                case Part.Month: SelectedMonthChanged?.Invoke(this, EventArgs.Empty); break;
                case Part.Day: SelectedDayChanged?.Invoke(this, EventArgs.Empty); break;
                case Part.Hour: SelectedHourChanged?.Invoke(this, EventArgs.Empty); break;
                default: SelectedMinuteChanged?.Invoke(this, EventArgs.Empty); break;
            }
        }

        /// <summary>
        /// Re-reads _usedParts each time it is enumerated and yields the used parts in Part order.
        /// </summary>
        private IEnumerable<Part> UsedParts => Enumerable.Range(0, _usedParts.Length).Where(i => _usedParts[i]).Select(i => (Part)i);

        #endregion

        /// <summary>
        /// Highlights the entries whose time is in dateTimes; isAdjacent tells whether two
        /// neighbouring entries belong to one highlighted band.
        /// </summary>
        public void Highlight(IEnumerable<DateTime> dateTimes, Func<DateTime, DateTime, bool> isAdjacent)
        {
            // A collection is passed on as it is and any other sequence is copied once into a
            // HashSet; a null argument becomes an empty set.
            var set = dateTimes as ICollection<DateTime> ?? new HashSet<DateTime>(dateTimes ?? Enumerable.Empty<DateTime>());
            DateTimeInfo.Highlight(DateTimeSource, set, isAdjacent);
        }

        private void SyncSelectionFromParts()
        {
            var source = DateTimeSource;
            DateTimeInfo match = null;
            var index = -1;
            // With no source or no used part, match stays null and the assignment below clears the
            // selection.
            if (source != null && UsedParts.Any())
            {
                // Searches the whole source, not only the shown page, and stops at the first
                // enabled entry whose every used part equals its property.
                for (var i = 0; i < source.Count; i++)
                {
                    var item = source[i];
                    if (item.IsEnabled && UsedParts.All(p => (int?)GetValue(GetPartProperty(p)) == GetPartValue(item.DateTime, p)))
                    {
                        match = item;
                        index = i;
                        break;
                    }
                }
            }
            // Turns the page only when the match lies outside the shown range, e.g. PageSize 7 and
            // a match at index 17 give a start of 17 / 7 * 7 = 14, showing entries 14 to 20.
            if (match != null && PageSize is int size && size > 0
                && (index < _pageStartIndex || index >= _pageStartIndex + size))
            {
                _pageStartIndex = index / size * size;
                FillDisplayItems();
            }
            // Guarded so the SelectionChanged raised by this assignment does not write parts back.
            _isSyncingSelection = true;
            try
            {
                SelectedItem = match;
            }
            finally
            {
                _isSyncingSelection = false;
            }
        }

        private void RefreshDisplayItems()
        {
            // Refills first so the entry SyncSelectionFromParts selects is already among the
            // ListBox's items.
            FillDisplayItems();
            SyncSelectionFromParts();
        }

        private void FillDisplayItems()
        {
            // Guarded so selection events raised while the buffer is cleared and refilled are not
            // taken for a user pick.
            _isSyncingSelection = true;
            try
            {
                _displayItems.Clear();
                var source = DateTimeSource;
                if (source == null)
                {
                    // With no source the list stays empty, and the finally block still clears the
                    // flag.
                    return;
                }
                IEnumerable<DateTimeInfo> items = source;
                // A PageSize of zero or below shows every entry, as null does.
                if (PageSize is int size && size > 0)
                {
                    // Clamps a start past the end to the last page: 20 entries, PageSize 7 and
                    // start 21 give (20 - 1) / 7 * 7 = 14, and an empty source gives 0.
                    if (_pageStartIndex >= source.Count)
                    {
                        _pageStartIndex = Math.Max(0, (source.Count - 1) / size * size);
                    }
                    items = source.Skip(_pageStartIndex).Take(size);
                }
                foreach (var item in items)
                {
                    _displayItems.Add(item);
                }
            }
            finally
            {
                _isSyncingSelection = false;
            }
        }

        private void TurnPage(int direction)
        {
            // Without a positive PageSize there are no pages, so the command does nothing.
            if (!(PageSize is int size) || size <= 0)
            {
                return;
            }
            var start = _pageStartIndex + direction * size;
            // Refuses a move before the first entry or past the last, e.g. start 14, PageSize 7
            // and 20 entries: Next gives 21 >= 20 and the page stays.
            if (start < 0 || start >= SourceCount)
            {
                return;
            }
            _pageStartIndex = start;
            FillDisplayItems();
            _isSyncingSelection = true;
            try
            {
                // Picks the first enabled entry on the new page that matches the used parts, or
                // clears the selection; the part properties stay as they were, so turning back can
                // reselect the match.
                var selected = _displayItems.FirstOrDefault(item => item.IsEnabled
                    && UsedParts.All(p => (int?)GetValue(GetPartProperty(p)) == GetPartValue(item.DateTime, p)));
                SelectedItem = selected;
            }
            finally
            {
                _isSyncingSelection = false;
            }
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            // Ignores changes the control made itself and any deselection, so only a user pick of
            // an entry reaches the write-back.
            if (_isSyncingSelection || !(SelectedItem is DateTimeInfo info))
            {
                return;
            }
            var changed = new List<Part>();
            _isSyncingSelection = true;
            try
            {
                // Only used parts are written, so a part no picker has set stays null; ToList
                // takes the list once before the writes.
                foreach (var part in UsedParts.ToList())
                {
                    var property = GetPartProperty(part);
                    var value = GetPartValue(info.DateTime, part);
                    if ((int?)GetValue(property) != value)
                    {
                        // SetCurrentValue changes the value without removing a binding set on the
                        // property, so a two-way bound picker still gets it.
                        SetCurrentValue(property, value);
                        changed.Add(part);
                    }
                }
            }
            finally
            {
                _isSyncingSelection = false;
            }
            // Events are raised only after the flag is cleared and only for parts whose value
            // really changed, so a handler that sets a part again starts a normal sync.
            foreach (var part in changed)
            {
                RaisePartChanged(part);
            }
        }

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            if (element is ListBoxItem container && item is DateTimeInfo info)
            {
                // A disabled entry gets a disabled container, so it cannot be picked in the list;
                // the state is copied only when the container is prepared.
                container.IsEnabled = info.IsEnabled;
            }
        }
    }
}
