/*
 * One-way WPF converter that turns every full-width comma in a string into a line break.
 * Non-string values, including null, are returned unchanged, and converting back throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace PeltaLin.ReportModule.Views;

/// <summary>
/// 华人版交班报表文本转换器
/// 将文本中的中文逗号“，”替换为换行 <see cref="System.Environment.NewLine"/>
/// </summary>
public class ChineseFoodHandOverTextConverter : IValueConverter
{
    /// <summary>
    /// 将源值转换为中文餐饮交班文本（将中文逗号替换为换行）
    /// </summary>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        string text = value as string;
        if (text != null)
        {
            // The TypeDescriptor call yields the one-character string form of the full-width
            // comma. For example, "A，B" becomes A, a line break, then B.
            return text.Replace(System.ComponentModel.TypeDescriptor.GetConverter(typeof(char)).ConvertTo('，', typeof(string)) as string, Environment.NewLine);
        }
        return value;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
