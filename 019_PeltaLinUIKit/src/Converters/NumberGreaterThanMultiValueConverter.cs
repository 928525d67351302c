/*
 * Compares exactly two bound values and returns a boxed bool telling whether the first is strictly
 * greater than the second, for use in a MultiBinding. The values are brought to a common numeric
 * type before the dynamic comparison, and any error is logged and reported as UnsetValue.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace PeltaLin.UIKit.Converters
{
    public class NumberGreaterThanMultiValueConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                if (values == null)
                    throw new ArgumentNullException("values");
                // The message says the collection may only hold two items for a comparison; any
                // other count throws and ends in the catch.
                if (values.Length != 2)
                    throw new InvalidOperationException("当前集合只能包含两条数据，否则无法进行比较。");
                // While any source is still unresolved, the result stays UnsetValue and no
                // comparison is made.
                if (values.Any(item => item == DependencyProperty.UnsetValue))
                    return DependencyProperty.UnsetValue;
                dynamic dyn1 = values[0];
                dynamic dyn2 = values[1];
                // Decimal takes precedence: if either value is decimal, the other is parsed from
                // its text. For example, 5m and "4.2" give 5 > 4.2, which is true. Otherwise
                // strings become double and other types keep their own type.
                if (dyn1 is decimal || dyn2 is decimal)
                {
                    if (!(dyn1 is decimal))
                        dyn1 = decimal.Parse(dyn1.ToString());
                    if (!(dyn2 is decimal))
                        dyn2 = decimal.Parse(dyn2.ToString());
                }
                else
                {
                    if (dyn1 is string)
                        dyn1 = double.Parse(dyn1.ToString());
                    if (dyn2 is string)
                        dyn2 = double.Parse(dyn2.ToString());
                }
                return dyn1 > dyn2;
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
