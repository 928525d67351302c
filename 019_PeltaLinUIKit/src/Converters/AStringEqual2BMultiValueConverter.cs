/*
 * Reports whether every value in a WPF multi-binding has the same text by comparing each value's
 * ToString with that of the value before it. It returns a boxed bool. It returns
 * DependencyProperty.UnsetValue when all values are unset, or when a null array or fewer than two
 * values raises an exception that is caught and logged. Values that are only partly unset are
 * compared by their text like any others.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace PeltaLin.UIKit.Converters
{
    /// <summary>
    /// 字符串A等于字符串B
    /// </summary>
    public class AStringEqual2BMultiValueConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // This and the length check below throw inside the try, so the caller sees
                // UnsetValue, not an exception.
                if (values == null)
                    throw new ArgumentException();

                if (values.Length < 2)
                    throw new InvalidOperationException("当前集合中的数据不足两条，无法进行比较。");

                // 如果集合中都是 UnsetValue 则赋值 UnsetValue，否则完全无法判断比较与否。
                if (values.All(item => item == DependencyProperty.UnsetValue))
                    return DependencyProperty.UnsetValue;
                
                // The first pass compares the first value with itself and always succeeds. After
                // that each item is checked against its predecessor, so equal neighbours all the
                // way through mean all values are equal; ["a","a","b"] stops at "b" with false.
                var firstValue = values.First();

                bool result = true;
                foreach (var item in values)
                {
                    if (!AreEquals(firstValue, item))
                    {
                        result = false;
                        break;
                    }
                    
                    firstValue = item;
                }

                return result;
            }
            catch (Exception ex)
            {
                Logger.ErrorAsync(ex);
            }
            return DependencyProperty.UnsetValue;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// 比较
        /// </summary>
        /// <param name="obj1"></param>
        /// <param name="obj2"></param>
        /// <returns></returns>
        private bool AreEquals(object obj1, object obj2)
        {
            // Reference equality covers two nulls and the same instance. Boxed numbers are
            // separate objects, so they fall through to the text comparison.
            if (obj1 == obj2)
            {
                return true;
            }
            else if (obj1 == null && obj2 != null)
            {
                return false;
            }
            else if (obj1 != null && obj2 == null)
            {
                return false;
            }
            // string.Equals(string) is ordinal and case-sensitive, so 1 (int) and "1" are equal
            // but "A" and "a" are not.
            return obj1.ToString().Equals(obj2.ToString());
        }
    }
}
