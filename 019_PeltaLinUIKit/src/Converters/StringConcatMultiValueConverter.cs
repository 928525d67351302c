/*
 * Joins the string forms of all bound values, in order, into one string. Unset entries are skipped
 * and nulls count as empty text.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Animation;

namespace PeltaLin.UIKit.Converters
{
    ///<exclude/>
    public class StringConcatMultiValueConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {

                // A null or empty array throws only so that the catch logs it and returns
                // UnsetValue.
                if (values == null)
                {
                    throw new ArgumentNullException(@"values");
                }

                if (values.Length == 0)
                {
                    throw new ArgumentException("values");
                }

                StringBuilder sb = new StringBuilder();
                foreach (var obj in values)
                {
                    if (obj == DependencyProperty.UnsetValue)
                    {
                        continue;
                    }

                    // So {"A", UnsetValue, null, 5} becomes "A5". A ToString that returns null
                    // adds nothing.
                    sb.Append(obj != null ? obj.ToString() ?? string.Empty : string.Empty);
                }

                return sb.ToString();
            }
            catch (Exception ex)
            {
                Logger.ErrorAsync(ex);
                return DependencyProperty.UnsetValue;
            }
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
