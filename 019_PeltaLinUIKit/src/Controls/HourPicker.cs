using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.UIKit.Controls
{
    //
    //  Handles HourInfo data type.
    //
    public struct HourInfo
    {
        //
        // Returns a list of hours that are included in the list.
        // Range: 0-23
        public List<int> Hours { get; set; }
    }

    /// <summary>
    /// Picker limited to the hours in HourInfo. SelectedHour is pushed to the template's
    /// PART_HourSelector and read back from it.
    /// </summary>
    public class HourPicker : Control
    {
        //
        //  Constructor.
        //
        public HourPicker()
        {
            // This assignment runs the coerce and changed callbacks, which also choose the first
            // SelectedHour.
            HourInfo = DateTimeRange.Hour.All;
        }

        //
        //  Handles selected hour data type.
        //
        public static readonly DependencyProperty SelectedHourProperty =
        DependencyProperty.Register("SelectedHour", typeof(int), typeof(HourPicker),
        new PropertyMetadata(0, SelectedHourPropertyChangedCallback, SelectedHourCoerceValueCallback));
        public int SelectedHour
        {
            get { return (int)GetValue(SelectedHourProperty); }

            set
            {
                SetValue(SelectedHourProperty, value);
            }
        }

        public event EventHandler SelectedHourChanged;

        private DateTimeSelector _hourSelector;
        private const string PART_HOURSELECTOR = "PART_HourSelector";

        //
        //  Invokes when SelectedHourProperty value changes.
        //
        public static void SelectedHourPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as HourPicker;

            if (control == null)
            {
                return;
            }

            // Skips the push when the coerced value equals the old one.
            if (e.NewValue.Equals(e.OldValue))
            {
                return;
            }

            // The selector exists only after OnApplyTemplate, which copies SelectedHour across
            // itself.
            if (control._hourSelector != null)
            {
                control._hourSelector.SelectedHour = (int)e.NewValue;
            }
        }

        //
        //  Handles SelectedHourProperty value when SelectedHour is initialized.
        //  Ensures the selector will only accept values within range 0-23
        private static object SelectedHourCoerceValueCallback(DependencyObject d, object baseValue)
        {
            // Clamps rather than rejects: -3 gives 0 and 30 gives 23. Membership in HourInfo.Hours
            // is not checked.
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
        //  Handles HourInfoProperty data type.
        //  With this setter, you can only choose what hours you want to display.
        public static readonly DependencyProperty HourInfoProperty =
        DependencyProperty.Register("HourInfo", typeof(HourInfo), typeof(HourPicker),
        new PropertyMetadata(new HourInfo(), HourInfoPropertyChangedCallback, HourInfoCoerceValueCallback));
        public HourInfo HourInfo
        {
            get { return (HourInfo)GetValue(HourInfoProperty); }
            set { SetValue(HourInfoProperty, value); }
        }

        //
        //  Invoked when HourInfoProperty gets a new value.
        //
        private static void HourInfoPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as HourPicker;
            if (control == null)
            {
                return;
            }

            var hourInfo = (HourInfo)e.NewValue;
            // Coercion has already run, so Hours is not null. It is empty only when every supplied
            // hour lay outside 0-23, e.g. {24, 30}.
            if (hourInfo.Hours.Any())
            {
                // Uses the current clock hour when it is allowed. Otherwise it uses the lowest
                // allowed hour, since coercion sorted the list.
                if (hourInfo.Hours.Contains(DateTime.Now.Hour))
                {
                    control.SelectedHour = DateTime.Now.Hour;
                }
                else
                {
                    control.SelectedHour = hourInfo.Hours.First();
                }
            }
            else
            {
                // With no allowed hours the selector is cleared, while SelectedHour keeps its
                // previous value.
                if (control._hourSelector != null)
                {
                    control._hourSelector.SelectedHour = null;
                }
            }

            control.UpdateDisplayHourList();
        }

        //
        //  Handles HourInfo data type when a new HourInfo value is set to value.
        //  This ensures that the values set in the list are only valid.
        private static object HourInfoCoerceValueCallback(DependencyObject d, object baseValue)
        {
            HourInfo value = (HourInfo)baseValue;
            var cleaned = new HashSet<int>();
            // A null or empty Hours list falls back to DateTimeRange.Hour.All.
            value = value.Hours != null && value.Hours.Any() ? value : DateTimeRange.Hour.All;

            foreach (var item in value.Hours)
            {
                if (item < 0 || item > 23)
                {
                    continue;
                }
                // The set drops duplicates, so {5, 3, 5, 99} ends up as [3, 5].
                cleaned.Add(item);
            }

            value.Hours = cleaned.OrderBy(item => item).ToList();

            return value;
        }

        //
        //  Invoked when it can be called.
        //  Binding, navigating and updating UI controls through its variable name.
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The template must hold a DateTimeSelector named PART_HourSelector. A missing part
            // throws here.
            _hourSelector = (DateTimeSelector)Template.FindName(PART_HOURSELECTOR, this);
            if (_hourSelector == null)
            {
                throw new NullReferenceException();
            }

            // The items are filled in before SelectedHour is copied, so the selected hour is
            // already among them.
            UpdateDisplayHourList();

            _hourSelector.SelectedHour = SelectedHour;
            // A null selection leaves SelectedHour unchanged, but SelectedHourChanged still fires.
            _hourSelector.SelectedHourChanged += (s, e) =>
            {
                if (_hourSelector.SelectedHour.HasValue)
                {
                    SelectedHour = _hourSelector.SelectedHour.Value;
                }

                SelectedHourChanged?.Invoke(this, EventArgs.Empty);
            };
        }

        //
        //  Updates the HourPicker's UI controls. It shaves or adds hour numbers that gets
        //  shown on the UI. To increase the number range range, change the value
        //  of the range variable in ui.DateTimeRange.Hour.All file.
        private void UpdateDisplayHourList()
        {
            if (_hourSelector == null)
            {
                return;
            }

            // A new collection replaces the old items instead of clearing them.
            _hourSelector.DateTimeSource = new System.Collections.ObjectModel.ObservableCollection<DateTimeInfo>();

            var sortedHours = HourInfo.Hours.ToList().OrderBy(item => item);

            for (var i = 0; i < sortedHours.Count(); i++)
            {
                var item = sortedHours.ElementAt(i);
                if (item < 0 || item > 23)
                {
                    continue;
                }

                // Only the hour carries meaning; the date is always 1 January of year 1.
                _hourSelector.DateTimeSource.Add(new DateTimeInfo
                {
                    DateTime = new DateTime(1, 1, 1, item, 0, 0)
                });
            }
        }
    }
}
