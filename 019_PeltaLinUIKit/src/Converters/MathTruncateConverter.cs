/*
 * Truncates a decimal, double or float toward zero, keeping the number of fractional digits given
 * by the converter parameter. It returns DependencyProperty.UnsetValue for unset input, a bad
 * digit count or any other value type.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace PeltaLin.UIKit.Converters
{
    /// <summary>
    /// 保留X位小数，多余截取
    /// </summary>
    public class MathTruncateConverter : IValueConverter
    {
        /// <summary>
        /// 保留X位小数，多余截取
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (value == null)
                {
                    return DependencyProperty.UnsetValue;
                }
                if (value == DependencyProperty.UnsetValue)
                {
                    return DependencyProperty.UnsetValue;
                }
                // The digit count comes from an int parameter or from parsing its text. A missing,
                // unparseable or negative count throws into the catch, where it is logged and
                // returned as unset.
                int switchMandA = 0;
                if (parameter == null)
                {
                    throw new ArgumentNullException("parameter");
                }
                if (parameter is int)
                {
                    switchMandA = (int)parameter;
                }
                else
                {
                    switchMandA = int.Parse(parameter.ToString());
                }
                if (switchMandA < 0)
                {
                    throw new ArgumentNullException("parameter");
                }
                if (value is decimal)
                {
                    // Scaling by 10^n, truncating and scaling back cuts digits instead of
                    // rounding. For example, 3.14159m with 2 becomes 314.159m, is truncated to 314
                    // and divides back to 3.14m. -2.567m with 1 gives -2.5m, because truncation
                    // goes toward zero.
                    return Math.Truncate((decimal)value * (decimal)(int)Math.Pow(10, switchMandA)) / (decimal)((int)Math.Pow(10, switchMandA));

                }
                if (value is double)
                {
                    return Math.Truncate((double)value * (int)Math.Pow(10, switchMandA)) / (int)Math.Pow(10, switchMandA);

                }
                if (value is float)
                {
                    // Math.Truncate has no float overload, so the float product widens to double
                    // and this branch returns a double, not a float.
                    return Math.Truncate((float)value * (int)Math.Pow(10, switchMandA)) / (int)Math.Pow(10, switchMandA);
                }
                // Integers and every other type are refused here and logged by the catch.
                throw new ArgumentException(value.GetType().FullName + "类型无法截取");
            }
            catch (Exception e)
            {
                Logger.ErrorAsync(e);
                return DependencyProperty.UnsetValue;
            }
        }

        /// <summary>
        /// 反向转换，不支持
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        /// <exception cref="NotSupportedException"></exception>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
