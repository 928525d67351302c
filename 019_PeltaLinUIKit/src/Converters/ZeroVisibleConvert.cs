/*
 * Three converters turn a numeric value into a Visibility depending on whether it equals zero. One
 * shows the element only for zero, and the other two hide or collapse it for zero and show it
 * otherwise. Each one tests the value against eleven built-in numeric types, throws for anything
 * else, then logs the error and returns DependencyProperty.UnsetValue from its catch. None of them
 * supports ConvertBack.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace PeltaLin.UIKit.Converters
{
    /// <summary>
    /// A value of 0 gives Visible, and any other number, such as 3, gives Collapsed.
    /// </summary>
    public class Zero2VisibleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // Unlike the other two converters, this one does not check UnsetValue first;
                // UnsetValue falls through to the throw, is logged, and UnsetValue is still
                // returned.
                bool result = false;
                // Each branch matches the exact boxed type, so an enum value or a numeric string
                // falls through to the throw. For doubles and floats, -0.0 counts as zero, while
                // NaN does not.
                if (value is Byte)
                    result = (byte)value == 0;
                else if (value is Decimal)
                    result = (decimal)value == decimal.Zero;
                else if (value is Double)
                    result = (double)value == 0;
                else if (value is Single)
                    result = (float)value == 0;
                else if (value is Int32)
                    result = (int)value == 0;
                else if (value is Int64)
                    result = (long)value == 0;
                else if (value is SByte)
                    result = (sbyte)value == 0;
                else if (value is Int16)
                    result = (short)value == 0;
                else if (value is UInt32)
                    result = (uint)value == 0;
                else if (value is UInt64)
                    result = (ulong)value == 0;
                else if (value is UInt16)
                    result = (ushort)value == 0;
                else
                    throw new ArgumentException("非法参数：" + (value?.GetType().FullName ?? "null"));
                if (result)
                    return Visibility.Visible;
                else
                    return Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                PeltaLin.Logger.ErrorAsync(ex);
                return DependencyProperty.UnsetValue;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A number cannot be recovered from a Visibility, so only one-way bindings work.
            throw new NotSupportedException();
        }
    }
    /// <summary>
    /// A zero value gives Hidden, which keeps the element's layout space, and a nonzero value gives
    /// Visible.
    /// </summary>
    public class Zero2HiddenConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // UnsetValue is returned before the type tests, so it is never logged.
                if (value == DependencyProperty.UnsetValue)
                    return DependencyProperty.UnsetValue;
                bool result = false;
                // Decimal equality ignores scale, so 0.00m counts as zero as well.
                if (value is Byte)
                    result = (byte)value == 0;
                else if (value is Decimal)
                    result = (decimal)value == decimal.Zero;
                else if (value is Double)
                    result = (double)value == 0;
                else if (value is Single)
                    result = (float)value == 0;
                else if (value is Int32)
                    result = (int)value == 0;
                else if (value is Int64)
                    result = (long)value == 0;
                else if (value is SByte)
                    result = (sbyte)value == 0;
                else if (value is Int16)
                    result = (short)value == 0;
                else if (value is UInt32)
                    result = (uint)value == 0;
                else if (value is UInt64)
                    result = (ulong)value == 0;
                else if (value is UInt16)
                    result = (ushort)value == 0;
                else
                    throw new ArgumentException("非法参数：" + (value?.GetType().FullName ?? "null"));
                if (result)
                    return Visibility.Hidden;
                else
                    return Visibility.Visible;
            }
            catch (Exception ex)
            {
                Logger.ErrorAsync(ex);
                return DependencyProperty.UnsetValue;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
    /// <summary>
    /// A zero value gives Collapsed, which removes the element from layout, and a nonzero value
    /// gives Visible.
    /// </summary>
    public class Zero2CollapsedConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // As in Zero2HiddenConverter, UnsetValue passes through here without being logged.
                if (value == DependencyProperty.UnsetValue)
                    return DependencyProperty.UnsetValue;
                bool result = false;
                // The type tests and their order match the other two converters, so a value
                // rejected here is rejected by them too.
                if (value is Byte)
                    result = (byte)value == 0;
                else if (value is Decimal)
                    result = (decimal)value == decimal.Zero;
                else if (value is Double)
                    result = (double)value == 0;
                else if (value is Single)
                    result = (float)value == 0;
                else if (value is Int32)
                    result = (int)value == 0;
                else if (value is Int64)
                    result = (long)value == 0;
                else if (value is SByte)
                    result = (sbyte)value == 0;
                else if (value is Int16)
                    result = (short)value == 0;
                else if (value is UInt32)
                    result = (uint)value == 0;
                else if (value is UInt64)
                    result = (ulong)value == 0;
                else if (value is UInt16)
                    result = (ushort)value == 0;
                else
                    throw new ArgumentException("非法参数：" + (value?.GetType().FullName ?? "null"));
                if (result)
                    return Visibility.Collapsed;
                else
                    return Visibility.Visible;
            }
            catch (Exception ex)
            {
                Logger.ErrorAsync(ex);
                return DependencyProperty.UnsetValue;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
