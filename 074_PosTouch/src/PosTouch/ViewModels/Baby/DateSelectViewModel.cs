/*
 * Backs a touch date picker that offers the current and next year, twelve months and a
 * Monday-first grid of 38 day cells, and reports OK or Cancel through the page's dialog result.
 * The constructor picks a starting date, marks its year and month as selected, then builds the
 * grid with SetCalendar(true) so that date is highlighted. Year and month items keep a reference
 * to the picker; when picked, they clear their siblings' selection and rebuild the grid, which
 * moves the selected day to the 1st of the chosen month. Picking a day clears the other days and
 * writes its date into the picker's CurrentDateTime, which holds the chosen date when the sure
 * command closes the page.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;

namespace PosTouch.ViewModels.Baby
{
    /// <summary>
    /// Owns the year, month and day lists; selection lives in each item's IsSelect flag, and
    /// SetCalendar reads the chosen year and month back from those flags rather than from
    /// CurrentDateTime.
    /// </summary>
    public class DateSelectViewModel : BaseWinFormViewModel<DateSelectViewModel>
    {
        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        public DateSelectViewModel(DateTime? dateTime)
        {
            // A null argument falls back to the current moment, so CurrentDateTime holds a value
            // from here on.
            if (dateTime.HasValue)
                this.CurrentDateTime = dateTime;
            else
                this.CurrentDateTime = DateTime.Now;

            // DateTimeNow is only written here, so it keeps the moment the picker was opened.
            // Years and months must be built before SetCalendar, which searches LstYears and
            // LstMonths for the selected entries and cannot work on null lists.
            this.DateTimeNow = DateTime.Now;

            //初始化年份
            this.InitYear();

            //初始化月份
            this.InitMonth();

            //设置日期
            this.SetCalendar(true);
        }

        /// <summary>
        /// 初始化年份
        /// </summary>
        private void InitYear()
        {
            this.LstYears = new List<YearViewModel>();

            // Only the current year and the next one are offered; if the starting date lies in any
            // other year, no year is marked and SetCalendar leaves the day grid empty.
            YearViewModel yearViewModel = new YearViewModel(DateTime.Now.Year, this);
            this.LstYears.Add(yearViewModel);

            var date = DateTime.Now;
            date = date.AddYears(1);
            yearViewModel = new YearViewModel(date.Year, this);
            this.LstYears.Add(yearViewModel);

            // Matched against the starting date, not the clock, so a starting date in next year
            // selects the second entry.
            var selectedYear = this.LstYears.Find(o => o.Year == this.CurrentDateTime?.Year);
            if (selectedYear != null)
                selectedYear.IsSelect = true;//设置当前年份选中
        }

        /// <summary>
        /// 获取月份名称
        /// </summary>
        /// <param name="month"></param>
        /// <returns></returns>
        private string GetMonthName(int month)
        {
            // Maps 1 to 12 onto month names; any other value yields an empty string.
            switch (month)
            {
                default: return "";
                case 1: return "一月";
                case 2: return "二月";
                case 3: return "三月";
                case 4: return "四月";
                case 5: return "五月";
                case 6: return "六月";
                case 7: return "七月";
                case 8: return "八月";
                case 9: return "九月";
                case 10: return "十月";
                case 11: return "十一月";
                case 12: return "十二月";
            }
        }

        /// <summary>
        /// 初始化月份
        /// </summary>
        private void InitMonth()
        {
            this.LstMonths = new List<MonthViewModel>();

            // i runs 0 to 11 while months are 1-based, hence i + 1 for both the number and the
            // name.
            for (int i = 0; i < 12; i++)
            {
                MonthViewModel monthViewModel = new MonthViewModel(i + 1, this)
                {
                    MonthName = GetMonthName(i + 1)
                };

                // Only the month number is compared, so a month is marked even when no year
                // matched.
                if (this.CurrentDateTime?.Month == (i + 1))//设置当前月份选中
                    monthViewModel.IsSelect = true;

                this.LstMonths.Add(monthViewModel);
            }
        }

        #endregion

        #region 绑定属性

        /// <summary>
        /// 年
        /// </summary>
        private List<YearViewModel> lstYears = null;
        public List<YearViewModel> LstYears
        {
            get { return this.lstYears; }
            set
            {
                this.lstYears = value;
                this.NotifyPropertyChanged(o => o.LstYears);
            }
        }

        /// <summary>
        /// 月
        /// </summary>
        private List<MonthViewModel> lstMonths = null;
        public List<MonthViewModel> LstMonths
        {
            get { return this.lstMonths; }
            set
            {
                this.lstMonths = value;
                this.NotifyPropertyChanged(o => o.LstMonths);
            }
        }

        /// <summary>
        /// 日
        /// </summary>
        private ObservableCollection<DayViewModel> lstDays = null;
        public ObservableCollection<DayViewModel> LstDays
        {
            get { return this.lstDays; }
            set
            {
                this.lstDays = value;
                this.NotifyPropertyChanged(o => o.LstDays);
            }
        }
        #endregion

        #region 命令

        /// <summary>
        /// 日期选择关闭命令
        /// </summary>
        public PeltaLin.Core.IViewCommand CloseCommand
        {
            get
            {
                // A new command object is built on each read; Cancel leaves the picker's
                // CurrentDateTime as it is, and the result is stored before Back runs.
                return new PeltaLin.Core.ActionCommand((obj) =>
                {
                    this.CurrentPage.PageDialogResult = DialogResult.Cancel;
                    this.CurrentPage.Back();
                });
            }
        }

        /// <summary>
        /// 日期选择确认命令
        /// </summary>
        public PeltaLin.Core.IViewCommand SureCommand
        {
            get
            {
                // The accepted date is whatever a day pick last wrote to CurrentDateTime, or the
                // starting date if no pick happened.
                return new PeltaLin.Core.ActionCommand((obj) =>
                {
                    this.CurrentPage.PageDialogResult = DialogResult.OK;
                    this.CurrentPage.Back();
                });
            }
        }
        #endregion

        #region 属性
        /// <summary>
        /// 当前日期
        /// </summary>
        private DateTime? currentDateTime = null;
        public DateTime? CurrentDateTime
        {
            get { return currentDateTime; }
            set
            {
                currentDateTime = value;
                this.NotifyPropertyChanged(o => o.CurrentDateTime);
            }
        }

        /// <summary>
        /// 当前日期
        /// </summary>
        private DateTime? dateTimeNow = null;
        public DateTime? DateTimeNow
        {
            get { return dateTimeNow; }
            set
            {
                dateTimeNow = value;
                this.NotifyPropertyChanged(o => o.DateTimeNow);
            }
        }
        #endregion

        #region 日历
        /// <summary>
        /// 设置日历的天数
        /// </summary>
        public void SetCalendar(bool isFrist = false)
        {
            // A fresh collection is assigned before the early return, so an unmatched year or
            // month leaves an empty grid instead of the previous month's days.
            this.LstDays = new ObservableCollection<DayViewModel>();

            #region 还原选中状态
            // 0 means nothing is selected, which works because Year and Month are never 0 for the
            // items built here.
            int year = this.LstYears.Find(o => o.IsSelect == true)?.Year ?? 0;
            int month = this.LstMonths.Find(o => o.IsSelect == true)?.Month ?? 0;

            if (year == 0 || month == 0)
                return;
            #endregion

            #region 获取日期信息
            DateTime beginDateTime = new DateTime(year, month, 1);
            var firstDayOfWeek = (int)beginDateTime.DayOfWeek;

            if (firstDayOfWeek == 0) //将星期日的位置由第0个换为第7个
                firstDayOfWeek = 7;

            // Steps back firstDayOfWeek - 1 days to the Monday on or before the 1st. Example: a
            // 1st on Wednesday gives 3 and starts two days earlier; a 1st on Sunday gives 7 and
            // starts six days earlier.
            beginDateTime = beginDateTime.AddDays(1 - firstDayOfWeek);

            // The largest lead-in is 6 days and the longest month 31, so 37 cells already hold
            // every day of any month and the 38th always falls outside it.
            for (int i = 0; i < 38; i++) //日历一共有38个格子
            {
                // This local shadows the CurrentDateTime property, which is why the comparison
                // below writes this.CurrentDateTime.
                var currentDateTime = beginDateTime.AddDays(i);

                DayViewModel dayViewModel = new DayViewModel(currentDateTime, this);

                // Every day outside the selected month is flagged, including the leading days from
                // the previous month.
                if (currentDateTime.Month != month)
                    dayViewModel.IsNextMonth = true;
                else
                {
                    dayViewModel.IsNextMonth = false;
                    // On rebuilds after a year or month pick (isFrist false), the 1st's select
                    // command runs while the grid is half built: it clears only the cells added so
                    // far, marks the 1st and sets the picker's CurrentDateTime to it; cells added
                    // afterwards start unselected.
                    if (currentDateTime.Day == 1 && isFrist == false)
                    {
                        Views.ViewCommandExecutor.RunCommand(dayViewModel.SelectCommand);//1号点击效果
                    }

                }

                var week = currentDateTime.DayOfWeek;

                // Saturday and Sunday cells are flagged as weekend days.
                if (week == DayOfWeek.Saturday || week == DayOfWeek.Sunday)
                    dayViewModel.IsWeek = true;
                else
                    dayViewModel.IsWeek = false;

                // The starting date is highlighted only on the first build; later builds select
                // the 1st above instead. On the first build the selected month is the starting
                // date's month, so the match falls inside the month.
                if (currentDateTime.Date == this.CurrentDateTime?.Date && isFrist == true)//设置选中日期
                    dayViewModel.IsSelect = true;

                this.LstDays.Add(dayViewModel);
            }
            #endregion
        }
        #endregion
    }

    #region 年
    /// <summary>
    /// One selectable year, keeping the picker so its command can reset sibling years and rebuild
    /// the grid.
    /// </summary>
    public class YearViewModel : BaseWinFormViewModel<YearViewModel>
    {
        private DateSelectViewModel parent = null;
        public YearViewModel(int year, DateSelectViewModel dateSelectViewModel)
        {
            this.Year = year;
            this.parent = dateSelectViewModel;
        }

        /// <summary>
        /// 年份
        /// </summary>
        private int year = 0;
        public int Year
        {
            get { return year; }
            set { year = value; this.NotifyPropertyChanged(o => o.Year); }
        }

        /// <summary>
        /// 年是否选中
        /// </summary>
        private bool isSelect = false;
        public bool IsSelect
        {
            get { return isSelect; }
            set { isSelect = value; this.NotifyPropertyChanged(o => o.isSelect); }
        }

        /// <summary>
        /// 年份选中命令
        /// </summary>
        public PeltaLin.Core.IViewCommand SelectCommand
        {
            get
            {
                return new PeltaLin.Core.ActionCommand((obj) =>
                {
                    // Clearing every year first leaves one selected entry for SetCalendar's
                    // search. SetCalendar is called without an argument, so isFrist is false and
                    // the 1st of the month becomes the selected day.
                    this.parent.LstYears.ForEach(o => o.IsSelect = false);
                    this.IsSelect = true;
                    this.parent.SetCalendar();
                });
            }
        }
    }
    #endregion

    #region 月
    /// <summary>
    /// One selectable month with its display name, keeping the picker so its command can reset
    /// sibling months and rebuild the grid.
    /// </summary>
    public class MonthViewModel : BaseWinFormViewModel<MonthViewModel>
    {
        /// <summary>
        /// 父窗口
        /// </summary>
        private DateSelectViewModel parent = null;
        public MonthViewModel(int month, DateSelectViewModel dateSelectViewModel)
        {
            this.Month = month;
            this.parent = dateSelectViewModel;
        }

        /// <summary>
        /// 月
        /// </summary>
        private int month = 0;
        public int Month
        {
            get { return month; }
            set { month = value; this.NotifyPropertyChanged(o => o.Month); }
        }


        /// <summary>
        /// 月名
        /// </summary>
        private string monthName = null;
        public string MonthName
        {
            get { return monthName; }
            set { monthName = value; this.NotifyPropertyChanged(o => o.MonthName); }
        }

        /// <summary>
        /// 月是否选中
        /// </summary>
        private bool isSelect = false;
        public bool IsSelect
        {
            get { return isSelect; }
            set
            {
                isSelect = value;
                this.NotifyPropertyChanged(o => o.isSelect);
            }
        }

        /// <summary>
        /// 月份选中命令
        /// </summary>
        public PeltaLin.Core.IViewCommand SelectCommand
        {
            get
            {
                return new PeltaLin.Core.ActionCommand((obj) =>
                {
                    // Same pattern as the year command: one month stays selected, then the rebuild
                    // moves the day selection to the 1st of the chosen year and month.
                    this.parent.LstMonths.ForEach(o => o.IsSelect = false);
                    this.IsSelect = true;
                    this.parent.SetCalendar();
                });
            }
        }
    }
    #endregion

    #region 日
    /// <summary>
    /// One grid cell; Day holds the day number for display while CurrentDateTime keeps the full
    /// date used for comparison and for the picker's result.
    /// </summary>
    public class DayViewModel : BaseWinFormViewModel<DayViewModel>
    {
        private bool isNextMonth = false;
        private bool isWeek = false;
        private DateSelectViewModel parent = null;

        public DayViewModel(DateTime dt, DateSelectViewModel dateSelectViewModel)
        {
            this.Day = dt.Day;
            this.CurrentDateTime = dt;
            this.parent = dateSelectViewModel;

        }

        /// <summary>
        /// 日期选中
        /// </summary>
        public DateTime CurrentDateTime { get; set; }

        /// <summary>
        /// 不属于当前月的天数
        /// </summary>
        public bool IsNextMonth
        {
            get { return isNextMonth; }
            set { isNextMonth = value; this.NotifyPropertyChanged(o => o.IsNextMonth); }
        }

        /// <summary>
        /// 属于周六或周日的天数
        /// </summary>
        public bool IsWeek
        {
            get { return isWeek; }
            set { isWeek = value; this.NotifyPropertyChanged(o => o.IsWeek); }
        }

        /// <summary>
        /// 天
        /// </summary>
        private int day = 0;
        public int Day
        {
            get { return day; }
            set { day = value; this.NotifyPropertyChanged(o => o.Day); }
        }

        /// <summary>
        /// 是否选中
        /// </summary>
        private bool isSelect = false;
        public bool IsSelect
        {
            get { return isSelect; }
            set { isSelect = value; this.NotifyPropertyChanged(o => o.isSelect); }
        }

        /// <summary>
        /// 天数选中命令
        /// </summary>
        public PeltaLin.Core.IViewCommand SelectCommand
        {
            get
            {
                return new PeltaLin.Core.ActionCommand((obj) =>
                {
                    // Iterates the picker's live collection, so when run during SetCalendar it
                    // sees only the cells added so far.
                    foreach (DayViewModel item in this.parent.LstDays)
                    {
                        item.IsSelect = false;
                    }
                    this.IsSelect = true;
                    // A cell from a neighbouring month is copied too, while the year and month
                    // selection stay as they were.
                    this.parent.CurrentDateTime = this.CurrentDateTime;
                });
            }
        }
    }
    #endregion
}
