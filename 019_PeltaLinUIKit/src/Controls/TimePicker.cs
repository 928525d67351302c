using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;


namespace PeltaLin.UIKit.Controls
{
    //
    //  Handles TimeList data type.
    //
    public struct TimeList
    {
        public HashSet<int> Hours { get; set; }
        public HashSet<int> Minutes { get; set; }
    }

    /// <summary>
    /// Holds an hour and a minute with TimeList. It has no template part and no change callbacks,
    /// so nothing is pushed to a child control.
    /// </summary>
    public class TimePicker : Control
    {
        //
        //  Initializer.
        //
        public TimePicker()
        {
            Init();
        }

        //
        //  Returns the selected time.
        //
        public DateTime Time
        {
            get
            {
                // The date part is always 1 January of year 1. Coercion keeps hour and minute in
                // range, so this constructor gets valid values.
                return new DateTime(1, 1, 1, SelectedHour, SelectedMinute, 0);
            }
        }

        //
        //  Handles SelectedHourProperty data type.
        //  Ensures the selector will only accept values within range 0-23
        public static readonly DependencyProperty SelectedHourProperty =
            DependencyProperty.Register("SelectedHour", typeof(int), typeof(TimePicker),
                new PropertyMetadata(0, null, SelectedHourCoerceValueCallback));
        public int SelectedHour
        {
            get { return (int)GetValue(SelectedHourProperty); }

            set
            {
                SetValue(SelectedHourProperty, value);
            }
        }

        //
        //  Handles SelectedHourProperty value when SelectedHour is initialized.
        //  Ensures the selector will only accept values within range 0-23
        private static object SelectedHourCoerceValueCallback(DependencyObject d, object baseValue)
        {
            // Clamps rather than rejects: 24 gives 23 and -1 gives 0. TimeList.Hours is not
            // consulted.
            int hour = (int)baseValue;
            if (hour < 0)
            {
                return 0;
            }

            if (hour > 23)
            {
                return 23;
            }

            return hour;
        }


        //
        //  Handles SelectedMinuteProperty data type.
        //  Ensures the selector will only accept values within range 0-59
        //
        public static readonly DependencyProperty SelectedMinuteProperty =
            DependencyProperty.Register("SelectedMinute", typeof(int), typeof(TimePicker),
                new PropertyMetadata(0, null, SelectedMinuteCoerceValueCallback));
        public int SelectedMinute
        {
            get { return (int)GetValue(SelectedMinuteProperty); }

            set
            {
                SetValue(SelectedMinuteProperty, value);
            }
        }

        //
        //  Handles SelectedMinuteProperty value when SelectedMinute is initialized.
        //  Ensures the selector will only accept values within range 0-59
        private static object SelectedMinuteCoerceValueCallback(DependencyObject d, object baseValue)
        {
            // Clamps rather than rejects: 60 gives 59 and -1 gives 0. TimeList.Minutes is not
            // consulted.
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

        //
        //  Handles TimeListProperty data type.
        //
        public static readonly DependencyProperty TimeListProperty =
            DependencyProperty.Register("TimeList", typeof(TimeList), typeof(TimePicker),
                new PropertyMetadata(new TimeList(), null, TimeListCoerceValueCallback));
        public TimeList TimeList
        {
            get { return (TimeList)GetValue(TimeListProperty); }
            set { SetValue(TimeListProperty, value); }
        }

        //
        //  Handles TimeListProperty value when TimeList is initialized.
        //  This ensures that the values set in the list are only valid.
        private static object TimeListCoerceValueCallback(DependencyObject d, object baseValue)
        {
            // Unlike the other pickers, there is no fallback to a full range. Null sets become
            // empty sets, and out-of-range entries are dropped: Hours {8, 25} becomes {8}.
            TimeList value = (TimeList)baseValue;

            var cleanedMinute = new HashSet<int>();
            if (value.Minutes != null)
            {
                foreach (var item in value.Minutes)
                {
                    if (item < 0 || item > 59)
                    {
                        continue;
                    }
                    cleanedMinute.Add(item);
                }
            }

            var cleanedHour = new HashSet<int>();
            if (value.Hours != null)
            {
                foreach (var item in value.Hours)
                {
                    if (item < 0 || item > 23)
                    {
                        continue;
                    }
                    cleanedHour.Add(item);
                }
            }

            // Always stores new sets, so the caller's sets are never kept as the value.
            value.Minutes = cleanedMinute;
            value.Hours = cleanedHour;


            return value;
        }

        //
        //  Initializes TimeListProperty and fills it with all hours and minutes of a day
        private void Init()
        {
            // Starts with every hour 0-23 and every minute 0-59; the coerce callback still runs on
            // this value.
            TimeList = new TimeList
            {
                Hours = new HashSet<int>(Enumerable.Range(0, 24)),
                Minutes = new HashSet<int>(Enumerable.Range(0, 60))
            };
        }

    }
}
