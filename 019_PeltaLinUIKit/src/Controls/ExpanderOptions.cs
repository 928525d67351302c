/*
 * Declares attached properties for an Expander's header: the horizontal and vertical alignment of
 * its content, its height, and a string for the expanded-state icon. Values are stored on the
 * target object and read through static Get/Set pairs. Unlike DataGridColumnOptions, the
 * alignments here are non-nullable enums that default to Center, so an unset value reads back as
 * Center rather than null.
 */
using System.Windows;

namespace PeltaLin.UIKit.Controls
{
    public class ExpanderOptions : ControlOptions
    {
        /// <summary>
        /// Registering HorizontalAlignment.Center as the default replaces Left, the enum's zero
        /// value, as what an unset header reads back.
        /// </summary>
        public static readonly DependencyProperty HorizontalHeaderContentAlignmentProperty =
           DependencyProperty.RegisterAttached("HorizontalHeaderContentAlignment",
                                               typeof(HorizontalAlignment),
                                               typeof(ExpanderOptions),
                                               new PropertyMetadata(HorizontalAlignment.Center));

        public static HorizontalAlignment GetHorizontalHeaderContentAlignment(DependencyObject obj)
        {
            return (HorizontalAlignment)obj.GetValue(HorizontalHeaderContentAlignmentProperty);
        }

        public static void SetHorizontalHeaderContentAlignment(DependencyObject obj, HorizontalAlignment value)
        {
            obj.SetValue(HorizontalHeaderContentAlignmentProperty, value);
        }

        /// <summary>
        /// The vertical default is also Center, in place of Top, the enum's zero value.
        /// </summary>
        public static readonly DependencyProperty VerticalHeaderContentAlignmentProperty =
           DependencyProperty.RegisterAttached("VerticalHeaderContentAlignment",
                                               typeof(VerticalAlignment),
                                               typeof(ControlOptions),
                                               new PropertyMetadata(VerticalAlignment.Center));
        public static VerticalAlignment GetVerticalHeaderContentAlignment(DependencyObject obj)
        {
            return (VerticalAlignment)obj.GetValue(VerticalHeaderContentAlignmentProperty);
        }

        public static void SetVerticalHeaderContentAlignment(DependencyObject obj, VerticalAlignment value)
        {
            obj.SetValue(VerticalHeaderContentAlignmentProperty, value);
        }

        /// <summary>
        /// The default is double.NaN. Where this value is bound to a Height, WPF treats NaN as
        /// automatic sizing, so the header then sizes to its content.
        /// </summary>
        public static readonly DependencyProperty HeaderHeightProperty =
            DependencyProperty.RegisterAttached("HeaderHeight",
                                                typeof(double),
                                                typeof(ExpanderOptions),
                                                new PropertyMetadata(double.NaN));

        public static double GetHeaderHeight(DependencyObject obj)
        {
            return (double)obj.GetValue(HeaderHeightProperty);
        }

        public static void SetHeaderHeight(DependencyObject obj, double value)
        {
            obj.SetValue(HeaderHeightProperty, value);
        }

        /// <summary>
        /// The icon is a string with a null default, so GetExpandedIcon returns null until a value
        /// is set. The class does not check or interpret the string's contents.
        /// </summary>
        public static readonly DependencyProperty ExpandedIconProperty =
            DependencyProperty.RegisterAttached("ExpandedIcon",
                                                typeof(string),
                                                typeof(ExpanderOptions),
                                                new PropertyMetadata(null));

        public static string GetExpandedIcon(DependencyObject obj)
        {
            return (string)obj.GetValue(ExpandedIconProperty);
        }

        public static void SetExpandedIcon(DependencyObject obj, string value)
        {
            obj.SetValue(ExpandedIconProperty, value);
        }
    }
}
