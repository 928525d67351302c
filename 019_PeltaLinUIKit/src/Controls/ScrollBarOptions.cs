/*
 * Defines attached Style properties that let any element carry its own style for each of the eight
 * scroll bar repeat buttons (line and page, in all four directions) and for the thumb. Each
 * property pairs a static DependencyProperty field with a static Get and Set accessor that only
 * read and write it through the WPF property system, and every one defaults to null. None
 * registers a change callback or uses FrameworkPropertyMetadata, so setting a value does nothing
 * by itself and does not inherit down the tree. It matters only where a template or binding reads
 * it from the same element.
 */
using System.Windows;
using System.Windows.Controls.Primitives;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// Instances hold no state; every value is stored on the DependencyObject passed to the static
    /// accessors.
    /// </summary>
    public class ScrollBarOptions
    {
        //////////////////////////////////////////////////////////////////
        //////////////////  LINE UP BUTTON  //////////////////////////
        //////////////////////////////////////////////////////////////////
        public static readonly DependencyProperty LineUpButtonStyleProperty =
            DependencyProperty.RegisterAttached("LineUpButtonStyle", typeof(Style), typeof(ScrollBarOptions), new PropertyMetadata(null));

        /// <summary>
        /// XAML finds this accessor by the registered name LineUpButtonStyle plus the Get prefix.
        /// Renaming only the method or only the string therefore breaks
        /// ScrollBarOptions.LineUpButtonStyle in markup.
        /// </summary>
        public static System.Windows.Style GetLineUpButtonStyle(System.Windows.DependencyObject obj)
        {
            // Returns null when nothing has set the property. A bare null in the PropertyMetadata
            // constructor binds to the PropertyChangedCallback overload rather than the object
            // one, so no callback is registered. The default still comes out null because that is
            // the default for the reference type Style. A null obj throws NullReferenceException.
            return (System.Windows.Style)obj.GetValue(LineUpButtonStyleProperty);
        }

        public static void SetLineUpButtonStyle(System.Windows.DependencyObject obj, System.Windows.Style value)
        {
            // Assigning null stores null as a local value instead of clearing it; ClearValue is
            // what removes the local entry.
            obj.SetValue(LineUpButtonStyleProperty, value);
        }

        //////////////////////////////////////////////////////////////////
        //////////////////  PAGE UP BUTTON  //////////////////////////
        //////////////////////////////////////////////////////////////////
        public static readonly DependencyProperty PageUpButtonStyleProperty =
            DependencyProperty.RegisterAttached("PageUpButtonStyle", typeof(Style), typeof(ScrollBarOptions), new PropertyMetadata(null));

        /// <summary>
        /// Names must be unique per owner type. Registering the same name twice with
        /// typeof(ScrollBarOptions) throws ArgumentException when the class is initialised, so a
        /// copied block needs a new name string as well as a new field.
        /// </summary>
        public static System.Windows.Style GetPageUpButtonStyle(System.Windows.DependencyObject obj)
        {
            return (System.Windows.Style)obj.GetValue(PageUpButtonStyleProperty);
        }

        public static void SetPageUpButtonStyle(System.Windows.DependencyObject obj, System.Windows.Style value)
        {
            obj.SetValue(PageUpButtonStyleProperty, value);
        }

        //////////////////////////////////////////////////////////////////
        //////////////////  PAGE DOWN BUTTON  //////////////////////////
        //////////////////////////////////////////////////////////////////
        public static readonly DependencyProperty PageDownButtonStyleProperty =
            DependencyProperty.RegisterAttached("PageDownButtonStyle", typeof(Style), typeof(ScrollBarOptions), new PropertyMetadata(null));

        /// <summary>
        /// Page down and page up use separate keys, so styling one leaves the other at null.
        /// </summary>
        public static System.Windows.Style GetPageDownButtonStyle(System.Windows.DependencyObject obj)
        {
            return (System.Windows.Style)obj.GetValue(PageDownButtonStyleProperty);
        }

        public static void SetPageDownButtonStyle(System.Windows.DependencyObject obj, System.Windows.Style value)
        {
            obj.SetValue(PageDownButtonStyleProperty, value);
        }

        //////////////////////////////////////////////////////////////////
        //////////////////  LINE DOWN BUTTON  //////////////////////////
        //////////////////////////////////////////////////////////////////
        public static readonly DependencyProperty LineDownButtonStyleProperty =
            DependencyProperty.RegisterAttached("LineDownButtonStyle", typeof(Style), typeof(ScrollBarOptions), new PropertyMetadata(null));

        public static System.Windows.Style GetLineDownButtonStyle(System.Windows.DependencyObject obj)
        {
            return (System.Windows.Style)obj.GetValue(LineDownButtonStyleProperty);
        }

        /// <summary>
        /// The parameter type limits callers to Style values at compile time. The property system
        /// checks the type again for direct SetValue calls and throws ArgumentException for any
        /// other type.
        /// </summary>
        public static void SetLineDownButtonStyle(System.Windows.DependencyObject obj, System.Windows.Style value)
        {
            obj.SetValue(LineDownButtonStyleProperty, value);
        }

        //////////////////////////////////////////////////////////////////
        //////////////////  LINE LEFT BUTTON  //////////////////////////
        //////////////////////////////////////////////////////////////////
        public static readonly DependencyProperty LineLeftButtonStyleProperty =
            DependencyProperty.RegisterAttached("LineLeftButtonStyle", typeof(Style), typeof(ScrollBarOptions), new PropertyMetadata(null));

        /// <summary>
        /// The four horizontal button properties are separate from the vertical ones; setting
        /// LineUpButtonStyle does not change LineLeftButtonStyle.
        /// </summary>
        public static System.Windows.Style GetLineLeftButtonStyle(System.Windows.DependencyObject obj)
        {
            return (System.Windows.Style)obj.GetValue(LineLeftButtonStyleProperty);
        }

        public static void SetLineLeftButtonStyle(System.Windows.DependencyObject obj, System.Windows.Style value)
        {
            obj.SetValue(LineLeftButtonStyleProperty, value);
        }

        //////////////////////////////////////////////////////////////////
        //////////////////  PAGE LEFT BUTTON  //////////////////////////
        //////////////////////////////////////////////////////////////////
        public static readonly DependencyProperty PageLeftButtonStyleProperty =
            DependencyProperty.RegisterAttached("PageLeftButtonStyle", typeof(Style), typeof(ScrollBarOptions), new PropertyMetadata(null));

        public static System.Windows.Style GetPageLeftButtonStyle(System.Windows.DependencyObject obj)
        {
            // GetValue reports the effective value, so a value supplied through a Style Setter or
            // a binding is returned here too, not only a local one.
            return (System.Windows.Style)obj.GetValue(PageLeftButtonStyleProperty);
        }

        public static void SetPageLeftButtonStyle(System.Windows.DependencyObject obj, System.Windows.Style value)
        {
            obj.SetValue(PageLeftButtonStyleProperty, value);
        }

        //////////////////////////////////////////////////////////////////
        //////////////////  PAGE RIGHT BUTTON  //////////////////////////
        //////////////////////////////////////////////////////////////////
        public static readonly DependencyProperty PageRightButtonStyleProperty =
            DependencyProperty.RegisterAttached("PageRightButtonStyle", typeof(Style), typeof(ScrollBarOptions), new PropertyMetadata(null));

        public static System.Windows.Style GetPageRightButtonStyle(System.Windows.DependencyObject obj)
        {
            return (System.Windows.Style)obj.GetValue(PageRightButtonStyleProperty);
        }

        public static void SetPageRightButtonStyle(System.Windows.DependencyObject obj, System.Windows.Style value)
        {
            obj.SetValue(PageRightButtonStyleProperty, value);
        }

        //////////////////////////////////////////////////////////////////
        //////////////////  LINE RIGHT BUTTON  //////////////////////////
        //////////////////////////////////////////////////////////////////
        public static readonly DependencyProperty LineRightButtonStyleProperty =
            DependencyProperty.RegisterAttached("LineRightButtonStyle", typeof(Style), typeof(ScrollBarOptions), new PropertyMetadata(null));

        public static System.Windows.Style GetLineRightButtonStyle(System.Windows.DependencyObject obj)
        {
            return (System.Windows.Style)obj.GetValue(LineRightButtonStyleProperty);
        }

        public static void SetLineRightButtonStyle(System.Windows.DependencyObject obj, System.Windows.Style value)
        {
            obj.SetValue(LineRightButtonStyleProperty, value);
        }

        //////////////////////////////////////////////////////////////////
        //////////////////  THUMB  //////////////////////////
        //////////////////////////////////////////////////////////////////
        public static readonly DependencyProperty ThumbStyleProperty =
            DependencyProperty.RegisterAttached("ThumbStyle", typeof(Style), typeof(ScrollBarOptions), new PropertyMetadata(null));

        public static System.Windows.Style GetThumbStyle(System.Windows.DependencyObject obj)
        {
            // The thumb is the only part that is not a repeat button; like the others, it reads
            // null until set.
            return (System.Windows.Style)obj.GetValue(ThumbStyleProperty);
        }

        public static void SetThumbStyle(System.Windows.DependencyObject obj, System.Windows.Style value)
        {
            // No argument check comes before the call, so a null obj throws NullReferenceException
            // here as in every accessor above.
            obj.SetValue(ThumbStyleProperty, value);
        }
    }
}
