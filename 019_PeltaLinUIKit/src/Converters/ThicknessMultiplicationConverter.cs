/*
 * Scales a bound Thickness side by side using factors from the converter parameter. One number
 * scales all sides, and four space-separated numbers scale Left, Top, Right and Bottom in that
 * order. Invalid input of any kind is logged and turned into DependencyProperty.UnsetValue.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Globalization;

namespace PeltaLin.UIKit.Converters
{
    //Thickness乘法转换器
    //参数为单个浮点数时，表示四个边距都乘以该数
    //参数为四个浮点数，空格分隔，表示四个边距各乘以其中的一个数，以此类推
    public class ThicknessMultiplicationConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // A null value or parameter is reported through the catch below rather than thrown
                // to the binding engine.
                if (value == null)
                    throw new ArgumentNullException("value");
                if (parameter == null)
                    throw new ArgumentNullException("parameter");
                if (value == DependencyProperty.UnsetValue)
                    return DependencyProperty.UnsetValue;
                // The value must be a boxed Thickness; anything else throws InvalidCastException
                // and is caught.
                Thickness thkness = (Thickness)value;
                // The factors must be separated by single spaces, because doubled spaces leave
                // empty entries that break the one-or-four count.
                string[] strParr = parameter.ToString().Trim().Split(' ');
                Thickness result = new Thickness(0);
                if (strParr.Length == 1)
                {
                    double val = double.Parse(strParr[0], CultureInfo.InvariantCulture);
                    result.Left = thkness.Left * val;
                    result.Top = thkness.Top * val;
                    result.Right = thkness.Right * val;
                    result.Bottom = thkness.Bottom * val;
                }
                else if (strParr.Length == 4)
                {
                    // A margin of 10 on each side with "1 0 1 0" keeps Left and Right at 10 and
                    // sets Top and Bottom to 0.
                    for (int i = 0; i < strParr.Count(); i++)
                    {
                        double val = double.Parse(strParr[i], CultureInfo.InvariantCulture);
                        if (i == 0)
                        {
                            result.Left = thkness.Left * val;
                        }
                        else if (i == 1)
                        {
                            result.Top = thkness.Top * val;
                        }
                        else if (i == 2)
                        {
                            result.Right = thkness.Right * val;
                        }
                        else
                        {
                            result.Bottom = thkness.Bottom * val;
                        }
                    }
                }
                else
                    throw new ArgumentException("无法识别的格式：" + parameter.ToString());
                return result;
            }
            catch (Exception ex)
            {
                PeltaLin.Logger.ErrorAsync(ex);
                return DependencyProperty.UnsetValue;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
