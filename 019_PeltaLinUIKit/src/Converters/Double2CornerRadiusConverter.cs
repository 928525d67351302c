/*
 * Builds a CornerRadius from one bound double. It multiplies the double by a single factor for all
 * four corners or by four space-separated factors, one per corner. Errors are logged and turn into
 * DependencyProperty.UnsetValue.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Globalization;

namespace PeltaLin.UIKit.Converters
{
    //Double值到CornerRadius类型的转换器
    //值为double时，各个参数就是各个角
    //参数为单个浮点数时，将值乘以这个浮点数
    //参数为四个浮点数，空格分隔，表示四个角各乘以其中的一个数，以此类推
    public class Double2CornerRadiusConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (value == null)
                    throw new ArgumentNullException("value");
                if (parameter == null)
                    throw new ArgumentNullException("parameter");
                // UnsetValue is tested after the null checks, so a null value is logged while an
                // unset one passes through silently.
                if (value == DependencyProperty.UnsetValue)
                    return DependencyProperty.UnsetValue;
                // The unboxing cast needs an actual boxed double; a boxed int or a string throws
                // InvalidCastException and lands in the catch.
                double cr = (double)value;
                string[] strParr = parameter.ToString().Trim().Split(' ');
                CornerRadius result = new CornerRadius(0);
                if (strParr.Length == 1)
                {
                    // With value 10 and parameter "0.5", every corner gets a radius of 5.
                    double val = double.Parse(strParr[0], CultureInfo.InvariantCulture);
                    result.TopLeft = cr * val;
                    result.TopRight = cr * val;
                    result.BottomLeft = cr * val;
                    result.BottomRight = cr * val;
                }
                else if (strParr.Length == 4)
                {
                    // The corners are filled TopLeft, TopRight, BottomRight, BottomLeft, so value
                    // 10 with "1 1 0 0" rounds only the top corners, and a factor count other than
                    // one or four is rejected below.
                    for (int i = 0; i < strParr.Count(); i++)
                    {
                        double val = double.Parse(strParr[i], CultureInfo.InvariantCulture);
                        if (i == 0)
                        {
                            result.TopLeft = cr * val;
                        }
                        else if (i == 1)
                        {
                            result.TopRight = cr * val;
                        }
                        else if (i == 2)
                        {
                            result.BottomRight = cr * val;
                        }
                        else
                        {
                            result.BottomLeft = cr * val;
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
