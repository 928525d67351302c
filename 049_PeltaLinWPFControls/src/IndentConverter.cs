using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace PeltaLin.WPFControls
{
    /// <summary>
    /// Calculates indentation by number of nodes up to the top
    /// </summary>
    public class IndentConverter : IValueConverter
    {
        /// <summary>
        /// value must be a TreeViewItem inside a TreeView. Each TreeViewItem ancestor adds 24, so
        /// an item two levels below a root item gets a left margin of 48.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            double indentSize = 24;
            double thickness = 0;
            // Get the TreeViewItem             
            UIElement item = value as TreeViewItem;

            // Go up the visual tree until root, while counting the parents
            // Using VisualTreeHelper
            while (item.GetType() != typeof(TreeView))
            {
                item = (UIElement)VisualTreeHelper.GetParent(item);
                // Types are compared exactly, so subclasses of TreeView or TreeViewItem are not
                // recognised.
                if (item.GetType() == typeof(TreeViewItem))
                    thickness = thickness + indentSize;
            }

            return new System.Windows.Thickness(thickness, 0, 0, 0);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
