using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.UIKit.Controls
{
    //
    //  Handles MonthInfo data type.
    //
    public struct MonthInfo
    {
        //
        // Returns a list of months that are included in the list.
        // Range: 1-12
        public List<int> Months { get; set; }
    }

    /// <summary>
    /// Picker limited to the months in MonthInfo. SelectedMonth is pushed to the template's
    /// PART_MonthSelector and read back from it.
    /// </summary>
    public class MonthPicker : Control
    {
        //
        //  Constructor.
        //
        public MonthPicker()
        {
            // This assignment runs the coerce and changed callbacks, which also choose the first
            // SelectedMonth.
            MonthInfo = DateTimeRange.Month.All;
        }

        //
        //  Handles selected month data type.
        //
        public static readonly DependencyProperty SelectedMonthProperty =
        DependencyProperty.Register("SelectedMonth", typeof(int), typeof(MonthPicker),
        new PropertyMetadata(1, SelectedMonthPropertyChangedCallback, SelectedMonthCoerceValueCallback));
        public int SelectedMonth
        {
            get { return (int)GetValue(SelectedMonthProperty); }

            set
            {
                SetValue(SelectedMonthProperty, value);
            }
        }

        public event EventHandler SelectedMonthChanged;

        private DateTimeSelector _monthSelector;
        private const string PART_MONTHSELECTOR = "PART_MonthSelector";

        //
        //  Invokes when SelectedMonthProperty value changes.
        //
        public static void SelectedMonthPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as MonthPicker;

            if (control == null)
            {
                return;
            }

            // Skips the push when the coerced value equals the old one.
            if (e.NewValue.Equals(e.OldValue))
            {
                return;
            }

            // The selector exists only after OnApplyTemplate, which copies SelectedMonth across
            // itself.
            if (control._monthSelector != null)
            {
                control._monthSelector.SelectedMonth = (int)e.NewValue;
            }
        }

        //
        //  Handles SelectedMonthProperty value when SelectedMonth is initialized.
        //  Ensures the selector will only accept values within range 1-12
        private static object SelectedMonthCoerceValueCallback(DependencyObject d, object baseValue)
        {
            // Clamps rather than rejects: 0 gives 1 and 13 gives 12. Membership in
            // MonthInfo.Months is not checked.
            int month = (int)baseValue;
            if (month < 1)
            {
                return 1;
            }

            if (month > 12)
            {
                return 12;
            }

            return month;
        }

        //
        //  Handles MonthInfoProperty data type.
        //  With this setter, you can only choose what months you want to display.
        public static readonly DependencyProperty MonthInfoProperty =
        DependencyProperty.Register("MonthInfo", typeof(MonthInfo), typeof(MonthPicker),
        new PropertyMetadata(new MonthInfo(), MonthInfoPropertyChangedCallback, MonthInfoCoerceValueCallback));
        public MonthInfo MonthInfo
        {
            get { return (MonthInfo)GetValue(MonthInfoProperty); }
            set { SetValue(MonthInfoProperty, value); }
        }

        //
        //  Invoked when MonthInfoProperty gets a new value.
        //
        private static void MonthInfoPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as MonthPicker;
            if (control == null)
            {
                return;
            }

            var monthInfo = (MonthInfo)e.NewValue;
            // Coercion has already run, so Months is not null. It is empty only when every
            // supplied month lay outside 1-12, e.g. {0, 13}.
            if (monthInfo.Months.Any())
            {
                // Uses the current month when it is allowed. Otherwise it uses the lowest allowed
                // month, since coercion sorted the list.
                if (monthInfo.Months.Contains(DateTime.Now.Month))
                {
                    control.SelectedMonth = DateTime.Now.Month;
                }
                else
                {
                    control.SelectedMonth = monthInfo.Months.First();
                }
            }
            else
            {
                // With no allowed months the selector is cleared, while SelectedMonth keeps its
                // previous value.
                if (control._monthSelector != null)
                {
                    control._monthSelector.SelectedMonth = null;
                }
            }

            control.UpdateDisplayMonthList();
        }

        //
        //  Handles MonthInfo data type when a new MonthInfo value is set to value.
        //  This ensures that the values set in the list are only valid.
        private static object MonthInfoCoerceValueCallback(DependencyObject d, object baseValue)
        {
            MonthInfo value = (MonthInfo)baseValue;
            var cleaned = new HashSet<int>();
            // A null or empty Months list falls back to DateTimeRange.Month.All.
            value = value.Months != null && value.Months.Any() ? value : DateTimeRange.Month.All;

            foreach (var item in value.Months)
            {
                if (item < 1 || item > 12)
                {
                    continue;
                }
                // The set drops duplicates, so {12, 1, 12, 0} ends up as [1, 12].
                cleaned.Add(item);
            }

            value.Months = cleaned.OrderBy(item => item).ToList();

            return value;
        }

        //
        //  Invoked when it can be called.
        //  Binding, navigating and updating UI controls through its variable name.
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The template must hold a DateTimeSelector named PART_MonthSelector. A missing part
            // throws here.
            _monthSelector = (DateTimeSelector)Template.FindName(PART_MONTHSELECTOR, this);
            if (_monthSelector == null)
            {
                throw new NullReferenceException();
            }

            // The items are filled in before SelectedMonth is copied, so the selected month is
            // already among them.
            UpdateDisplayMonthList();

            _monthSelector.SelectedMonth = SelectedMonth;
            // A null selection leaves SelectedMonth unchanged, but SelectedMonthChanged still
            // fires.
            _monthSelector.SelectedMonthChanged += (s, e) =>
            {
                if (_monthSelector.SelectedMonth.HasValue)
                {
                    SelectedMonth = _monthSelector.SelectedMonth.Value;
                }

                SelectedMonthChanged?.Invoke(this, EventArgs.Empty);
            };
        }

        //
        //  Updates the MonthPicker's UI controls. It shaves or adds month numbers that gets
        //  shown on the UI. To increase the number range range, change the value
        //  of the range variable in ui.DateTimeRange.Month.All file.
        private void UpdateDisplayMonthList()
        {
            if (_monthSelector == null)
            {
                return;
            }

            // A new collection replaces the old items instead of clearing them.
            _monthSelector.DateTimeSource = new System.Collections.ObjectModel.ObservableCollection<DateTimeInfo>();

            var sortedMonths = MonthInfo.Months.ToList().OrderBy(item => item);

            for (var i = 0; i < sortedMonths.Count(); i++)
            {
                var item = sortedMonths.ElementAt(i);
                if (item < 1 || item > 12)
                {
                    continue;
                }

                // Only the month carries meaning; each entry is day 1 of year 1.
                _monthSelector.DateTimeSource.Add(new DateTimeInfo
                {
                    DateTime = new DateTime(1, item, 1)
                });
            }
        }
    }
}
