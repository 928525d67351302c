/*
 * Declares one attached Style property, meant to hold the style for a loading control, on a
 * ButtonBaseOptions subclass. Any element can carry the style, and the typed getter reads it back.
 */
namespace PeltaLin.UIKit.Controls
{
    using System.Windows;

    public class LoadingButtonOptions : ButtonBaseOptions
    {
        /// <summary>
        /// The default is null, so GetLoadingControlStyle returns null until a style is set.
        /// </summary>
        public static readonly DependencyProperty LoadingControlStyleProperty = DependencyProperty.RegisterAttached("LoadingControlStyle", typeof(Style), typeof(LoadingButtonOptions), new PropertyMetadata(null));
        public static Style GetLoadingControlStyle(DependencyObject obj)
        {
            return (Style)obj.GetValue(LoadingControlStyleProperty);
        }
        public static void SetLoadingControlStyle(DependencyObject obj, Style value)
        {
            obj.SetValue(LoadingControlStyleProperty, value);
        }
    }
}
