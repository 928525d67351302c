/*
 * Builds ready-made lists of years, months, hours and minutes. Each nested class has a Create
 * method that checks its bounds and fills an inclusive list, plus static presets built from it.
 * Presets that use DateTime.Now are evaluated once, when their nested class is first initialized,
 * and keep the values of that moment for the rest of the process. A start greater than the end
 * passes the checks and yields an empty list.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.UIKit.Controls
{
    public static class DateTimeRange
    {
        public static class Year
        {
            /// <summary>
            /// Spans the 120 years before the current one through the current year, 121 entries,
            /// with no page size.
            /// </summary>
            public static readonly YearInfo BirthDay = Create(DateTime.Now.Year - 120, DateTime.Now.Year, null);            
            public static readonly YearInfo BirthDay_PageSize16;

            public static readonly YearInfo FromNow = Create(DateTime.Now.Year, DateTime.Now.Year + 10, null);
            public static readonly YearInfo FromNow_PageSize16;

            /// <summary>
            /// Static field initializers run before this body, so BirthDay and FromNow already hold
            /// their lists when the PageSize16 fields are assigned from them.
            /// </summary>
            static Year()
            {                
                BirthDay_PageSize16 = BirthDay;
                BirthDay_PageSize16.PageSize = 16;

                FromNow_PageSize16 = FromNow;
                FromNow_PageSize16.PageSize = 16;
            }

            /// <summary>
            /// Centers the range on the current year: numberOfYears 5 gives the current year minus
            /// 5 through the current year plus 5, 11 entries. Create rejects any range that passes
            /// 9999 or falls below 1.
            /// </summary>
            public static YearInfo CreateBeforeAndAfterYear(int numberOfYears, int? pageSize = null)
            {
                if (numberOfYears < 0)
                {
                    throw new ArgumentOutOfRangeException();
                }

                return Create(DateTime.Now.Year - numberOfYears, DateTime.Now.Year + numberOfYears, pageSize);
            }
            
            public static YearInfo Create(int startYear, int endYear, int? pageSize)
            {
                // Years are limited to 1 through 9999, the range that DateTime supports.
                if (startYear < 1 || startYear > 9999)
                {
                    throw new ArgumentOutOfRangeException();
                }
                if (endYear < 1 || endYear > 9999)
                {
                    throw new ArgumentOutOfRangeException();
                }
                var result = new YearInfo();
                result.Years = new List<int>();
                for (int year = startYear; year <= endYear; year++)
                {
                    result.Years.Add(year);
                }
                result.PageSize = pageSize;
                return result;
            }
        }

        public static class Month
        {
            public static readonly MonthInfo All = Create(1, 12);
            public static readonly MonthInfo FromNow = Create(DateTime.Now.Month, 12);

            public static MonthInfo Create(int startMonth, int endMonth)
            {
                if (startMonth < 1 || startMonth > 12)
                {
                    throw new ArgumentOutOfRangeException();
                }
                if (endMonth < 1 || endMonth > 12)
                {
                    throw new ArgumentOutOfRangeException();
                }
                var result = new MonthInfo();
                result.Months = new List<int>();
                for (int month = startMonth; month <= endMonth; month++)
                {
                    result.Months.Add(month);
                }
                return result;
            }
        }

        public static class Hour
        {
            /// <summary>
            /// Unlike the other presets, All is a settable property, so it can be replaced at run
            /// time.
            /// </summary>
            public static HourInfo All { get; set; } = Create(0, 23);
            public static readonly HourInfo FromNow = Create(DateTime.Now.Hour, 23);

            public static HourInfo Create(int startHour, int endHour)
            {
                if (startHour < 0 || startHour > 23)
                {
                    throw new ArgumentOutOfRangeException();
                }
                if (endHour < 0 || endHour > 23)
                {
                    throw new ArgumentOutOfRangeException();
                }
                var result = new HourInfo();
                result.Hours = new List<int>();
                for (int hour = startHour; hour <= endHour; hour++)
                {
                    result.Hours.Add(hour);
                }
                return result;
            }
        }

        public static class Minute
        {
            public static readonly MinuteInfo All = Create(0, 59, 1);
            public static readonly MinuteInfo All_Interval5Minutes = Create(0, 59, 5);
            public static readonly MinuteInfo All_Interval10Minutes = Create(0, 59, 10);
            public static readonly MinuteInfo All_Interval15Minutes = Create(0, 59, 15);
            public static readonly MinuteInfo All_Interval20Minutes = Create(0, 59, 20);
            public static readonly MinuteInfo All_Interval30Minutes = Create(0, 59, 30);
            /// <summary>
            /// FromNow starts at the minute of initialization; at minute 37 it holds 37 through 59
            /// in steps of 1.
            /// </summary>
            public static readonly MinuteInfo FromNow = Create(DateTime.Now.Minute, 59, 1);

            public static MinuteInfo Create(int startMinute, int endMinute, int intervalMinute)
            {
                if (startMinute < 0 || startMinute > 59)
                {
                    throw new ArgumentOutOfRangeException();
                }
                if (endMinute < 0 || endMinute > 59)
                {
                    throw new ArgumentOutOfRangeException();
                }
                // An interval of 0 would never advance the loop, and a negative one would step
                // away from the end, so both are rejected.
                if(intervalMinute<1)
                {
                    throw new ArgumentException();
                }
                var result = new MinuteInfo();
                result.Minutes = new List<int>();
                // The loop steps by the interval and stops once the next value passes endMinute.
                // Create(0, 59, 15) gives 0, 15, 30, 45, and Create(0, 59, 20) gives 0, 20, 40;
                // the end value is included only when it falls on a step.
                for (int minute = startMinute; minute <= endMinute;)
                {
                    result.Minutes.Add(minute);
                    minute = minute + intervalMinute;
                    if (minute > endMinute)
                    {
                        break;
                    }
                }                
                return result;
            }
        }
    }
}
