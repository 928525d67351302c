/*
 * Scales a bound number into a CornerRadius using multipliers from the converter parameter. The
 * parameter gives either one multiplier for all corners or four in top-left, top-right,
 * bottom-right, bottom-left order. Invalid input yields DependencyProperty.UnsetValue, and the
 * reverse direction always answers UnsetValue.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows;

namespace PeltaLin.UIKit.Converters
{
    /// <summary>
    ///  圆角 左上 右上 右下 左下
    /// </summary>
    public class DoubleToCornerRadiusMultiplicationConverter : IValueConverter
    {
        /// <summary>
        ///  圆角 左上 右上 右下 左下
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
                // 处理特殊值情况
                if (value == null || value == DependencyProperty.UnsetValue)
                {
                    return DependencyProperty.UnsetValue;
                }

                // 检查参数是否为空
                if (parameter == null)
                {
                    return DependencyProperty.UnsetValue;
                }

                // 将输入值转换为 double 类型
                double baseValue = 0;
                try
                {
                    baseValue = System.Convert.ToDouble(value);
                }
                catch
                {
                    return DependencyProperty.UnsetValue;
                }

                // 解析参数
                string paramStr = parameter.ToString().Trim();

                // 创建 CornerRadius 对象
                CornerRadius cornerRadius = new CornerRadius(0);

                // 分割参数字符串
                string[] parts = paramStr.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);

                // 根据参数数量设置圆角
                if (parts.Length == 1)
                {
                    // 单值模式：所有角相同
                    if (double.TryParse(parts[0], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out double multiplier))
                    {
                        // For example, value 8 with parameter "0.5" gives CornerRadius(4). A
                        // single multiplier that fails to parse skips this block, and every corner
                        // stays 0.
                        double result = baseValue * multiplier;
                        cornerRadius = new CornerRadius(result);
                    }
                }
                else if (parts.Length == 4)
                {
                    // 四值模式：左上 右上 右下 左下
                    for (int i = 0; i < parts.Length; i++)
                    {
                        // Each of the four entries is parsed on its own, and one that fails leaves
                        // only its corner at 0. For example, value 20 and "0.5,0.5,0,0" give
                        // TopLeft 10, TopRight 10, BottomRight 0 and BottomLeft 0.
                        if (double.TryParse(parts[i], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out double multiplier))
                        {
                            double result = baseValue * multiplier;
                            // 按圆角参数位置设置对应值
                            // 参数顺序：左上 右上 右下 左下
                            if (i == 0) cornerRadius.TopLeft = result;
                            else if (i == 1) cornerRadius.TopRight = result;
                            else if (i == 2) cornerRadius.BottomRight = result;
                            else if (i == 3) cornerRadius.BottomLeft = result;
                        }
                    }
                }
                else
                {
                    // Any other count is rejected, including a blank parameter (zero parts) and
                    // two or three values.
                    return DependencyProperty.UnsetValue;
                }

                // CornerRadius is a struct, so the property sets above changed this local copy,
                // which is boxed and returned.
                return cornerRadius;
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
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return DependencyProperty.UnsetValue;
        }
    }
}
