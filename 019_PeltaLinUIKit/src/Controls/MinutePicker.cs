using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.UIKit.Controls
{
    //
    //  Handles MinuteInfo data type.
    //
    public struct MinuteInfo
    {
        //
        // Returns a list of minutes that are included in the list.
        // Range: 0-59
        public List<int> Minutes { get; set; }
    }

    /// <summary>
    /// Picker limited to the minutes in MinuteInfo. SelectedMinute is pushed to the template's
    /// PART_MinuteSelector and read back from it.
    /// </summary>
    public class MinutePicker : Control
    {
        //
        //  Constructor.
        //
        public MinutePicker()
        {
            // This assignment runs the coerce and changed callbacks, which also choose the first
            // SelectedMinute.
            MinuteInfo = DateTimeRange.Minute.All;
        }


        //
        //  Handles selected minute data type.
        //
        public static readonly DependencyProperty SelectedMinuteProperty =
        DependencyProperty.Register("SelectedMinute", typeof(int), typeof(MinutePicker),
        new PropertyMetadata(0, SelectedMinutePropertyChangedCallback, SelectedMinuteCoerceValueCallback));
        public int SelectedMinute
        {
            get { return (int)GetValue(SelectedMinuteProperty); }

            set
            {
                SetValue(SelectedMinuteProperty, value);
            }
        }

        public event EventHandler SelectedMinuteChanged;

        private DateTimeSelector _minuteSelector;
        private const string PART_MINUTESELECTOR = "PART_MinuteSelector";

        //
        //  Invokes when SelectedMinuteProperty value changes.
        //
        public static void SelectedMinutePropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as MinutePicker;

            if (control == null)
            {
                return;
            }

            // Skips the push when the coerced value equals the old one.
            if (e.NewValue.Equals(e.OldValue))
            {
                return;
            }
            // The selector exists only after OnApplyTemplate, which copies SelectedMinute across
            // itself.
            if (control._minuteSelector != null)
            {
                control._minuteSelector.SelectedMinute = (int)e.NewValue;
            }
        }

        //
        //  Handles SelectedMinuteProperty value when SelectedMinute is initialized.
        //  Ensures the selector will only accept values within range 0-59
        private static object SelectedMinuteCoerceValueCallback(DependencyObject d, object baseValue)
        {
            // Clamps rather than rejects: -1 gives 0 and 75 gives 59. Membership in
            // MinuteInfo.Minutes is not checked.
            int minute = (int)baseValue;
            if (minute < 0)
            {
                return 0;
            }

            if (minute > 59)
            {
                return 59;
            }

            return minute;
        }

        //  Handles MinuteInfoProperty data type.
        //  With this setter, you can only choose what minutes you want to display.
        public static readonly DependencyProperty MinuteInfoProperty =
        DependencyProperty.Register("MinuteInfo", typeof(MinuteInfo), typeof(MinutePicker),
        new PropertyMetadata(new MinuteInfo(), MinuteInfoPropertyChangedCallback, MinuteInfoCoerceValueCallback));
        public MinuteInfo MinuteInfo
        {
            get { return (MinuteInfo)GetValue(MinuteInfoProperty); }
            set { SetValue(MinuteInfoProperty, value); }
        }

        //
        //  Invoked when MinuteInfoProperty gets a new value.
        //
        private static void MinuteInfoPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as MinutePicker;
            if (control == null)
            {
                return;
            }

            var minuteInfo = (MinuteInfo)e.NewValue;
            // Coercion has already run, so Minutes is not null. It is empty only when every
            // supplied minute lay outside 0-59, e.g. {60, 90}.
            if (minuteInfo.Minutes.Any())
            {
                // Uses the current clock minute when it is allowed. Otherwise it uses the lowest
                // allowed minute, since coercion sorted the list.
                if (minuteInfo.Minutes.Contains(DateTime.Now.Minute))
                {
                    control.SelectedMinute = DateTime.Now.Minute;
                }
                else
                {
                    control.SelectedMinute = minuteInfo.Minutes.First();
                }
            }
            else
            {
                // With no allowed minutes the selector is cleared, while SelectedMinute keeps its
                // previous value.
                if (control._minuteSelector != null)
                {
                    control._minuteSelector.SelectedMinute = null;
                }
            }

            control.UpdateDisplayMinuteList();
        }

        //
        //  Handles MinuteInfo data type when a new MinuteInfo value is set to value.
        //  This ensures that the values set in the list are only valid.
        private static object MinuteInfoCoerceValueCallback(DependencyObject d, object baseValue)
        {
            MinuteInfo value = (MinuteInfo)baseValue;
            var cleaned = new HashSet<int>();
            // A null or empty Minutes list falls back to DateTimeRange.Minute.All.
            value = value.Minutes != null && value.Minutes.Any() ? value : DateTimeRange.Minute.All;

            foreach (var item in value.Minutes)
            {
                if (item < 0 || item > 59)
                {
                    continue;
                }
                // The set drops duplicates, so {30, 0, 30, 61} ends up as [0, 30].
                cleaned.Add(item);
            }

            value.Minutes = cleaned.OrderBy(item => item).ToList();

            return value;
        }

        //
        //  Invoked when it can be called.
        //  Binding, navigating and updating UI controls through its variable name.
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The template must hold a DateTimeSelector named PART_MinuteSelector. A missing part
            // throws here.
            _minuteSelector = (DateTimeSelector)Template.FindName(PART_MINUTESELECTOR, this);
            if (_minuteSelector == null)
            {
                throw new NullReferenceException();
            }

            // The items are filled in before SelectedMinute is copied, so the selected minute is
            // already among them.
            UpdateDisplayMinuteList();

            _minuteSelector.SelectedMinute = SelectedMinute;
            // A null selection leaves SelectedMinute unchanged, but SelectedMinuteChanged still
            // fires.
            _minuteSelector.SelectedMinuteChanged += (s, e) =>
            {
                if (_minuteSelector.SelectedMinute.HasValue)
                {
                    SelectedMinute = _minuteSelector.SelectedMinute.Value;
                }

                SelectedMinuteChanged?.Invoke(this, EventArgs.Empty);
            };
        }

        //
        //  Updates the MinutePicker's UI controls. It shaves or adds minute numbers that gets
        //  shown on the UI. To increase the number range range, change the value
        //  of the range variable in ui.DateTimeRange.Minute.All file.
        private void UpdateDisplayMinuteList()
        {
            if (_minuteSelector == null)
            {
                return;
            }

            // A new collection replaces the old items instead of clearing them.
            _minuteSelector.DateTimeSource = new System.Collections.ObjectModel.ObservableCollection<DateTimeInfo>();

            var sortedMinutes = MinuteInfo.Minutes.ToList().OrderBy(item => item);

            for (var i = 0; i < sortedMinutes.Count(); i++)
            {
                var item = sortedMinutes.ElementAt(i);
                if (item < 0 || item > 59)
                {
                    continue;
                }

                // Only the minute carries meaning; the date is 1 January of year 1 at hour 0.
                _minuteSelector.DateTimeSource.Add(new DateTimeInfo
                {
                    DateTime = new DateTime(1, 1, 1, 0, item, 0)
                });
            }
        }
    }
}
