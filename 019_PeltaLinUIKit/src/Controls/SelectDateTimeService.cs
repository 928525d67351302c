/*
 * Opens a modal DateTimePickerWindowPage to let the user pick a time, a day, or a day with time,
 * and turns the picked parts into a DateTime. Each public overload only fills in defaults and
 * wraps its owner, a Window or a native window handle, in a callback that calls SetOwner on the
 * dialog; three private cores do the work. Each core configures the page (title, range infos,
 * style from application resources, startup position), shows it through
 * NavigationWindowService.ShowDialogWindow, then reads HasSelected and the GetSelected methods. A
 * cancelled dialog yields null; a confirmed one that cannot supply every needed part throws
 * ArgumentException.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// 选择日期时间服务
    /// </summary>
    public static class SelectDateTimeService
    {

        #region SelectTime

        /// <summary>
        /// 选择一个指定小时分钟范围中的时间。选择结果的日期取当前日期
        /// </summary>
        /// <param name="hourInfo">小时范围信息</param>
        /// <param name="minuteInfo">分钟范围信息</param>
        /// <param name="ownerWindowHandle">设置父窗口的句柄</param>
        /// <returns>选择的时间。若用户取消，则返回null</returns>
        public static DateTime? SelectTime(HourInfo hourInfo, MinuteInfo minuteInfo, IntPtr ownerWindowHandle)
        {
            // Short form: the dialog starts at the current time, with the default time style and
            // the page's own title.
            return SelectTime(DateTime.Now, hourInfo, minuteInfo, win => win.SetOwner(ownerWindowHandle));
        }

        /// <summary>
        /// 选择一个指定小时分钟范围中的时间。选择结果的日期取当前日期
        /// </summary>
        /// <param name="defaultSelectedTime">默认选定的时间</param>
        /// <param name="hourInfo">小时范围信息</param>
        /// <param name="minuteInfo">分钟范围信息</param>
        /// <param name="ownerWindowHandle">设置父窗口的句柄</param>
        /// <param name="styleResourceKey">要应用的日期时间选择窗口的Style的资源键</param>
        /// <param name="title">窗口标题</param>
        /// <returns>选择的时间。若用户取消，则返回null</returns>
        public static DateTime? SelectTime(DateTime? defaultSelectedTime, HourInfo hourInfo, MinuteInfo minuteInfo, IntPtr ownerWindowHandle, object styleResourceKey = null, string title = null)
        {
            // Wraps the handle in a lambda so the private core treats handle owners and Window
            // owners the same way.
            return SelectTime(defaultSelectedTime, hourInfo, minuteInfo, win => win.SetOwner(ownerWindowHandle), styleResourceKey, title);
        }

        /// <summary>
        /// 选择一个指定小时分钟范围中的时间。选择结果的日期取当前日期
        /// </summary>
        /// <param name="hourInfo">小时范围信息</param>
        /// <param name="minuteInfo">分钟范围信息</param>
        /// <param name="owner">设置父窗口</param>
        /// <returns>选择的时间。若用户取消，则返回null</returns>
        public static DateTime? SelectTime(HourInfo hourInfo, MinuteInfo minuteInfo, Window owner)
        {
            // Same as the handle form, but sets a WPF Window as the owner.
            return SelectTime(DateTime.Now, hourInfo, minuteInfo, win => win.SetOwner(owner));
        }

        /// <summary>
        /// 选择一个指定小时分钟范围中的时间。选择结果的日期取当前日期
        /// </summary>
        /// <param name="defaultSelectedTime">默认选定的时间</param>
        /// <param name="hourInfo">小时范围信息</param>
        /// <param name="minuteInfo">分钟范围信息</param>
        /// <param name="owner">设置父窗口</param>
        /// <param name="styleResourceKey">要应用的日期时间选择窗口的Style的资源键</param>
        /// <param name="title">窗口标题时间</param>
        /// <returns>选择的时间。若用户取消，则返回null</returns>
        public static DateTime? SelectTime(DateTime? defaultSelectedTime, HourInfo hourInfo, MinuteInfo minuteInfo, Window owner, object styleResourceKey = null, string title = null)
        {
            // The style key and title pass through unchanged; null for either lets the core apply
            // its fallback.
            return SelectTime(defaultSelectedTime, hourInfo, minuteInfo, win => win.SetOwner(owner), styleResourceKey, title);
        }

        /// <summary>
        /// 选择一个指定小时分钟范围中的时间。选择结果的日期取当前日期
        /// </summary>
        private static DateTime? SelectTime(DateTime? defaultSelectedTime, HourInfo hourInfo, MinuteInfo minuteInfo, Action<Window> setWindowOwnerCallback, object styleResourceKey = null, string title = null)
        {
            // The default selection is given to the page at construction, before any range info or
            // style is applied.
            var page = new DateTimePickerWindowPage(defaultSelectedTime);
            // A null title keeps the page's own title; an empty string is applied as given.
            if (title != null)
            {
                page.Title = title;
            }
            page.HourInfo = hourInfo;
            page.MinuteInfo = minuteInfo;
            // A null key falls back to the library's time-selection style.
            if (styleResourceKey == null)
            {
                styleResourceKey = DefaultStyle.DateTimePickerWindow_SelectTime;
            }
            // TryFindResource returns null for an unknown key, and the as-cast gives null for a
            // resource that is not a Style, so either case sets Style to null instead of throwing.
            // Application.Current must exist here, or this line throws NullReferenceException.
            page.Style = Application.Current.TryFindResource(styleResourceKey) as Style;
            // Every public overload passes a non-null owner callback, so the dialog opens centred
            // on its owner; CenterScreen is reached only with a null callback.
            if (setWindowOwnerCallback != null)
            {
                page.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            else
            {
                page.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            // The selection is read from the page after this call returns.
            NavigationWindowService.ShowDialogWindow(page, setWindowOwnerCallback);
            // When HasSelected is false, as after a cancel, the method goes straight to returning
            // null.
            if (page.HasSelected)
            {
                int? hour = page.GetSelectedHour();
                int? minute = page.GetSelectedMinute();
                // A confirmed selection must include both hour and minute; a style lacking either
                // part causes ArgumentException rather than a null result.
                if (hour == null || minute == null)
                {
                    throw new ArgumentException("指定模板不支持选择时间的操作");
                }
                if (hour != null && minute != null)
                {
                    DateTime now = DateTime.Now;
                    // The date comes from the clock when the dialog returns, not from
                    // defaultSelectedTime, and seconds are always 0: hour 14 and minute 30 yield
                    // today at 14:30:00. An hour outside 0 to 23 or a minute outside 0 to 59 makes
                    // the DateTime constructor throw ArgumentOutOfRangeException.
                    return new DateTime(now.Year, now.Month, now.Day, hour.Value, minute.Value, 0);
                }
            }
            return null;
        }

        #endregion

        #region SelectDay
        /// <summary>
        /// 选择一个指定年月范围中的日期。选择结果的时间取00:00:00
        /// </summary>
        /// <param name="yearInfo">年范围信息</param>
        /// <param name="monthInfo">月范围信息</param>
        /// <param name="owner">设置父窗口</param>
        /// <returns>选择的日期，若用户取消，则返回null。选择结果的时间取00:00:00</returns>
        public static DateTime? SelectDay(YearInfo yearInfo, MonthInfo monthInfo, Window owner)
        {
            // Starts on today and passes null as the day filter.
            return SelectDay(DateTime.Now, yearInfo, monthInfo, null, win => win.SetOwner(owner));
        }

        /// <summary>
        /// 选择一个指定年月范围中的日期
        /// </summary>
        /// <param name="defaultSelectedDay">默认选择的日期</param>
        /// <param name="yearInfo">年范围信息</param>
        /// <param name="monthInfo">月范围信息</param>
        /// <param name="unselectableDayFilter">日不可选筛选器，返回true表示当前项不可选，否则为可选</param>
        /// <param name="owner">设置父窗口</param>
        /// <param name="styleResourceKey">要应用的日期时间选择窗口的Style的资源键</param>
        /// <param name="title">窗口标题</param>
        /// <returns>选择的日期，若用户取消，则返回null。选择结果的时间取00:00:00</returns>
        public static DateTime? SelectDay(DateTime? defaultSelectedDay, YearInfo yearInfo, MonthInfo monthInfo, Func<DateTime, bool> unselectableDayFilter, Window owner, object styleResourceKey = null, string title = null)
        {
            // Window-owner form with full options; the filter, style key and title pass through
            // unchanged.
            return SelectDay(defaultSelectedDay, yearInfo, monthInfo, unselectableDayFilter, win => win.SetOwner(owner), styleResourceKey, title);
        }

        /// <summary>
        /// 选择一个指定年月范围中的日期。选择结果的时间取00:00:00
        /// </summary>
        /// <param name="yearInfo">年范围信息</param>
        /// <param name="monthInfo">月范围信息</param>
        /// <param name="ownerWindowHandle">设置父窗口的句柄</param>
        /// <returns>选择的日期，若用户取消，则返回null。选择结果的时间取00:00:00</returns>
        public static DateTime? SelectDay(YearInfo yearInfo, MonthInfo monthInfo, IntPtr ownerWindowHandle)
        {
            // Handle-owner counterpart of the short Window form: today as the start and no day
            // filter.
            return SelectDay(DateTime.Now, yearInfo, monthInfo, null, win => win.SetOwner(ownerWindowHandle));
        }

        /// <summary>
        /// 选择一个指定年月范围中的日期
        /// </summary>
        /// <param name="defaultSelectedDay">默认选择的日期</param>
        /// <param name="yearInfo">年范围信息</param>
        /// <param name="monthInfo">月范围信息</param>
        /// <param name="unselectableDayFilter">日不可选筛选器，返回true表示当前项不可选，否则为可选</param>
        /// <param name="ownerWindowHandle">设置父窗口的句柄</param>
        /// <param name="styleResourceKey">要应用的日期时间选择窗口的Style的资源键</param>
        /// <param name="title">窗口标题</param>
        /// <returns>选择的日期，若用户取消，则返回null。选择结果的时间取00:00:00</returns>
        public static DateTime? SelectDay(DateTime? defaultSelectedDay, YearInfo yearInfo, MonthInfo monthInfo, Func<DateTime, bool> unselectableDayFilter, IntPtr ownerWindowHandle, object styleResourceKey = null, string title = null)
        {
            return SelectDay(defaultSelectedDay, yearInfo, monthInfo, unselectableDayFilter, win => win.SetOwner(ownerWindowHandle), styleResourceKey, title);
        }

        /// <summary>
        /// 选择一个指定年月范围中的日期
        /// </summary>
        private static DateTime? SelectDay(DateTime? defaultSelectedDay, YearInfo yearInfo, MonthInfo monthInfo, Func<DateTime, bool> unselectableDayFilter, Action<Window> setWindowOwnerCallback, object styleResourceKey = null, string title = null)
        {
            // Built the same way as in SelectTime, but with year and month ranges instead of hour
            // and minute.
            var page = new DateTimePickerWindowPage(defaultSelectedDay);
            if (title != null)
            {
                page.Title = title;
            }
            page.YearInfo = yearInfo;
            page.MonthInfo = monthInfo;
            // Assigned even when null.
            page.UnselectableDayFilter = unselectableDayFilter;
            if (styleResourceKey == null)
            {
                // A null key falls back to the day-selection style.
                styleResourceKey = DefaultStyle.DateTimePickerWindow_SelectDay;
            }
            page.Style = Application.Current.TryFindResource(styleResourceKey) as Style;
            if (setWindowOwnerCallback != null)
            {
                page.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            else
            {
                page.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            NavigationWindowService.ShowDialogWindow(page, setWindowOwnerCallback);
            // A cancelled dialog skips to returning null.
            if (page.HasSelected)
            {
                int? selectedYear = page.GetSelectedYear();
                int? selectedMonth = page.GetSelectedMonth();
                int? selectedDay = page.GetSelectedDay();
                // Year, month and day must all be present; a missing part throws
                // ArgumentException.
                if (selectedYear == null || selectedMonth == null || selectedDay == null)
                {
                    throw new ArgumentException("指定模板不支持日期的选择");
                }
                if (selectedYear != null && selectedMonth != null && selectedDay != null)
                {
                    // The time of day is 00:00:00. A combination that is not a real date, such as
                    // month 2 with day 30, makes the DateTime constructor throw
                    // ArgumentOutOfRangeException.
                    return new DateTime(selectedYear.Value, selectedMonth.Value, selectedDay.Value);
                }
            }
            return null;
        }

        #endregion

        #region SelectDayTime

        /// <summary>
        /// 选择一个日期时间
        /// </summary>
        /// <param name="yearInfo">年范围信息</param>
        /// <param name="monthInfo">月范围信息</param>
        /// <param name="hourInfo">小时范围信息</param>
        /// <param name="minuteInfo">分钟范围信息</param>
        /// <param name="owner">设置父窗口</param>
        /// <returns>选择的日期时间，若用户取消，则返回null</returns>
        public static DateTime? SelectDayTime(YearInfo yearInfo, MonthInfo monthInfo, HourInfo hourInfo, MinuteInfo minuteInfo, Window owner)
        {
            // Starts on now with no day filter and no explicit style key, so the core's fallback
            // supplies the day-time style.
            return SelectDayTime(DateTime.Now, yearInfo, monthInfo, null, hourInfo, minuteInfo, win => win.SetOwner(owner));
        }

        /// <summary>
        /// 选择一个日期时间
        /// </summary>
        /// <param name="defaultSelectedDay">默认选择的日期</param>
        /// <param name="yearInfo">年范围信息</param>
        /// <param name="monthInfo">月范围信息</param>
        /// <param name="unselectableDayFilter">日不可选筛选器，返回true表示当前项不可选，否则为可选</param>
        /// <param name="hourInfo">小时范围信息</param>
        /// <param name="minuteInfo">分钟范围信息</param>
        /// <param name="owner">设置父窗口</param>
        /// <param name="styleResourceKey">要应用的日期时间选择窗口的Style的资源键</param>
        /// <param name="title">窗口标题</param>
        /// <returns>选择的日期时间，若用户取消，则返回null</returns>
        public static DateTime? SelectDayTime(DateTime? defaultSelectedDay, YearInfo yearInfo, MonthInfo monthInfo, Func<DateTime, bool> unselectableDayFilter, HourInfo hourInfo, MinuteInfo minuteInfo, Window owner, object styleResourceKey = null, string title = null)
        {
            // Window-owner form with full options; every argument passes through to the core.
            return SelectDayTime(defaultSelectedDay, yearInfo, monthInfo, unselectableDayFilter, hourInfo, minuteInfo, win => win.SetOwner(owner), styleResourceKey, title);
        }


        /// <summary>
        /// 选择一个日期时间
        /// </summary>
        /// <param name="yearInfo">年范围信息</param>
        /// <param name="monthInfo">月范围信息</param>
        /// <param name="hourInfo">小时范围信息</param>
        /// <param name="minuteInfo">分钟范围信息</param>
        /// <param name="ownerWindowHandle">设置父窗口的句柄</param>
        /// <returns>选择的日期时间，若用户取消，则返回null</returns>
        public static DateTime? SelectDayTime(YearInfo yearInfo, MonthInfo monthInfo, HourInfo hourInfo, MinuteInfo minuteInfo, IntPtr ownerWindowHandle)
        {
            // Passes the day-time style key explicitly; this is the same key the core uses for
            // null, so both short forms end up with the same style.
            return SelectDayTime(DateTime.Now, yearInfo, monthInfo, null, hourInfo, minuteInfo, win => win.SetOwner(ownerWindowHandle), DefaultStyle.DateTimePickerWindow_SelectDayTime);
        }

        /// <summary>
        /// 选择一个日期时间
        /// </summary>
        /// <param name="defaultSelectedDay">默认选择的日期</param>
        /// <param name="yearInfo">年范围信息</param>
        /// <param name="monthInfo">月范围信息</param>
        /// <param name="unselectableDayFilter">日不可选筛选器，返回true表示当前项不可选，否则为可选</param>
        /// <param name="hourInfo">小时范围信息</param>
        /// <param name="minuteInfo">分钟范围信息</param>
        /// <param name="ownerWindowHandle">设置父窗口的句柄</param>
        /// <param name="styleResourceKey">要应用的日期时间选择窗口的Style的资源键</param>
        /// <param name="title">窗口标题</param>
        /// <returns>选择的日期时间，若用户取消，则返回null</returns>
        public static DateTime? SelectDayTime(DateTime? defaultSelectedDay, YearInfo yearInfo, MonthInfo monthInfo, Func<DateTime, bool> unselectableDayFilter, HourInfo hourInfo, MinuteInfo minuteInfo, IntPtr ownerWindowHandle, object styleResourceKey = null, string title = null)
        {
            // Handle-owner form with full options, passing every argument through to the core.
            return SelectDayTime(defaultSelectedDay, yearInfo, monthInfo, unselectableDayFilter, hourInfo, minuteInfo, win => win.SetOwner(ownerWindowHandle), styleResourceKey, title);
        }

        /// <summary>
        /// 选择一个日期时间
        /// </summary>
        private static DateTime? SelectDayTime(DateTime? defaultSelectedDay, YearInfo yearInfo, MonthInfo monthInfo, Func<DateTime, bool> unselectableDayFilter, HourInfo hourInfo, MinuteInfo minuteInfo, Action<Window> setWindowOwnerCallback, object styleResourceKey = null, string title = null)
        {
            // Combines the other two cores: the day range, the day filter and the hour and minute
            // ranges are all set on one page.
            var page = new DateTimePickerWindowPage(defaultSelectedDay);
            if (title != null)
            {
                page.Title = title;
            }
            page.YearInfo = yearInfo;
            page.MonthInfo = monthInfo;
            page.UnselectableDayFilter = unselectableDayFilter;
            page.HourInfo = hourInfo;
            page.MinuteInfo = minuteInfo;
            if (styleResourceKey == null)
            {
                // A null key falls back to the day-with-time style.
                styleResourceKey = DefaultStyle.DateTimePickerWindow_SelectDayTime;
            }
            page.Style = Application.Current.TryFindResource(styleResourceKey) as Style;
            if (setWindowOwnerCallback != null)
            {
                page.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            else
            {
                page.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            NavigationWindowService.ShowDialogWindow(page, setWindowOwnerCallback);
            // A cancelled dialog skips to returning null.
            if (page.HasSelected)
            {
                int? selectedYear = page.GetSelectedYear();
                int? selectedMonth = page.GetSelectedMonth();
                int? selectedDay = page.GetSelectedDay();
                int? selectedHour = page.GetSelectedHour();
                int? selectedMinute = page.GetSelectedMinute();
                // All five parts are required; a missing one throws ArgumentException.
                if (selectedYear == null || selectedMonth == null || selectedDay == null || selectedHour == null || selectedMinute == null)
                {
                    throw new ArgumentException("指定模板不支持日期时间的选择");
                }
                if (selectedYear != null && selectedMonth != null && selectedDay != null && selectedHour != null && selectedMinute != null)
                {
                    // Date and time both come from the dialog, so unlike SelectTime the current
                    // date is not used, and seconds are 0. An impossible date or an out-of-range
                    // hour or minute throws ArgumentOutOfRangeException, as in SelectDay.
                    return new DateTime(selectedYear.Value, selectedMonth.Value, selectedDay.Value, selectedHour.Value, selectedMinute.Value, 0);
                }
            }
            return null;
        }

        #endregion



    }
}
