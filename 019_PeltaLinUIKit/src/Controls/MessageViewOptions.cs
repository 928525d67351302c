/*
 * Declares four double-valued attached properties that size option buttons: minimum width, minimum
 * height, width and height. Each pairs a registered DependencyProperty with static Get and Set
 * wrappers that read or write it on any DependencyObject. MultiOptionsMessageBoxOptions and
 * NotificationViewOptions inherit them.
 */
namespace PeltaLin.UIKit.Controls
{
    using System.Windows;

    public class MessageViewOptions : ControlOptions
    {
        /// <summary>
        /// The NaN default stands for no value set; since NaN never equals itself, a consumer has
        /// to test it with double.IsNaN rather than ==.
        /// </summary>
        public static readonly DependencyProperty OptionButtonMinWidthProperty = DependencyProperty.RegisterAttached("OptionButtonMinWidth", typeof(double), typeof(MessageViewOptions), new PropertyMetadata(double.NaN));
        /// <summary>
        /// The unboxing cast holds because the registration fixes the type to double; a null obj
        /// throws before any cast runs.
        /// </summary>
        public static double GetOptionButtonMinWidth(DependencyObject obj)
        {
            return (double)obj.GetValue(OptionButtonMinWidthProperty);
        }
        public static void SetOptionButtonMinWidth(DependencyObject obj, double value)
        {
            obj.SetValue(OptionButtonMinWidthProperty, value);
        }

        /// <summary>
        /// Same NaN default as the minimum width, so both minimums read as unset until assigned.
        /// </summary>
        public static readonly DependencyProperty OptionButtonMinHeightProperty = DependencyProperty.RegisterAttached("OptionButtonMinHeight", typeof(double), typeof(MessageViewOptions), new PropertyMetadata(double.NaN));
        public static double GetOptionButtonMinHeight(DependencyObject obj)
        {
            return (double)obj.GetValue(OptionButtonMinHeightProperty);
        }
        public static void SetOptionButtonMinHeight(DependencyObject obj, double value)
        {
            obj.SetValue(OptionButtonMinHeightProperty, value);
        }

        /// <summary>
        /// Width and height also default to NaN; if bound to a FrameworkElement Width or Height,
        /// NaN leaves that size automatic.
        /// </summary>
        public static readonly DependencyProperty OptionButtonWidthProperty = DependencyProperty.RegisterAttached("OptionButtonWidth", typeof(double), typeof(MessageViewOptions), new PropertyMetadata(double.NaN));
        public static double GetOptionButtonWidth(DependencyObject obj)
        {
            return (double)obj.GetValue(OptionButtonWidthProperty);
        }
        public static void SetOptionButtonWidth(DependencyObject obj, double value)
        {
            obj.SetValue(OptionButtonWidthProperty, value);
        }

        /// <summary>
        /// Height is stored apart from width, so setting one leaves the other at NaN.
        /// </summary>
        public static readonly DependencyProperty OptionButtonHeightProperty = DependencyProperty.RegisterAttached("OptionButtonHeight", typeof(double), typeof(MessageViewOptions), new PropertyMetadata(double.NaN));
        public static double GetOptionButtonHeight(DependencyObject obj)
        {
            return (double)obj.GetValue(OptionButtonHeightProperty);
        }
        public static void SetOptionButtonHeight(DependencyObject obj, double value)
        {
            obj.SetValue(OptionButtonHeightProperty, value);
        }
    }
}
