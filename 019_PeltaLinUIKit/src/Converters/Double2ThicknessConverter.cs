/*
 * Builds a Thickness from one bound double. All four sides get the same product, or each side gets
 * its own product from four space-separated factors. Failures are logged and the binding receives
 * DependencyProperty.UnsetValue.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Globalization;

namespace PeltaLin.UIKit.Converters
{
    //Double值到Thickness类型的转换器
    //值为double时，各个参数就是四个边距
    //参数为单个浮点数时，将值乘以这个浮点数
    //参数为四个浮点数，空格分隔，表示四个边距各乘以其中的一个数，以此类推
    public class Double2ThicknessConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (value == null)
                    throw new ArgumentNullException("value");
                if (parameter == null)
                    throw new ArgumentNullException("parameter");
                if (value == DependencyProperty.UnsetValue)
                    return DependencyProperty.UnsetValue;
                // Only a boxed double unboxes here; other numeric types such as int throw and are
                // caught.
                double cr = (double)value;
                string[] strParr = parameter.ToString().Trim().Split(' ');
                Thickness result = new Thickness(0);
                if (strParr.Length == 1)
                {
                    // With value 8 and parameter "0.5", every side becomes 4.
                    double val = double.Parse(strParr[0], CultureInfo.InvariantCulture);
                    result.Left = cr * val;
                    result.Top = cr * val;
                    result.Right = cr * val;
                    result.Bottom = cr * val;
                }
                else if (strParr.Length == 4)
                {
                    // The sides follow Thickness's own order, Left, Top, Right, Bottom, so value 8
                    // with "0 1 0 1" gives a margin of 0, 8, 0, 8.
                    for (int i = 0; i < strParr.Count(); i++)
                    {
                        double val = double.Parse(strParr[i], CultureInfo.InvariantCulture);
                        if (i == 0)
                        {
                            result.Left = cr * val;
                        }
                        else if (i == 1)
                        {
                            result.Top = cr * val;
                        }
                        else if (i == 2)
                        {
                            result.Right = cr * val;
                        }
                        else
                        {
                            result.Bottom = cr * val;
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
