/*
 * Holds the state of a day-range picker as four bindable dependency properties: Year, Month, Days
 * and SelectedDayRange. None of them has a change or coerce callback, so values are stored exactly
 * as set, and any behaviour comes from whatever template or binding reads them.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.UIKit.Controls
{
    public class DayRangeSelector : Control
    {
        public static readonly DependencyProperty YearProperty = DependencyProperty.Register("Year", typeof(int), typeof(DayRangeSelector), new PropertyMetadata(1));
        public int Year
        {
            get { return (int)GetValue(YearProperty); }
            set { SetValue(YearProperty, value); }
        }

        /// <summary>
        /// Month defaults to 0 and is not range-checked here.
        /// </summary>
        public static readonly DependencyProperty MonthProperty = DependencyProperty.Register("Month", typeof(int), typeof(DayRangeSelector), new PropertyMetadata(0));
        public int Month
        {
            get { return (int)GetValue(MonthProperty); }
            set { SetValue(MonthProperty, value); }
        }

        /// <summary>
        /// Days is null until something assigns it, so readers must handle null.
        /// </summary>
        public static readonly DependencyProperty DaysProperty = DependencyProperty.Register("Days", typeof(ReadOnlyObservableCollection<int>), typeof(DayRangeSelector), new PropertyMetadata(null));
        public ReadOnlyObservableCollection<int> Days
        {
            get { return (ReadOnlyObservableCollection<int>)GetValue(DaysProperty); }
            set { SetValue(DaysProperty, value); }
        }

        /// <summary>
        /// SelectedDayRange is nullable and starts as null.
        /// </summary>
        public static readonly DependencyProperty SelectedDayRangeProperty = DependencyProperty.Register("SelectedDayRange", typeof(DayRange?), typeof(DayRangeSelector), new PropertyMetadata(null));
        public DayRange? SelectedDayRange
        {
            get { return (DayRange?)GetValue(SelectedDayRangeProperty); }
            set { SetValue(SelectedDayRangeProperty, value); }
        }
    }
}
