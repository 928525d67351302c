/*
 * Declares attached properties for a subtotal display: the amount, its background and foreground
 * brushes, font size, padding, height and line height, each with static Get and Set accessors.
 * Only Subtotal is registered as inheritable, so an amount set on a container reaches every
 * element below it. The styling values apply only to the element they are set on.
 */
using System.Windows;
using System.Windows.Media;

namespace PeltaLin.ProductModule.Views.Controls
{
    public class ProductWeightOptions
    {
        /// <summary>
        /// Gets or sets the Subtotal attached property
        /// </summary>
        public static readonly DependencyProperty SubtotalProperty =
            DependencyProperty.RegisterAttached("Subtotal", typeof(decimal), typeof(ProductWeightOptions), new FrameworkPropertyMetadata(decimal.Zero, FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// Subtotal is a decimal that defaults to zero and is inherited, so a descendant with no
        /// value of its own reads the nearest ancestor's value.
        /// </summary>
        public static decimal GetSubtotal(DependencyObject obj)
        {
            return (decimal)obj.GetValue(SubtotalProperty);
        }

        /// <summary>
        /// A local value set here overrides the inherited amount for this element and for every
        /// element below it that has no value of its own.
        /// </summary>
        public static void SetSubtotal(DependencyObject obj, decimal value)
        {
            obj.SetValue(SubtotalProperty, value);
        }

        /// <summary>
        /// Gets or sets the SubtotalBackground attached property
        /// </summary>
        public static readonly DependencyProperty SubtotalBackgroundProperty =
            DependencyProperty.RegisterAttached("SubtotalBackground", typeof(Brush), typeof(ProductWeightOptions), new PropertyMetadata(Brushes.Black));

        /// <summary>
        /// Defaults to Brushes.Black and is not inherited, so it has to be set on the element that
        /// reads it.
        /// </summary>
        public static Brush GetSubtotalBackground(DependencyObject obj)
        {
            return (Brush)obj.GetValue(SubtotalBackgroundProperty);
        }

        public static void SetSubtotalBackground(DependencyObject obj, Brush value)
        {
            obj.SetValue(SubtotalBackgroundProperty, value);
        }

        /// <summary>
        /// Gets or sets the SubtotalForeground attached property
        /// </summary>
        public static readonly DependencyProperty SubtotalForegroundProperty =
            DependencyProperty.RegisterAttached("SubtotalForeground", typeof(Brush), typeof(ProductWeightOptions), new PropertyMetadata(Brushes.Black));

        /// <summary>
        /// Also defaults to Brushes.Black and is not inherited.
        /// </summary>
        public static Brush GetSubtotalForeground(DependencyObject obj)
        {
            return (Brush)obj.GetValue(SubtotalForegroundProperty);
        }

        public static void SetSubtotalForeground(DependencyObject obj, Brush value)
        {
            obj.SetValue(SubtotalForegroundProperty, value);
        }

        /// <summary>
        /// Gets or sets the Font Size attached property
        /// </summary>
        public static readonly DependencyProperty SubtotalFontSizeProperty =
            DependencyProperty.RegisterAttached("SubtotalFontSize", typeof(double), typeof(ProductWeightOptions), new PropertyMetadata(14.0));

        /// <summary>
        /// Defaults to 14.0; no validation callback is registered, so zero or negative numbers are
        /// stored as given.
        /// </summary>
        public static double GetSubtotalFontSize(DependencyObject obj)
        {
            return (double)obj.GetValue(SubtotalFontSizeProperty);
        }

        public static void SetSubtotalFontSize(DependencyObject obj, double value)
        {
            obj.SetValue(SubtotalFontSizeProperty, value);
        }

        /// <summary>
        /// Gets or sets the SubtotalPadding attached property
        /// </summary>
        public static readonly DependencyProperty SubtotalPaddingProperty =
            DependencyProperty.RegisterAttached("SubtotalPadding", typeof(Thickness), typeof(ProductWeightOptions), new PropertyMetadata(new Thickness()));

        /// <summary>
        /// Defaults to an empty Thickness, with all four sides zero.
        /// </summary>
        public static Thickness GetSubtotalPadding(DependencyObject obj)
        {
            return (Thickness)obj.GetValue(SubtotalPaddingProperty);
        }

        public static void SetSubtotalPadding(DependencyObject obj, Thickness value)
        {
            obj.SetValue(SubtotalPaddingProperty, value);
        }

        /// <summary>
        /// Gets or sets the SubtotalHeight attached property
        /// </summary>
        public static readonly DependencyProperty SubtotalHeightProperty =
            DependencyProperty.RegisterAttached("SubtotalHeight", typeof(double), typeof(ProductWeightOptions), new PropertyMetadata(double.NaN));

        /// <summary>
        /// The NaN default follows the WPF convention for an automatic length; LengthConverter lets
        /// XAML give the value as a number, with units such as px, in, cm or pt, or as Auto, which
        /// becomes NaN.
        /// </summary>
        [System.ComponentModel.TypeConverter(typeof(System.Windows.LengthConverter))]
        public static double GetSubtotalHeight(DependencyObject obj)
        {
            return (double)obj.GetValue(SubtotalHeightProperty);
        }

        [System.ComponentModel.TypeConverter(typeof(System.Windows.LengthConverter))]
        public static void SetSubtotalHeight(DependencyObject obj, double value)
        {
            obj.SetValue(SubtotalHeightProperty, value);
        }

        /// <summary>
        /// Gets or sets the SubtotalLineHeight attached property
        /// </summary>
        public static readonly DependencyProperty SubtotalLineHeightProperty =
            DependencyProperty.RegisterAttached("SubtotalLineHeight", typeof(double), typeof(ProductWeightOptions), new PropertyMetadata(14.0));

        /// <summary>
        /// Defaults to 14.0 like SubtotalFontSize; the two are separate values, and setting one
        /// leaves the other unchanged.
        /// </summary>
        public static double GetSubtotalLineHeight(DependencyObject obj)
        {
            return (double)obj.GetValue(SubtotalLineHeightProperty);
        }

        public static void SetSubtotalLineHeight(DependencyObject obj, double value)
        {
            obj.SetValue(SubtotalLineHeightProperty, value);
        }
    }
}
