/*
 * Turns a bound number into a Thickness by multiplying it by factors from the converter parameter.
 * The parameter gives either one factor for every side or four in Left, Top, Right, Bottom order.
 * The culture argument is not used, and factors are always read with the invariant culture.
 * Failures are logged and return DependencyProperty.UnsetValue, and ConvertBack never converts.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Effects;

namespace PeltaLin.UIKit.Converters
{
    /// <summary>
    /// 数字转边距的转换，用于 将传入小数转给距离边距
    /// </summary>
    public class DoubleToThicknessMultiplicationConverter : IValueConverter
    {
        /// <summary>
        /// 数字转边距的转换，用于 将传入小数转给距离边距
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // 处理特殊值情况
                if (value == null || value == DependencyProperty.UnsetValue)
                {
                    return DependencyProperty.UnsetValue;
                }

                // 检查参数是否为空
                if (parameter == null)
                {
                    // The parameter carries the factors, so without one there is nothing to scale
                    // by.
                    return DependencyProperty.UnsetValue;
                }

                // 将输入值转换为 double 类型
                double baseValue = 0;
                try
                {
                    // Booleans convert too, with true becoming 1. Objects that cannot convert and
                    // non-numeric strings fall to UnsetValue.
                    baseValue = System.Convert.ToDouble(value);
                }
                catch
                {
                    return DependencyProperty.UnsetValue;
                }

                // 解析参数
                string paramStr = parameter.ToString().Trim();

                // 创建 Thickness 对象
                Thickness thickness = new Thickness(0);

                // 分割参数字符串
                string[] parts = paramStr.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);

                // 根据参数数量设置边距
                if (parts.Length == 1)
                {
                    // 单值模式：所有边相同
                    if (double.TryParse(parts[0], System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out double multiplier))
                    {
                        double result = baseValue * multiplier;
                        // For example, value 10 with parameter "1.5" returns Thickness(15) on all
                        // four sides.
                        thickness = new Thickness(result);
                    }
                }
                else if (parts.Length == 4)
                {
                    // 四值模式：左、上、右、下
                    for (int i = 0; i < parts.Length; i++)
                    {
                        // For example, value 10 and parameter "1 0.5 1 0.5" give Left 10, Top 5,
                        // Right 10 and Bottom 5. An entry such as "x" leaves just its side at 0.
                        if (double.TryParse(parts[i], System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out double multiplier))
                        {
                            double result = baseValue * multiplier;
                            // 按Thickness参数位置设置对应值
                            // 参数顺序：左、上、右、下
                            if (i == 0) thickness.Left = result;
                            else if (i == 1) thickness.Top = result;
                            else if (i == 2) thickness.Right = result;
                            else if (i == 3) thickness.Bottom = result;
                        }
                    }
                }
                else
                {
                    // Two, three, five or more factors, or none, return UnsetValue without
                    // logging.
                    return DependencyProperty.UnsetValue;
                }

                // Thickness is a value type, so the side assignments changed this local copy,
                // which is boxed on return.
                return thickness;
            }
            catch (Exception e)
            {
                Logger.ErrorAsync(e);
                return DependencyProperty.UnsetValue;
            }
        }

        /// <summary>
        /// 反向转换
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return DependencyProperty.UnsetValue;
        }
    }
}
