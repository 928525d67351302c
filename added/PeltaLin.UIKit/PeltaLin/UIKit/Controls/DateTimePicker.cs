/*
 * Keeps DateTime and three template pickers in step in both directions. A change of DateTime,
 * YearInfo or MonthInfo is pushed to the pickers, and a change in any picker is read back into
 * DateTime. The _isSyncing flag breaks the loop this would create, since pushing values raises the
 * pickers' change events. Parts are optional: a missing picker's part of the date is taken from
 * the current DateTime, and the time of day always carries over from the current value.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// Day picker made of the template parts PART_YearPicker, PART_MonthPicker and PART_DayPicker,
    /// limited to YearInfo and MonthInfo; the picked day is DateTime (two-way by default).
    /// </summary>
    [TemplatePart(Name = PART_YEARPICKER, Type = typeof(YearPicker))]
    [TemplatePart(Name = PART_MONTHPICKER, Type = typeof(MonthPicker))]
    [TemplatePart(Name = PART_DAYPICKER, Type = typeof(DayPicker))]
    public class DateTimePicker : Control
    {
        private const string PART_YEARPICKER = "PART_YearPicker";
        private const string PART_MONTHPICKER = "PART_MonthPicker";
        private const string PART_DAYPICKER = "PART_DayPicker";

        private YearPicker _yearPicker;
        private MonthPicker _monthPicker;
        private DayPicker _dayPicker;
        /// <summary>
        /// True while values are being pushed into the pickers; both directions check it.
        /// </summary>
        private bool _isSyncing;

        public static readonly DependencyProperty YearInfoProperty =
            DependencyProperty.Register("YearInfo", typeof(YearInfo), typeof(DateTimePicker),
                new PropertyMetadata(DateTimeRange.Year.FromNow, (d, e) => ((DateTimePicker)d).ApplyRanges()));

        public YearInfo YearInfo
        {
            get { return (YearInfo)GetValue(YearInfoProperty); }
            set { SetValue(YearInfoProperty, value); }
        }

        public static readonly DependencyProperty MonthInfoProperty =
            DependencyProperty.Register("MonthInfo", typeof(MonthInfo), typeof(DateTimePicker),
                new PropertyMetadata(DateTimeRange.Month.All, (d, e) => ((DateTimePicker)d).ApplyRanges()));

        public MonthInfo MonthInfo
        {
            get { return (MonthInfo)GetValue(MonthInfoProperty); }
            set { SetValue(MonthInfoProperty, value); }
        }

        public static readonly DependencyProperty DateTimeProperty =
            DependencyProperty.Register("DateTime", typeof(DateTime), typeof(DateTimePicker),
                new FrameworkPropertyMetadata(DateTime.Today, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    (d, e) => ((DateTimePicker)d).PushDateToParts()));

        public DateTime DateTime
        {
            get { return (DateTime)GetValue(DateTimeProperty); }
            set { SetValue(DateTimeProperty, value); }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            _yearPicker = GetTemplateChild(PART_YEARPICKER) as YearPicker;
            _monthPicker = GetTemplateChild(PART_MONTHPICKER) as MonthPicker;
            _dayPicker = GetTemplateChild(PART_DAYPICKER) as DayPicker;
            // Ranges and the current date are pushed before the handlers are added, so this first
            // push writes nothing back into DateTime.
            ApplyRanges();
            if (_yearPicker != null) _yearPicker.SelectedYearChanged += (s, e) => ReadDateFromParts();
            if (_monthPicker != null) _monthPicker.SelectedMonthChanged += (s, e) => ReadDateFromParts();
            if (_dayPicker != null) _dayPicker.SelectedDayChanged += (s, e) => ReadDateFromParts();
        }

        /// <summary>
        /// Can run from property callbacks before the template is applied; the null checks then
        /// skip the pickers.
        /// </summary>
        private void ApplyRanges()
        {
            if (_yearPicker != null) _yearPicker.YearInfo = YearInfo;
            if (_monthPicker != null) _monthPicker.MonthInfo = MonthInfo;
            PushDateToParts();
        }

        private void PushDateToParts()
        {
            if (_isSyncing)
            {
                return;
            }
            _isSyncing = true;
            try
            {
                var date = DateTime;
                if (_yearPicker != null) _yearPicker.SelectedYear = date.Year;
                if (_monthPicker != null) _monthPicker.SelectedMonth = date.Month;
                if (_dayPicker != null)
                {
                    // DayInfo is set before SelectedDay, so the day picker knows the month's
                    // length when the day is set.
                    _dayPicker.DayInfo = new DayInfo { Year = date.Year, Month = date.Month };
                    _dayPicker.SelectedDay = date.Day;
                }
            }
            finally
            {
                _isSyncing = false;
            }
        }

        private void ReadDateFromParts()
        {
            if (_isSyncing)
            {
                return;
            }
            // A missing picker falls back to the matching part of the current value.
            var year = _yearPicker?.SelectedYear ?? DateTime.Year;
            var month = _monthPicker?.SelectedMonth ?? DateTime.Month;
            // The day is clamped to the month's length: day 31 with April picked gives 30, and day
            // 29 in February of a non-leap year gives 28.
            var day = Math.Min(_dayPicker?.SelectedDay ?? DateTime.Day, System.DateTime.DaysInMonth(year, month));
            // SetCurrentValue leaves any binding on DateTime in place; milliseconds are dropped.
            // The property callback then pushes the result back, updating the day picker's month.
            SetCurrentValue(DateTimeProperty, new DateTime(year, month, day, DateTime.Hour, DateTime.Minute, DateTime.Second));
        }
    }
}
