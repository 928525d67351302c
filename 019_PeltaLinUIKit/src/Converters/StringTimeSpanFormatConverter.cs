/*
 * Formats a bound value as display text, using the string parameter as the format. TimeSpan values
 * go through GetText, which understands two extra placeholders, {0:concise} and {0:local}, that
 * spell the span out with Chinese unit suffixes for days, hours, minutes and seconds. Every other
 * value goes to string.Format. Unset values pass through, null becomes an empty string, and an
 * empty format falls back to ToString.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace PeltaLin.UIKit.Converters
{
    public class StringTimeSpanFormatConverter : IValueConverter
    {
        /// <summary>
        /// 0: 负责将{0：concise}\{0：local}转换成对应格式  
        /// 1：其它则使用string.format
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == DependencyProperty.UnsetValue)
                return DependencyProperty.UnsetValue;
            else if (value == null)
                return string.Empty;
            else if (parameter is string)
            {
                string formatText = parameter as string;
                // An empty format string means no formatting at all, just the value's own text.
                if (string.IsNullOrEmpty(formatText))
                    return value.ToString();
                else if (value is TimeSpan)
                {
                    TimeSpan ts = (TimeSpan)value;
                    return GetText(ts, formatText);
                }
                else
                    return string.Format(formatText, value);
            }
            else
            {
                // A non-string parameter is ignored and the value's own text is shown.
                string v = value == null ? null : value.ToString();
                return v ?? string.Empty;
            }
        }

        #region Private
        /// <summary>
        /// Only one placeholder kind is handled per call. {0:concise} is checked first, so a format
        /// holding both leaves {0:local} untouched. Replace swaps every occurrence, and
        /// milliseconds never appear. Without either placeholder the span goes to string.Format, so
        /// standard TimeSpan formats such as {0:hh\:mm} apply.
        /// </summary>
        private string GetText(TimeSpan ts, string formatText)
        {
            string text = formatText;
            string replaceTxt = string.Empty;
            if (formatText.Contains("{0:concise}"))
            {
                // Concise keeps only the largest nonzero unit: 1 day 5 hours gives "1天", 0:45:10
                // gives "45分", and a zero span falls through to "0秒".
                if (ts.Days > 0)
                    replaceTxt = $"{ts.Days}天";
                else if (ts.Hours > 0)
                    replaceTxt = $"{ts.Hours}小时";
                else if (ts.Minutes > 0)
                    replaceTxt = $"{ts.Minutes}分";
                else
                    replaceTxt = $"{ts.Seconds}秒";
                text = text.Replace("{0:concise}", replaceTxt);
            }
            else if (formatText.Contains("{0:local}"))
            {
                // Local starts at the largest nonzero unit and drops only trailing zero units,
                // while zero units in the middle stay. For example, 1 day 0 hours 30 minutes 0
                // seconds gives "1天0小时30分".
                if (ts.Days > 0)
                {
                    if (ts.Seconds == 0 && ts.Minutes == 0 && ts.Hours ==0)
                        replaceTxt = $"{ts.Days}天";
                    else if (ts.Seconds == 0 && ts.Minutes == 0)
                        replaceTxt = $"{ts.Days}天{ts.Hours}小时";
                    else if (ts.Seconds == 0)
                        replaceTxt = $"{ts.Days}天{ts.Hours}小时{ts.Minutes}分";
                    else
                        replaceTxt = $"{ts.Days}天{ts.Hours}小时{ts.Minutes}分{ts.Seconds}秒";
                }
                else if (ts.Hours > 0)
                {
                    if (ts.Seconds == 0 && ts.Minutes == 0)
                        replaceTxt = $"{ts.Hours}小时";
                    else if (ts.Seconds == 0)
                        replaceTxt = $"{ts.Hours}小时{ts.Minutes}分";
                    else
                        replaceTxt = $"{ts.Hours}小时{ts.Minutes}分{ts.Seconds}秒";
                }
                else if (ts.Minutes > 0)
                {
                    // Here 0:03:00 gives "3分" and 0:03:07 gives "3分7秒".
                    if (ts.Seconds == 0)
                        replaceTxt = $"{ts.Minutes}分";
                    else
                        replaceTxt = $"{ts.Minutes}分{ts.Seconds}秒";
                }
                else
                    replaceTxt = $"{ts.Seconds}秒";
                text = text.Replace("{0:local}", replaceTxt);
            }
            else
                text = string.Format(formatText, ts);
            return text;
        }
        #endregion

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
