/*
 * Shows one month as a list of days for picking a single day, feeding a DateTimeSelector template
 * part and mirroring its selection. DayInfo sets the year, the month and a filter for unselectable
 * days. Changing DayInfo or ShowPreviousAndNextMonthDays rebuilds the day list, while coercion
 * keeps SelectedDay inside the month. The template part is found in OnApplyTemplate; until then
 * the rebuild does nothing and selection changes stay on the control. Selection flows both ways:
 * SelectedDay is pushed into the selector, and the selector's changes are written back and
 * reported through SelectedDayChanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.UIKit.Controls
{
    public class DayPicker : Control
    {
        /// <summary>
        /// Starts on the current year and month. Setting DayInfo here runs its coercion and change
        /// callbacks, which select today's day.
        /// </summary>
        public DayPicker()
        {
            DayInfo = new DayInfo() {Year = DateTime.Now.Year, Month = DateTime.Now.Month};
        }

        #region SelectedDay

        /// <summary>
        /// Defaults to 1, and every value passes through SelectedDayCoerceValueCallback before it
        /// is stored.
        /// </summary>
        public static readonly DependencyProperty SelectedDayProperty =
            DependencyProperty.Register("SelectedDay", typeof(int), typeof(DayPicker),
                new PropertyMetadata(1, SelectedDayPropertyChangedCallback, SelectedDayCoerceValueCallback));

        public int SelectedDay
        {
            get { return (int) GetValue(SelectedDayProperty); }
            set { SetValue(SelectedDayProperty, value); }
        }

        public static void SelectedDayPropertyChangedCallback(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            var picker = d as DayPicker;
            if (picker != null)
            {
                if (!e.NewValue.Equals(e.OldValue))
                {
                    // The value is pushed only on a real change. Before OnApplyTemplate there is
                    // no selector, so OnApplyTemplate pushes the stored value instead.
                    if (picker._daySelector != null)
                    {
                        picker._daySelector.SelectedDay = (int) e.NewValue;
                    }
                }
            }
        }

        /// <summary>
        /// Clamps into 1 through the number of days in DayInfo's month: with February 2023, 31
        /// gives 28 and 0 gives 1. Because it reads DayInfo, the DayInfo change callback re-runs it
        /// through CoerceValue.
        /// </summary>
        private static object SelectedDayCoerceValueCallback(DependencyObject d, object baseValue)
        {
            var picker = d as DayPicker;
            if (picker == null)
            {
                throw new Exception("实现内部错误");
            }

            var value = (int) baseValue;
            var daysInMonth = DateTime.DaysInMonth(picker.DayInfo.Year, picker.DayInfo.Month);
            if (value < 1)
            {
                return 1;
            }
            else if (value > daysInMonth)
            {
                return daysInMonth;
            }
            else
            {
                return value;
            }
        }

        #endregion

        #region DayInfo

        /// <summary>
        /// Each assignment is coerced into a valid year, month and non-null filter before the
        /// change callback runs.
        /// </summary>
        public static readonly DependencyProperty DayInfoProperty =
            DependencyProperty.Register("DayInfo", typeof(DayInfo), typeof(DayPicker),
                new PropertyMetadata(default(DayInfo), DayInfoPropertyChangedCallback,
                    DayInfoCoerceValueCallback));

        public DayInfo DayInfo
        {
            get { return (DayInfo) GetValue(DayInfoProperty); }
            set { SetValue(DayInfoProperty, value); }
        }

        private static void DayInfoPropertyChangedCallback(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            var picker = d as DayPicker;
            if (picker != null)
            {
                var dayInfo = (DayInfo) e.NewValue;
                // When the month being shown is the current one, the selection jumps to today.
                // Otherwise the previous SelectedDay is kept, clamped to the new month.
                if (dayInfo.Year == DateTime.Now.Year && dayInfo.Month == DateTime.Now.Month)
                {
                    picker.SelectedDay = DateTime.Now.Day;
                }
                else
                {
                    picker.CoerceValue(SelectedDayProperty);
                }

                // The list is rebuilt on every DayInfo change, even when the year and month stay
                // the same.
                picker.UpdateDisplayDayList();
            }
        }

        /// <summary>
        /// Limits Year to 1..9999 and Month to 1..12, the range that DateTime.DaysInMonth and the
        /// DateTime constructor accept. Replaces a null filter with one that marks no day
        /// unselectable.
        /// </summary>
        private static object DayInfoCoerceValueCallback(DependencyObject d, object baseValue)
        {
            var dayInfo = (DayInfo) baseValue;
            if (dayInfo.Year < 1)
            {
                dayInfo.Year = 1;
            }

            if (dayInfo.Year > 9999)
            {
                dayInfo.Year = 9999;
            }

            if (dayInfo.Month < 1)
            {
                dayInfo.Month = 1;
            }

            if (dayInfo.Month > 12)
            {
                dayInfo.Month = 12;
            }

            if (dayInfo.UnselectableDayFilter == null)
            {
                dayInfo.UnselectableDayFilter = time => false;
            }

            return dayInfo;
        }

        #endregion

        #region ShowPreviousAndNextMonthDays

        /// <summary>
        /// When true, the list is padded with days of the neighbouring months to fill whole
        /// Monday-to-Sunday weeks; changing it rebuilds the list.
        /// </summary>
        public static readonly DependencyProperty ShowPreviousAndNextMonthDaysProperty =
            DependencyProperty.Register("ShowPreviousAndNextMonthDays", typeof(bool), typeof(DayPicker),
                new PropertyMetadata(false, ShowPreviousAndNextMonthDaysPropertyChangedCallback));

        public bool ShowPreviousAndNextMonthDays
        {
            get { return (bool) GetValue(ShowPreviousAndNextMonthDaysProperty); }
            set { SetValue(ShowPreviousAndNextMonthDaysProperty, value); }
        }

        private static void ShowPreviousAndNextMonthDaysPropertyChangedCallback(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            var picker = d as DayPicker;
            if (picker != null)
            {
                picker.UpdateDisplayDayList();
            }
        }

        #endregion

        private DateTimeSelector _daySelector;
        private const string PART_DAYSELECTOR = "PART_DaySelector";

        /// <summary>
        /// The template must contain a DateTimeSelector named PART_DaySelector. A missing part
        /// throws NullReferenceException, and a part of another type fails the cast.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            _daySelector = (DateTimeSelector) Template.FindName(PART_DAYSELECTOR, this);
            if (_daySelector == null)
            {
                throw new NullReferenceException();
            }

            // The list is built before the stored selection is pushed into the selector.
            UpdateDisplayDayList();
            _daySelector.SelectedDay = SelectedDay;

            // A null selection from the selector is not written back, but SelectedDayChanged is
            // still raised. A value that is written back goes through the coercion and change
            // callbacks like any other assignment.
            _daySelector.SelectedDayChanged += (s, e) =>
            {
                if (_daySelector.SelectedDay != null) SelectedDay = _daySelector.SelectedDay.Value;
                SelectedDayChanged?.Invoke(this, EventArgs.Empty);
            };
        }

        /// <summary>
        /// Replaces the selector's source with a fresh collection for DayInfo's month, one entry
        /// per day plus any padding, and collects the days the filter rejects. Does nothing before
        /// the template is applied.
        /// </summary>
        private void UpdateDisplayDayList()
        {
            if (_daySelector == null)
            {
                return;
            }

            _daySelector.SelectedMonth = DayInfo.Month;
            _daySelector.SelectedYear = DayInfo.Year;

            _daySelector.DateTimeSource = new ObservableCollection<DateTimeInfo>();

            var unselectableDateTimeSet = new HashSet<DateTime>();

            var daysInMonth = DateTime.DaysInMonth(DayInfo.Year, DayInfo.Month);
            for (var i = 1; i <= daysInMonth; i++)
            {
                var currentDateTime = new DateTime(DayInfo.Year, DayInfo.Month, i);
                if (i == 1 && ShowPreviousAndNextMonthDays)
                {
                    // 第一天（前一个月的）
                    var weekday = currentDateTime.DayOfWeek == DayOfWeek.Sunday ? 7 : (int) currentDateTime.DayOfWeek;
                    // The weekday is renumbered Monday=1 through Sunday=7, so weekday-1 leading
                    // days are added. A month starting on Wednesday (3) gets Monday and Tuesday of
                    // the previous month.
                    for (var j = weekday - 1; j > 0; j--)
                    {
                        var dateTime = currentDateTime.AddDays(-j);
                        // Padding days are always disabled, but the filter is still asked so they
                        // can join the unselectable set.
                        _daySelector.DateTimeSource.Add(new DateTimeInfo() {DateTime = dateTime, IsEnabled = false});
                        if (DayInfo.UnselectableDayFilter != null)
                            if (DayInfo.UnselectableDayFilter.Invoke(dateTime))
                            {
                                unselectableDateTimeSet.Add(dateTime);
                            }
                    }
                }

                // Days of the shown month are enabled unless the filter rejects them.
                var unselectable = false;
                if (DayInfo.UnselectableDayFilter != null)
                {
                    unselectable = DayInfo.UnselectableDayFilter.Invoke(currentDateTime);
                    if (unselectable)
                    {
                        unselectableDateTimeSet.Add(currentDateTime);
                    }
                }

                _daySelector.DateTimeSource.Add(new DateTimeInfo()
                    {DateTime = currentDateTime, IsEnabled = !unselectable});

                if (i == daysInMonth && ShowPreviousAndNextMonthDays)
                {
                    // 最后一天（下一个月的）
                    var weekday = currentDateTime.DayOfWeek == DayOfWeek.Sunday ? 7 : (int) currentDateTime.DayOfWeek;
                    // Trailing days fill out to Sunday. A month ending on Friday (5) gets 7-5=2
                    // days, Saturday and Sunday; one ending on Sunday gets none.
                    for (var j = 1; j <= 7 - weekday; j++)
                    {
                        var dateTime = currentDateTime.AddDays(j);
                        _daySelector.DateTimeSource.Add(new DateTimeInfo() {DateTime = dateTime, IsEnabled = false});
                        if (DayInfo.UnselectableDayFilter != null)
                            if (DayInfo.UnselectableDayFilter.Invoke(dateTime))
                            {
                                unselectableDateTimeSet.Add(dateTime);
                            }
                    }
                }
            }

            // Passes the unselectable dates with a predicate that is true for two dates one
            // calendar day apart, ignoring time of day, such as 31 March and 1 April.
            _daySelector.Highlight(unselectableDateTimeSet, (dateTime1, dateTime2) =>
            {
                var first = new DateTime(dateTime1.Year, dateTime1.Month, dateTime1.Day);
                var second = new DateTime(dateTime2.Year, dateTime2.Month, dateTime2.Day);

                return first.AddDays(1) == second || second.AddDays(1) == first;
            });
        }

        /// <summary>
        /// Raised after each selection change reported by the selector, including one that leaves
        /// it with no day.
        /// </summary>
        public event EventHandler SelectedDayChanged;
    }
}
