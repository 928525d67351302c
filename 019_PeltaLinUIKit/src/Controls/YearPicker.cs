using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.UIKit.Controls
{
    //
    //  Handles Year data type.
    //
    public struct YearInfo
    {
        //
        // Returns a list of years that are included in the list.
        // Range: Anything
        public List<int> Years
        {
            get;
            set;
        }

        public int? PageSize { get; set; }
    }

    /// <summary>
    /// Picker limited to the years in YearInfo. SelectedYear is pushed to the template's
    /// PART_YearSelector and read back from it.
    /// </summary>
    public class YearPicker : Control
    {
        //
        //  Constructor.
        //
        public YearPicker()
        {
            // This assignment runs the coerce and changed callbacks, which also choose the first
            // SelectedYear.
            YearInfo = DateTimeRange.Year.All;
        }

        //
        //  Handles selected year data type.
        //
        public static readonly DependencyProperty SelectedYearProperty =
        DependencyProperty.Register("SelectedYear", typeof(int), typeof(YearPicker),
        new PropertyMetadata(1, SelectedYearPropertyChangedCallback, SelectedYearCoerceValueCallback));
        public int SelectedYear
        {
            get { return (int)GetValue(SelectedYearProperty); }

            set
            {
                SetValue(SelectedYearProperty, value);
            }
        }


        public event EventHandler SelectedYearChanged;

        private DateTimeSelector _yearSelector;
        private const string PART_YEARSELECTOR = "PART_YearSelector";

        //
        //  Invokes when SelectedYearProperty value changes.
        //
        public static void SelectedYearPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as YearPicker;

            if (control == null)
            {
                return;
            }

            // Skips the push when the coerced value equals the old one.
            if (e.NewValue.Equals(e.OldValue))
            {
                return;
            }

            if (control._yearSelector != null)
            {
                control._yearSelector.SelectedYear = (int)e.NewValue;
            }
        }

        //
        //  Handles SelectedYearProperty value when SelectedYear is initialized.
        //  Ensures the selector will only accept values higher than 0
        private static object SelectedYearCoerceValueCallback(DependencyObject d, object baseValue)
        {
            // Only the lower bound is enforced: 0 or -5 give 1, and there is no upper clamp.
            // Membership in YearInfo.Years is not checked.
            int year = (int)baseValue;
            if (year < 1)
            {
                return 1;
            }

            return year;
        }

        //  Handles YearInfoProperty data type.
        //  With this setter, you can only choose what years you want to display.
        public static readonly DependencyProperty YearInfoProperty =
        DependencyProperty.Register("YearInfo", typeof(YearInfo), typeof(YearPicker),
        new PropertyMetadata(new YearInfo(), YearInfoPropertyChangedCallback, YearInfoCoerceValueCallback));
        public YearInfo YearInfo
        {
            get { return (YearInfo)GetValue(YearInfoProperty); }
            set { SetValue(YearInfoProperty, value); }
        }

        //
        //  Invoked when YearInfoProperty gets a new value.
        //
        private static void YearInfoPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as YearPicker;
            if (control == null)
            {
                return;
            }

            var yearInfo = (YearInfo)e.NewValue;
            // Coercion has already run, so Years is not null. It is empty only when every supplied
            // year was below 1.
            if (yearInfo.Years.Any())
            {
                // Uses the current year when it is allowed. Otherwise it uses the lowest allowed
                // year, since coercion sorted the list.
                if (yearInfo.Years.Contains(DateTime.Now.Year))
                {
                    control.SelectedYear = DateTime.Now.Year;
                }
                else
                {
                    control.SelectedYear = yearInfo.Years.First();
                }
            }
            else
            {
                // With no allowed years the selector is cleared, while SelectedYear keeps its
                // previous value.
                if (control._yearSelector != null)
                {
                    control._yearSelector.SelectedYear = null;
                }
            }

            control.UpdateDisplayYearList();
        }

        //
        //  Handles YearInfo data type when a new YearInfo value is set to value.
        //  This ensures that the values set in the list are only valid.
        private static object YearInfoCoerceValueCallback(DependencyObject d, object baseValue)
        {
            YearInfo value = (YearInfo)baseValue;
            var cleaned = new HashSet<int>();
            // A null or empty Years list falls back to DateTimeRange.Year.All. PageSize is carried
            // along unchanged.
            value = value.Years != null && value.Years.Any() ? value : DateTimeRange.Year.All;

            foreach (var item in value.Years)
            {
                if (item < 1)
                {
                    continue;
                }
                // The set drops duplicates, so {2020, 2019, 2020, 0} ends up as [2019, 2020].
                cleaned.Add(item);
            }

            value.Years = cleaned.OrderBy(item => item).ToList();

            return value;
        }

        //
        //  Invoked when it can be called.
        //  Binding, navigating and updating UI controls through its variable name.
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The template must hold a DateTimeSelector named PART_YearSelector. A missing part
            // throws here.
            _yearSelector = (DateTimeSelector)Template.FindName(PART_YEARSELECTOR, this);
            if (_yearSelector == null)
            {
                throw new NullReferenceException();
            }

            // PageSize is copied only here. A later change to YearInfo does not update it on the
            // selector.
            _yearSelector.PageSize = YearInfo.PageSize;
            UpdateDisplayYearList();

            _yearSelector.SelectedYear = SelectedYear;
            // A null selection leaves SelectedYear unchanged, but SelectedYearChanged still fires.
            _yearSelector.SelectedYearChanged += (s, e) =>
            {
                if (_yearSelector.SelectedYear.HasValue)
                {
                    SelectedYear = _yearSelector.SelectedYear.Value;
                }

                SelectedYearChanged?.Invoke(this, EventArgs.Empty);
            };
        }

        //
        //  Updates the YearPicker's UI controls. It shaves or adds year numbers that gets
        //  shown on the UI. To increase the number range range, change the value
        //  of the range variable in ui.DateTimeRange.Year.All file.
        private void UpdateDisplayYearList()
        {
            if (_yearSelector == null)
            {
                return;
            }

            // A new collection replaces the old items instead of clearing them.
            _yearSelector.DateTimeSource = new System.Collections.ObjectModel.ObservableCollection<DateTimeInfo>();

            var sortedYears = YearInfo.Years.ToList().OrderBy(item => item);

            for (var i = 0; i < sortedYears.Count(); i++)
            {
                var item = sortedYears.ElementAt(i);
                if (item < 1)
                {
                    continue;
                }

                // Only the year carries meaning; each entry is 1 January of that year.
                _yearSelector.DateTimeSource.Add(new DateTimeInfo
                {
                    DateTime = new DateTime(item, 1, 1)
                });
            }
        }
    }
}
