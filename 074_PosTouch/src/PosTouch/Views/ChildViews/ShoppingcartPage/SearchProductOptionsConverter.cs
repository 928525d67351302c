/*
 * Builds the search-scope label from five bound booleans. The Chinese names of the checked search
 * fields are joined with the enumeration comma, always in the order barcode, pinyin, article
 * number, name, alias code. Converting back is not supported.
 */
using System;
using System.Globalization;
using System.Text;
using System.Windows.Data;

namespace PosTouch.Views.ChildViews.ShoppingcartPage
{
    /// <summary>
    /// 显示搜索范围Converter
    /// </summary>
    public class SearchProductOptionsConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // If there are fewer than five values, no label is built and null is returned. Each of
            // the first five values is cast straight to bool.
            if (values == null || values.Length < 5)
                return null;

            StringBuilder sb = new StringBuilder();
            if ((bool)values[0])//is barcode checked
            {
                sb.Append("条码");
            }
            if ((bool)values[1])//is pinyin checked
            {
                // The separator goes only between entries, so checking barcode and name gives
                // 条码、品名, and checking nothing gives an empty string.
                if (sb.Length > 0)
                    sb.Append("、");
                sb.Append("拼音");
            }
            if ((bool)values[2])//is articleNumber checked
            {
                if (sb.Length > 0)
                    sb.Append("、");
                sb.Append("货号");
            }
            if ((bool)values[3])//is name checked
            {
                if (sb.Length > 0)
                    sb.Append("、");
                sb.Append("品名");
            }
            if ((bool)values[4])//is aliasCode checked
            {
                if (sb.Length > 0)
                    sb.Append("、");
                sb.Append("助记码");
            }
            return sb.ToString();
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
