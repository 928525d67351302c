/*
 * Holds one attached property, a Style for the filler column header. The Style is stored on the
 * presenter object and is read back through the static Get/Set pair that XAML uses.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;

namespace PeltaLin.UIKit.Controls
{
    public class DataGridColumnHeadersPresenterOptions : ControlOptions
    {
        /// <summary>
        /// With a null default, GetFillerColumnHeaderStyle returns null until a style is set, so
        /// any reader must handle the unset case.
        /// </summary>
        public static readonly DependencyProperty FillerColumnHeaderStyleProperty =
            DependencyProperty.RegisterAttached("FillerColumnHeaderStyle",
                                                     typeof(Style), typeof(DataGridColumnHeadersPresenterOptions),
                                                     new PropertyMetadata(default(Style)));

        public static Style GetFillerColumnHeaderStyle(DependencyObject obj)
        {
            return (Style)obj.GetValue(FillerColumnHeaderStyleProperty);
        }

        public static void SetFillerColumnHeaderStyle(DependencyObject obj, Style value)
        {
            obj.SetValue(FillerColumnHeaderStyleProperty, value);
        }
    }
}
