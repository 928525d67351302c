using System;
using System.Windows;
using System.Windows.Data;

namespace PeltaLin.UIKit.Converters
{
    /// <summary>
    /// 字符串转URI的转换器
    /// 使用application：，，，开头的URI格式，方便捕获Uri的组成部分
    /// </summary>
    public class String2UriConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return null;
            else if (value == DependencyProperty.UnsetValue)
                return DependencyProperty.UnsetValue;
            try
            {
                //默认值为RelativeOrAbsolute
                UriKind uriKind = UriKind.RelativeOrAbsolute;
                //根据参数获取UriKind枚举值
                if (parameter != null)
                {
                    try
                    {
                        // Enum.Parse is case-sensitive here, so "Absolute" works, while "absolute"
                        // throws, is logged as a warning, and leaves RelativeOrAbsolute in place.
                        var enumVal = Enum.Parse(typeof(UriKind), parameter.ToString());
                        uriKind = enumVal == null ? UriKind.RelativeOrAbsolute : (UriKind)enumVal;
                    }
                    catch (Exception ex)
                    {
                        PeltaLin.Logger.WarnAsync(ex);
                        uriKind = UriKind.RelativeOrAbsolute;
                    }
                }
                //生成Uri对象
                Uri result = new Uri("application://,,," + value.ToString(), uriKind);
                return result;
            }
            catch (Exception ex)
            {
                PeltaLin.Logger.ErrorAsync(ex);
                return DependencyProperty.UnsetValue;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
