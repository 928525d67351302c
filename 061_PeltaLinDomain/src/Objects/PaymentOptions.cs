/*
 * Defines six attached dependency properties that any DependencyObject can carry: payment method
 * button width and height, column and row counts, and row and column spacing. Each has a static
 * Get and Set pair that reads or writes the value on the given object. The getters cast the boxed
 * result of GetValue back to the registered type, so each value must be stored with that exact
 * type. The typed setters guarantee this. Width and height default to NaN, the counts to 0 and the
 * spacings to 0.0.
 */
using PeltaLin.Infrastructure.Extensions;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

namespace PeltaLin.Domain.Objects
{
    public static class PaymentOptions
    {
        /// <summary>
        /// The NaN default marks an unset size. Consumers must test it with double.IsNaN, because
        /// NaN never equals itself, NaN included.
        /// </summary>
        public static readonly DependencyProperty PaymentMethodButtonWidthProperty
           = DependencyProperty.RegisterAttached("PaymentMethodButtonWidth", typeof(double),
               typeof(PaymentOptions), new PropertyMetadata(double.NaN));

        public static readonly DependencyProperty PaymentMethodButtonHeightProperty
           = DependencyProperty.RegisterAttached("PaymentMethodButtonHeight", typeof(double),
               typeof(PaymentOptions), new PropertyMetadata(double.NaN));

        /// <summary>
        /// An int default of 0 matches typeof(int). The metadata default must have the property's
        /// exact type, or registration throws.
        /// </summary>
        public static readonly DependencyProperty ColumnsProperty
           = DependencyProperty.RegisterAttached("Columns", typeof(int),
               typeof(PaymentOptions), new PropertyMetadata(0));

        public static readonly DependencyProperty RowsProperty
           = DependencyProperty.RegisterAttached("Rows", typeof(int),
               typeof(PaymentOptions), new PropertyMetadata(0));

        /// <summary>
        /// The default is written as 0.0 rather than 0 because a plain 0 is boxed as int. That
        /// would not match typeof(double), and registration would throw an ArgumentException.
        /// </summary>
        public static readonly DependencyProperty RowSpacingProperty
           = DependencyProperty.RegisterAttached("RowSpacing", typeof(double),
               typeof(PaymentOptions), new PropertyMetadata(0.0));

        public static readonly DependencyProperty ColumnSpacingProperty
           = DependencyProperty.RegisterAttached("ColumnSpacing", typeof(double),
               typeof(PaymentOptions), new PropertyMetadata(0.0));

        public static double GetPaymentMethodButtonWidth(DependencyObject obj)
        {
            // This is an unboxing cast. It throws InvalidCastException if something stored a value
            // of another type through SetValue directly.
            return (double)obj.GetValue(PaymentMethodButtonWidthProperty);
        }

        public static void SetPaymentMethodButtonWidth(DependencyObject obj, double value)
        {
            obj.SetValue(PaymentMethodButtonWidthProperty, value);
        }

        public static double GetPaymentMethodButtonHeight(DependencyObject obj)
        {
            return (double)obj.GetValue(PaymentMethodButtonHeightProperty);
        }

        public static void SetPaymentMethodButtonHeight(DependencyObject obj, double value)
        {
            obj.SetValue(PaymentMethodButtonHeightProperty, value);
        }

        /// <summary>
        /// Returns 0 when nothing was set on obj.
        /// </summary>
        public static int GetColumns(DependencyObject obj)
        {
            return (int)obj.GetValue(ColumnsProperty);
        }

        public static void SetColumns(DependencyObject obj, int value)
        {
            obj.SetValue(ColumnsProperty, value);
        }

        public static int GetRows(DependencyObject obj)
        {
            return (int)obj.GetValue(RowsProperty);
        }

        public static void SetRows(DependencyObject obj, int value)
        {
            obj.SetValue(RowsProperty, value);
        }

        public static double GetRowSpacing(DependencyObject obj)
        {
            return (double)obj.GetValue(RowSpacingProperty);
        }

        public static void SetRowSpacing(DependencyObject obj, double value)
        {
            obj.SetValue(RowSpacingProperty, value);
        }

        public static double GetColumnSpacing(DependencyObject obj)
        {
            return (double)obj.GetValue(ColumnSpacingProperty);
        }

        public static void SetColumnSpacing(DependencyObject obj, double value)
        {
            obj.SetValue(ColumnSpacingProperty, value);
        }
    }

}
