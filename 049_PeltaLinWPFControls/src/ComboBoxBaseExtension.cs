/*
 * Stores two attached properties for combo boxes: SearchText, a string defaulting to empty, and
 * PopupWidth, an int defaulting to 0. Each is read and written through a static Get/Set pair. No
 * change callbacks are registered, so setting either one triggers nothing here.
 */
using System.Windows;

namespace PeltaLin.WPFControls
{
    public class ComboBoxBaseExtension
    {
        public static readonly DependencyProperty SearchTextProperty = DependencyProperty.RegisterAttached("SearchText", typeof(string), typeof(ComboBoxBaseExtension), new FrameworkPropertyMetadata(string.Empty));
        public static readonly DependencyProperty PopupWidthProperty = DependencyProperty.RegisterAttached("PopupWidth", typeof(int), typeof(ComboBoxBaseExtension), new FrameworkPropertyMetadata(0));

        public static void SetSearchText(DependencyObject element, object value)
        {
            element.SetValue(SearchTextProperty, value);
        }

        public static string GetSearchText(DependencyObject element)
        {
            // The cast is direct, so a null stored through SetSearchText comes back as null, not
            // as an empty string.
            return (string)element.GetValue(SearchTextProperty);
        }

        public static void SetPopupWidth(DependencyObject element, object value)
        {
            element.SetValue(PopupWidthProperty, value);
        }

        public static int GetPopupWidth(DependencyObject element)
        {
            return (int)element.GetValue(PopupWidthProperty);
        }       

    }
}
