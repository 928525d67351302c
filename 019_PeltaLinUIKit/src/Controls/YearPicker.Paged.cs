/*
 * Lets the user pick one year from the list in YearInfo, showing the years in a DateTimeSelector
 * taken from the control template, optionally a page at a time with previous and next buttons.
 * Coercion turns YearInfo into a sorted list of distinct years between 1 and 9999. Each new
 * YearInfo selects the current year if the list has it, or else the first year, and moves the
 * visible page. _currentStartIndex, the index of the first visible year, is shared between the
 * page buttons and UpdateDisplayYears. SelectedYear is kept in step with the selector in both
 * directions. Changes made before the template is applied only record the start index, and
 * OnApplyTemplate replays it.
 */
namespace PeltaLin.UIKit.Controls
{
    #region Namespaces

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using Color = System.Drawing.Color;
    using Cursors = System.Windows.Input.Cursors;
    using FontFamily = System.Windows.Media.FontFamily;
    using MouseEventArgs = System.Windows.Input.MouseEventArgs;
    using Point = System.Windows.Point;
    using UserControl = System.Windows.Controls.UserControl;

    #endregion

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

        /// <summary>
        /// Number of years per page. Null shows the whole list at once and disables both page
        /// buttons. Coercion raises values below 1 to 1.
        /// </summary>
        public int? PageSize { get; set; }
    }

    /// <summary>
    /// 按“年”选择日期的控件
    /// </summary>
    public class YearPicker : Control
    {
        #region defines

        /// <summary>
        /// Template part names looked up in OnApplyTemplate; the selector part is required and the
        /// two button parts are optional.
        /// </summary>
        private const string PART_YEARSELECTOR = "PART_YearSelector";

        public const string PART_PREVIOUSBUTTON = "PART_PreviousButton";

        public const string PART_NEXTBUTTON = "PART_NextButton";

        #endregion




        #region dependency property

        /// <summary>
        /// 所选年的依赖属性
        /// </summary>
        public static readonly DependencyProperty SelectedYearProperty =
            DependencyProperty.Register(
                nameof(SelectedYear),
                typeof(int),
                typeof(YearPicker),
                new PropertyMetadata(
                    1,
                    new PropertyChangedCallback(SelectedYearPropertyChangedCallback),
                    new CoerceValueCallback(SelectedYearCoerceValueCallback)));

        /// <summary>
        /// 年份信息的依赖属性
        /// </summary>
        public static readonly DependencyProperty YearInfoProperty =
            DependencyProperty.Register(nameof(YearInfo),
                typeof(YearInfo),
                typeof(YearPicker),
                new PropertyMetadata(
                    default(YearInfo),
                    new PropertyChangedCallback(YearInfoPropertyChangedCallback),
                    new CoerceValueCallback(YearInfoCoerceValueCallback)));

        #endregion

        #region event

        /// <summary>
        /// 所选年份发生变化事件
        /// </summary>
        public event EventHandler SelectedYearChanged;

        #endregion

        #region member

        /// <summary>
        /// 强制构造方法
        /// </summary>
        public YearPicker()
        {
            // Setting YearInfo here runs coercion and the changed callback before any template
            // exists, so the selection and start index are prepared and the selector is filled
            // later in OnApplyTemplate.
            YearInfo = DateTimeRange.Year.FromNow;
        }

        /// <summary>
        /// 选择的年
        /// </summary>
        public int SelectedYear
        {
            get { return (int) GetValue(SelectedYearProperty); }
            set { SetValue(SelectedYearProperty, value); }
        }

        /// <summary>
        /// 当前选择位置
        /// </summary>
        private int _currentStartIndex;

        /// <summary>
        /// 上一个按钮控件
        /// </summary>
        private ButtonBase _previousButton;

        /// <summary>
        /// 下一个按钮控件
        /// </summary>
        private ButtonBase _nextButton;

        /// <summary>
        /// 年份选择控件
        /// </summary>
        private DateTimeSelector _yearSelector;

        /// <summary>
        /// SelectedYearProperty的PropertyChangedCallback
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        public static void SelectedYearPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The new year is pushed into the selector only once the template is applied; before
            // that, OnApplyTemplate copies SelectedYear across.
            YearPicker yearPicker = d as YearPicker;

            if (yearPicker != null)
            {
                if (!e.NewValue.Equals(e.OldValue))
                {
                    if (yearPicker._yearSelector != null)
                    {
                        yearPicker._yearSelector.SelectedYear = (int?) e.NewValue;
                    }
                }
            }
        }

        /// <summary>
        /// SelectedYearProperty的CoerceValueCallback
        /// </summary>
        /// <param name="d"></param>
        /// <param name="baseValue"></param>
        /// <returns></returns>
        private static object SelectedYearCoerceValueCallback(DependencyObject d, object baseValue)
        {
            // Years are clamped to 1..9999, the range a DateTime year accepts: 0 becomes 1 and
            // 12000 becomes 9999.
            int value = (int)baseValue;

            if (value < 1)
            {
                return 1;
            }

            if (value > 9999)
            {
                return 9999;
            }

            return value;
        }

        /// <summary>
        /// 年份信息
        /// </summary>
        public YearInfo YearInfo
        {
            get { return (YearInfo) GetValue(YearInfoProperty); }
            set { SetValue(YearInfoProperty, value); }
        }

        /// <summary>
        /// YearInfoProperty的PropertyChangedCallback
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void YearInfoPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            YearPicker yearPicker = d as YearPicker;

            if (yearPicker != null)
            {
                YearInfo newYearInfo = (YearInfo)e.NewValue;

                // Coercion has already sorted the list and removed duplicates, so IndexOf returns
                // the single position of the current year.
                if (newYearInfo.Years.Any())
                {
                    if (newYearInfo.Years.Contains(DateTime.Now.Year))
                    {
                        yearPicker.SelectedYear = DateTime.Now.Year;

                        int selectedYearIndex = newYearInfo.Years.IndexOf(DateTime.Now.Year);

                        if (newYearInfo.PageSize != null)
                        {
                            // The page is placed so the current year sits near its middle, never
                            // starting below 0. With the current year at index 9 and PageSize 5,
                            // the start is 9 - 2 = 7, showing indices 7 to 11.
                            int displayYearStartIndex = selectedYearIndex - (newYearInfo.PageSize.Value / 2) < 0 ? 0 : selectedYearIndex - (newYearInfo.PageSize.Value / 2);

                            yearPicker.UpdateDisplayYearsAndUpdatePageTurningButtonState(displayYearStartIndex);
                        }
                        else
                        {
                            // Without paging the whole list is shown, and UpdateDisplayYears moves
                            // the start back so the window still fits the list.
                            yearPicker.UpdateDisplayYearsAndUpdatePageTurningButtonState(selectedYearIndex);
                        }
                    }
                    else
                    {
                        // When the current year is not in the list, the earliest year is selected
                        // and the first page is shown.
                        yearPicker.SelectedYear = newYearInfo.Years.First();

                        yearPicker.UpdateDisplayYearsAndUpdatePageTurningButtonState(0);
                    }
                }
                else
                {
                    // An empty list clears the selector's selection but leaves SelectedYear at its
                    // previous value.
                    yearPicker.UpdateDisplayYearsAndUpdatePageTurningButtonState(0);

                    if (yearPicker._yearSelector != null)
                    {
                        yearPicker._yearSelector.SelectedYear = null;
                    }
                }
            }
        }

        /// <summary>
        /// YearInfoProperty的CoerceValueCallback
        /// </summary>
        /// <param name="d"></param>
        /// <param name="baseValue"></param>
        /// <returns></returns>
        private static object YearInfoCoerceValueCallback(DependencyObject d, object baseValue)
        {
            // Coercion works on a copy of the struct, which is returned with the filtered list.
            // The input {5, 0, 3, 5} becomes [3, 5]: 0 is out of range and the second 5 is a
            // duplicate.
            YearInfo yearInfo = (YearInfo)baseValue;

            HashSet<int> years = new HashSet<int>();

            // A null or empty list is replaced before filtering, so a list whose years are all out
            // of range still ends up empty.
            yearInfo = yearInfo.Years != null && yearInfo.Years.Any() ? yearInfo : DateTimeRange.Year.FromNow;

            foreach (int year in yearInfo.Years)
            {
                if (year >= 1 && year <= 9999)
                {
                    years.Add(year);
                }
            }

            if (yearInfo.PageSize != null)
            {
                if (yearInfo.PageSize.Value < 1)
                {
                    yearInfo.PageSize = 1;
                }
            }

            yearInfo.Years = years.OrderBy(item => item).ToList();

            return yearInfo;
        }

        /// <summary>
        /// 应用模板
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // A missing button part is tolerated, but a part with the right name and the wrong
            // type makes the cast throw.
            _previousButton = (ButtonBase)Template.FindName(PART_PREVIOUSBUTTON, this);

            if (_previousButton != null)
            {
                _previousButton.Click += PreviousButtonClick;
            }

            _nextButton = (ButtonBase)Template.FindName(PART_NEXTBUTTON, this);

            if (_nextButton != null)
            {
                _nextButton.Click += NextButtonClick;
            }

            _yearSelector = (DateTimeSelector)Template.FindName(PART_YEARSELECTOR, this);

            if (_yearSelector == null)
            {
                throw new NullReferenceException();
            }

            // The start index recorded before the template existed is applied now that the
            // selector can be filled.
            UpdateDisplayYearsAndUpdatePageTurningButtonState(_currentStartIndex);

            _yearSelector.SelectedYear = SelectedYear;
            // A null selection in the selector leaves SelectedYear unchanged, but
            // SelectedYearChanged is still raised.
            _yearSelector.SelectedYearChanged += (s, e) =>
            {
                if (_yearSelector.SelectedYear != null)
                {
                    SelectedYear = _yearSelector.SelectedYear.Value;
                }

                SelectedYearChanged?.Invoke(this, EventArgs.Empty);
            };
        }

        /// <summary>
        /// 下一个按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NextButtonClick(object sender, RoutedEventArgs e)
        {
            // Without a page size the buttons do nothing; past the end, UpdateDisplayYears pulls
            // the start back to the last full page.
            if (YearInfo.PageSize != null)
            {
                UpdateDisplayYearsAndUpdatePageTurningButtonState(_currentStartIndex + YearInfo.PageSize.Value);
            }
        }

        /// <summary>
        /// 上一个按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PreviousButtonClick(object sender, RoutedEventArgs e)
        {
            if (YearInfo.PageSize != null)
            {
                // A start that falls below zero is clamped to 0 by UpdateDisplayYears.
                UpdateDisplayYearsAndUpdatePageTurningButtonState(_currentStartIndex - YearInfo.PageSize.Value);
            }
        }

        /// <summary>
        /// 更新显示年份和分页翻页按钮状态
        /// </summary>
        /// <param name="displayYearStartIndex">显示年份开始索引</param>
        private void UpdateDisplayYearsAndUpdatePageTurningButtonState(int displayYearStartIndex)
        {
            // Without PageSize the page covers the whole list. The floor of 1 keeps an empty list
            // from reaching the pageSize check, which throws.
            UpdateDisplayYears(displayYearStartIndex, Math.Max(1, YearInfo.PageSize ?? YearInfo.Years.Count));

            UpdatePageTurningButtonState();
        }

        /// <summary>
        /// 更新显示年份
        /// </summary>
        /// <param name="yearStartIndex">显示年份开始索引</param>
        /// <param name="pageSize">年份数</param>
        private void UpdateDisplayYears(int yearStartIndex, int pageSize)
        {
            if (yearStartIndex < 0)
            {
                yearStartIndex = 0;
            }

            if (pageSize < 1)
            {
                throw new ArgumentOutOfRangeException();
            }

            // The list is sorted again here, so indices always follow ascending years.
            var years = YearInfo.Years.ToList().OrderBy(item => item);

            int yearEndIndex = yearStartIndex + pageSize;

            // The last page is always full when the list allows it. With 12 years, a page of 5 and
            // a requested start of 10, the end would be 15, so the start becomes 7 and the end 12.
            if (yearEndIndex > years.Count())
            {
                yearStartIndex = years.Count() - pageSize;

                yearStartIndex = yearStartIndex >= 0 ? yearStartIndex : 0;

                yearEndIndex = years.Count();
            }

            // The start index is recorded even without a selector, so OnApplyTemplate can replay
            // it later.
            _currentStartIndex = yearStartIndex;

            if (_yearSelector == null)
            {
                return;
            }

            // A new collection replaces the previous one on every update instead of the old one
            // being cleared.
            _yearSelector.DateTimeSource = new ObservableCollection<DateTimeInfo>();

            for (int index = yearStartIndex; index < yearEndIndex; index++)
            {
                int year = years.ElementAt(index);

                if (year < 1 || year > 9999)
                {
                    continue;
                }

                _yearSelector.DateTimeSource.Add(new DateTimeInfo { DateTime = new DateTime(year, 1, 1) });
            }
        }

        /// <summary>
        /// 更新分页翻页按钮状态
        /// </summary>
        private void UpdatePageTurningButtonState()
        {
            if (_previousButton == null && _nextButton == null)
            {
                return;
            }

            // Both buttons are disabled when there is no page size or no years. Previous is
            // disabled at start 0, and Next when start + PageSize reaches the count. With 12
            // years, start 7 and page 5, 12 > 11 turns Next off.
            bool isPreviousButtonEnabled = true;

            bool isNextButtonEnabled = true;

            if (YearInfo.PageSize == null)
            {
                isPreviousButtonEnabled = false;

                isNextButtonEnabled = false;
            }
            else
            {
                if (YearInfo.Years.Any() == false)
                {
                    isPreviousButtonEnabled = false;

                    isNextButtonEnabled = false;
                }
                else
                {
                    if (_currentStartIndex == 0)
                    {
                        isPreviousButtonEnabled = false;
                    }

                    if (_currentStartIndex + YearInfo.PageSize.Value > (YearInfo.Years.Count - 1))
                    {
                        isNextButtonEnabled = false;
                    }
                }
            }

            if (_previousButton != null)
            {
                _previousButton.IsEnabled = isPreviousButtonEnabled;
            }

            if (_nextButton != null)
            {
                _nextButton.IsEnabled = isNextButtonEnabled;
            }
        }

        #endregion
    }
}
