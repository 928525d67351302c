/*
 * Holds attached properties that configure the buttons of a page-number control. There is a Style
 * for each of the first, last, previous, next and page-number buttons, and a width and height for
 * the page-number, next and previous buttons. Next and previous also get free content. Every
 * property follows one pattern: a static DependencyProperty registered with RegisterAttached and
 * this class as owner, plus a static getter that casts GetValue and a setter that calls SetValue
 * on the passed DependencyObject. Nothing here reads the values; they sit on the element until
 * other code reads them, and no property depends on another or on call order.
 */
namespace PeltaLin.UIKit.Controls
{
    using System.Windows;

    public class PageNumberControlOptions : ControlOptions
    {
        /// <summary>
        /// Style defaults are null, so GetFirstButtonStyle returns null on an element where no
        /// style was set rather than throwing.
        /// </summary>
        public static readonly DependencyProperty FirstButtonStyleProperty = DependencyProperty.RegisterAttached("FirstButtonStyle", typeof(Style), typeof(PageNumberControlOptions), new PropertyMetadata(null));
        public static Style GetFirstButtonStyle(DependencyObject obj)
        {
            return (Style)obj.GetValue(FirstButtonStyleProperty);
        }
        /// <summary>
        /// Passing null stores null as a local value rather than clearing back to the default; it
        /// reads the same because the default is also null.
        /// </summary>
        public static void SetFirstButtonStyle(DependencyObject obj, Style value)
        {
            obj.SetValue(FirstButtonStyleProperty, value);
        }

        /// <summary>
        /// The last, previous and next button styles repeat the first-button pattern with their own
        /// keys, so each button can be styled independently.
        /// </summary>
        public static readonly DependencyProperty LastButtonStyleProperty = DependencyProperty.RegisterAttached("LastButtonStyle", typeof(Style), typeof(PageNumberControlOptions), new PropertyMetadata(null));
        public static Style GetLastButtonStyle(DependencyObject obj)
        {
            return (Style)obj.GetValue(LastButtonStyleProperty);
        }
        public static void SetLastButtonStyle(DependencyObject obj, Style value)
        {
            obj.SetValue(LastButtonStyleProperty, value);
        }

        public static readonly DependencyProperty PreviousButtonStyleProperty = DependencyProperty.RegisterAttached("PreviousButtonStyle", typeof(Style), typeof(PageNumberControlOptions), new PropertyMetadata(null));
        public static Style GetPreviousButtonStyle(DependencyObject obj)
        {
            return (Style)obj.GetValue(PreviousButtonStyleProperty);
        }
        public static void SetPreviousButtonStyle(DependencyObject obj, Style value)
        {
            obj.SetValue(PreviousButtonStyleProperty, value);
        }

        public static readonly DependencyProperty NextButtonStyleProperty = DependencyProperty.RegisterAttached("NextButtonStyle", typeof(Style), typeof(PageNumberControlOptions), new PropertyMetadata(null));
        public static Style GetNextButtonStyle(DependencyObject obj)
        {
            return (Style)obj.GetValue(NextButtonStyleProperty);
        }
        public static void SetNextButtonStyle(DependencyObject obj, Style value)
        {
            obj.SetValue(NextButtonStyleProperty, value);
        }

        /// <summary>
        /// Keep the registered name, the field name minus its Property suffix, and the Get/Set
        /// method suffix in step; XAML and bindings locate attached properties by those names.
        /// </summary>
        public static readonly DependencyProperty PageNumberButtonStyleProperty = DependencyProperty.RegisterAttached("PageNumberButtonStyle", typeof(Style), typeof(PageNumberControlOptions), new PropertyMetadata(null));
        public static Style GetPageNumberButtonStyle(DependencyObject obj)
        {
            return (Style)obj.GetValue(PageNumberButtonStyleProperty);
        }
        public static void SetPageNumberButtonStyle(DependencyObject obj, Style value)
        {
            obj.SetValue(PageNumberButtonStyleProperty, value);
        }

        /// <summary>
        /// Width and height default to NaN, meaning no size given; test with double.IsNaN, since
        /// NaN == NaN is false.
        /// </summary>
        public static readonly DependencyProperty PageNumberButtonWidthProperty = DependencyProperty.RegisterAttached("PageNumberButtonWidth", typeof(double), typeof(PageNumberControlOptions), new PropertyMetadata(double.NaN));
        public static double GetPageNumberButtonWidth(DependencyObject obj)
        {
            return (double)obj.GetValue(PageNumberButtonWidthProperty);
        }
        public static void SetPageNumberButtonWidth(DependencyObject obj, double value)
        {
            obj.SetValue(PageNumberButtonWidthProperty, value);
        }

        /// <summary>
        /// Height pairs with the width above, but each dimension is stored separately, so setting
        /// one leaves the other at NaN.
        /// </summary>
        public static readonly DependencyProperty PageNumberButtonHeightProperty = DependencyProperty.RegisterAttached("PageNumberButtonHeight", typeof(double), typeof(PageNumberControlOptions), new PropertyMetadata(double.NaN));
        public static double GetPageNumberButtonHeight(DependencyObject obj)
        {
            return (double)obj.GetValue(PageNumberButtonHeightProperty);
        }
        public static void SetPageNumberButtonHeight(DependencyObject obj, double value)
        {
            obj.SetValue(PageNumberButtonHeightProperty, value);
        }

        /// <summary>
        /// The next button sizes use the same NaN default, independent of the page-number button
        /// sizes.
        /// </summary>
        public static readonly DependencyProperty NextButtonWidthProperty = DependencyProperty.RegisterAttached("NextButtonWidth", typeof(double), typeof(PageNumberControlOptions), new PropertyMetadata(double.NaN));
        public static double GetNextButtonWidth(DependencyObject obj)
        {
            return (double)obj.GetValue(NextButtonWidthProperty);
        }
        public static void SetNextButtonWidth(DependencyObject obj, double value)
        {
            obj.SetValue(NextButtonWidthProperty, value);
        }

        public static readonly DependencyProperty NextButtonHeightProperty = DependencyProperty.RegisterAttached("NextButtonHeight", typeof(double), typeof(PageNumberControlOptions), new PropertyMetadata(double.NaN));
        public static double GetNextButtonHeight(DependencyObject obj)
        {
            return (double)obj.GetValue(NextButtonHeightProperty);
        }
        public static void SetNextButtonHeight(DependencyObject obj, double value)
        {
            obj.SetValue(NextButtonHeightProperty, value);
        }

        /// <summary>
        /// The previous button sizes likewise start as NaN and are set separately from the next
        /// button's.
        /// </summary>
        public static readonly DependencyProperty PreviousButtonWidthProperty = DependencyProperty.RegisterAttached("PreviousButtonWidth", typeof(double), typeof(PageNumberControlOptions), new PropertyMetadata(double.NaN));
        public static double GetPreviousButtonWidth(DependencyObject obj)
        {
            return (double)obj.GetValue(PreviousButtonWidthProperty);
        }
        public static void SetPreviousButtonWidth(DependencyObject obj, double value)
        {
            obj.SetValue(PreviousButtonWidthProperty, value);
        }

        public static readonly DependencyProperty PreviousButtonHeightProperty = DependencyProperty.RegisterAttached("PreviousButtonHeight", typeof(double), typeof(PageNumberControlOptions), new PropertyMetadata(double.NaN));
        public static double GetPreviousButtonHeight(DependencyObject obj)
        {
            return (double)obj.GetValue(PreviousButtonHeightProperty);
        }
        public static void SetPreviousButtonHeight(DependencyObject obj, double value)
        {
            obj.SetValue(PreviousButtonHeightProperty, value);
        }

        /// <summary>
        /// Typed as object, so any value, such as a string or an element, can serve as the button
        /// content; the default is null.
        /// </summary>
        public static readonly DependencyProperty NextButtonContentProperty = DependencyProperty.RegisterAttached("NextButtonContent", typeof(object), typeof(PageNumberControlOptions), new PropertyMetadata(null));
        public static object GetNextButtonContent(DependencyObject obj)
        {
            return (object)obj.GetValue(NextButtonContentProperty);
        }
        public static void SetNextButtonContent(DependencyObject obj, object value)
        {
            obj.SetValue(NextButtonContentProperty, value);
        }

        /// <summary>
        /// Previous content mirrors next content: object-typed, null until set, with no check on
        /// what is stored.
        /// </summary>
        public static readonly DependencyProperty PreviousButtonContentProperty = DependencyProperty.RegisterAttached("PreviousButtonContent", typeof(object), typeof(PageNumberControlOptions), new PropertyMetadata(null));
        public static object GetPreviousButtonContent(DependencyObject obj)
        {
            return (object)obj.GetValue(PreviousButtonContentProperty);
        }
        public static void SetPreviousButtonContent(DependencyObject obj, object value)
        {
            obj.SetValue(PreviousButtonContentProperty, value);
        }
    }
}
