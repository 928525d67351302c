/*
 * Scales a bound CornerRadius by factors taken from the converter parameter. One number scales all
 * four corners, and four space-separated numbers scale each corner in turn. Any failure, from a
 * null input to a bad number, is caught and logged, and the binding then gets
 * DependencyProperty.UnsetValue instead of an exception.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Globalization;

namespace PeltaLin.UIKit.Converters
{
    //CornerRadius乘法转换器
    //参数为单个浮点数时，表示各个角都乘以该数
    //参数为四个浮点数，空格分隔，表示四个角各乘以其中的一个数，以此类推
    public class CornerRadiusMultiplicationConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // A null value or parameter is thrown here only so that it reaches the catch
                // below, where it is logged and answered with UnsetValue.
                if (value == null)
                    throw new ArgumentNullException("value");
                if (parameter == null)
                    throw new ArgumentNullException("parameter");
                if (value == DependencyProperty.UnsetValue)
                    return DependencyProperty.UnsetValue;
                CornerRadius cr = (CornerRadius)value;
                // The numbers must be separated by single spaces: "1  2" holds an empty entry, so
                // its count is neither one nor four and the format is rejected.
                string[] strParr = parameter.ToString().Trim().Split(' ');
                CornerRadius result = new CornerRadius(0);
                if (strParr.Length == 1)
                {
                    // The parameter is XAML text, so it is read with the invariant culture.
                    double val = double.Parse(strParr[0], CultureInfo.InvariantCulture);
                    result.TopLeft = cr.TopLeft * val;
                    result.TopRight = cr.TopRight * val;
                    result.BottomLeft = cr.BottomLeft * val;
                    result.BottomRight = cr.BottomRight * val;
                }
                else if (strParr.Length == 4)
                {
                    // The factors apply in the order TopLeft, TopRight, BottomRight, BottomLeft,
                    // the same order CornerRadius itself uses; a radius of 4 on every corner with
                    // "1 2 0 0.5" gives 4, 8, 0, 2.
                    for (int i = 0; i < strParr.Count(); i++)
                    {
                        double val = double.Parse(strParr[i], CultureInfo.InvariantCulture);
                        if (i == 0)
                        {
                            result.TopLeft = cr.TopLeft * val;
                        }
                        else if (i == 1)
                        {
                            result.TopRight = cr.TopRight * val;
                        }
                        else if (i == 2)
                        {
                            result.BottomRight = cr.BottomRight * val;
                        }
                        else
                        {
                            result.BottomLeft = cr.BottomLeft * val;
                        }
                    }
                }
                else
                    throw new ArgumentException("无法识别的格式：" + parameter.ToString());
                return result;
            }
            catch (Exception ex)
            {
                // No exception escapes Convert, so a bad binding degrades to an unset value rather
                // than crashing the view.
                PeltaLin.Logger.ErrorAsync(ex);
                return DependencyProperty.UnsetValue;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way bindings are supported.
            throw new NotSupportedException();
        }
    }
}
