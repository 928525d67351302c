/*
 * Multi-value converter that turns five boolean flags into one text naming the enabled search
 * fields. Each true flag appends its fixed label in order, with 、 only between labels. For
 * example, true,false,true,false,false gives two labels and one separator, and all false gives an
 * empty string.
 */
using PosTouch._Model;
using System;
using System.Linq;
using System.Text;
using System.Windows.Data;

namespace PosTouch.Views.ChildViews.Products
{
    public class SearchProductOptionsConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Fewer than five values returns null rather than an empty string. Each value is cast
            // to bool, so a non-bool value throws.
            if (values == null || values.Length < 5) return null;

            var sb = new System.Text.StringBuilder();
            if ((bool)values[0])
            {
                sb.Append("条码");
            }
            if ((bool)values[1])
            {
                if (sb.Length > 0) sb.Append("、");
                sb.Append("拼音");
            }
            if ((bool)values[2])
            {
                if (sb.Length > 0) sb.Append("、");
                sb.Append("货号");
            }
            if ((bool)values[3])
            {
                if (sb.Length > 0) sb.Append("、");
                sb.Append("品名");
            }
            if ((bool)values[4])
            {
                if (sb.Length > 0) sb.Append("、");
                sb.Append("助记码");
            }

            return sb.ToString();
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
