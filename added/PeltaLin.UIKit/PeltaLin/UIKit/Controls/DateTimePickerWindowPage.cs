/*
 * Dialog page that finds its optional pickers in the template, seeds them from the given date (or
 * the current time when none is given), and closes on confirm or cancel. The day picker's year,
 * month and unselectable-day filter are rebuilt whenever the year or month picker changes. Range
 * and filter properties are read only when the template is applied and when the day info is
 * rebuilt, so set them before the page is shown. Callers read the result after closing through
 * HasSelected and the GetSelected methods.
 */
using System;
using System.Windows;
using System.Windows.Input;
using PeltaLin.Core;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// Window page for picking a date and/or time, laid out by its style: the template holds the
    /// pickers it supports as PART_YearPicker, PART_MonthPicker, PART_DayPicker, PART_HourPicker and
    /// PART_MinutePicker, and binds its confirm and cancel buttons to ConfirmCommand and
    /// CancelCommand. The day picker follows the picked year and month.
    /// </summary>
    public class DateTimePickerWindowPage : WindowPage
    {
        public const string PART_YEARPICKER = "PART_YearPicker";
        public const string PART_MONTHPICKER = "PART_MonthPicker";
        public const string PART_DAYPICKER = "PART_DayPicker";
        public const string PART_HOURPICKER = "PART_HourPicker";
        public const string PART_MINUTEPICKER = "PART_MinutePicker";

        /// <summary>
        /// Null means the pickers start from DateTime.Now when the template is applied.
        /// </summary>
        private readonly DateTime? _defaultSelectedDateTime;
        private YearPicker _yearPicker;
        private MonthPicker _monthPicker;
        private DayPicker _dayPicker;
        private HourPicker _hourPicker;
        private MinutePicker _minutePicker;

        public DateTimePickerWindowPage(DateTime? defaultSelectedDateTime)
        {
            _defaultSelectedDateTime = defaultSelectedDateTime;
            ConfirmCommand = new ActionCommand(() =>
            {
                // Set before closing, so the flag is ready by the time the window has closed.
                HasSelected = true;
                CloseWindow();
            });
            CancelCommand = new ActionCommand(() =>
            {
                // Cancel also closes; the pickers still hold values, so callers should check
                // HasSelected before reading them.
                HasSelected = false;
                CloseWindow();
            });
        }

        public YearInfo YearInfo { get; set; } = DateTimeRange.Year.FromNow;

        public MonthInfo MonthInfo { get; set; } = DateTimeRange.Month.All;

        public HourInfo HourInfo { get; set; } = DateTimeRange.Hour.All;

        public MinuteInfo MinuteInfo { get; set; } = DateTimeRange.Minute.All;

        /// <summary>
        /// Returns true for days that cannot be picked; null allows all.
        /// </summary>
        public Func<DateTime, bool> UnselectableDayFilter { get; set; }

        /// <summary>
        /// True once the user confirmed a pick.
        /// </summary>
        public bool HasSelected { get; private set; }

        public ICommand ConfirmCommand { get; }

        public ICommand CancelCommand { get; }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // With no template, every picker stays null and every getter returns null.
            if (Template == null)
            {
                return;
            }
            // Looks up parts with this page as the templated parent; a part of the wrong type
            // counts as missing.
            _yearPicker = Template.FindName(PART_YEARPICKER, this) as YearPicker;
            _monthPicker = Template.FindName(PART_MONTHPICKER, this) as MonthPicker;
            _dayPicker = Template.FindName(PART_DAYPICKER, this) as DayPicker;
            _hourPicker = Template.FindName(PART_HOURPICKER, this) as HourPicker;
            _minutePicker = Template.FindName(PART_MINUTEPICKER, this) as MinutePicker;

            var defaultDateTime = _defaultSelectedDateTime ?? DateTime.Now;
            if (_yearPicker != null)
            {
                _yearPicker.YearInfo = YearInfo;
                // Seeded before the handler is added, so seeding raises no day update; the single
                // update runs after year and month are both set.
                _yearPicker.SelectedYear = defaultDateTime.Year;
                _yearPicker.SelectedYearChanged += (s, e) => UpdateDayInfo();
            }
            if (_monthPicker != null)
            {
                _monthPicker.MonthInfo = MonthInfo;
                _monthPicker.SelectedMonth = defaultDateTime.Month;
                _monthPicker.SelectedMonthChanged += (s, e) => UpdateDayInfo();
            }
            // Runs before the day is seeded, so the day picker already has the month's days and
            // the filter.
            UpdateDayInfo();
            if (_dayPicker != null)
            {
                _dayPicker.SelectedDay = defaultDateTime.Day;
            }
            if (_hourPicker != null)
            {
                _hourPicker.HourInfo = HourInfo;
                _hourPicker.SelectedHour = defaultDateTime.Hour;
            }
            if (_minutePicker != null)
            {
                _minutePicker.MinuteInfo = MinuteInfo;
                _minutePicker.SelectedMinute = defaultDateTime.Minute;
            }
        }

        private void UpdateDayInfo()
        {
            if (_dayPicker == null)
            {
                return;
            }
            // Without a year or month picker, the current year or month is used, not the one from
            // the default date.
            var year = GetSelectedYear() ?? DateTime.Now.Year;
            var month = GetSelectedMonth() ?? DateTime.Now.Month;
            // A new DayInfo carries the filter as it is now; a later filter change applies only at
            // the next year or month change.
            _dayPicker.DayInfo = new DayInfo { Year = year, Month = month, UnselectableDayFilter = UnselectableDayFilter };
        }

        /// <summary>
        /// The picked year, or null when the template has no year picker.
        /// </summary>
        public int? GetSelectedYear() => _yearPicker?.SelectedYear;

        /// <summary>
        /// Null when the template has no month picker; the same holds for the day, hour and minute
        /// getters.
        /// </summary>
        public int? GetSelectedMonth() => _monthPicker?.SelectedMonth;

        public int? GetSelectedDay() => _dayPicker?.SelectedDay;

        public int? GetSelectedHour() => _hourPicker?.SelectedHour;

        public int? GetSelectedMinute() => _minutePicker?.SelectedMinute;
    }
}
