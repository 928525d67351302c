using System.Windows;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// Attached row number of a DataGridEx row, for row templates to show.
    /// </summary>
    public static class DataGridExHelper
    {
        public static readonly DependencyProperty IndexProperty =
            DependencyProperty.RegisterAttached("Index", typeof(int), typeof(DataGridExHelper), new PropertyMetadata(0));

        public static int GetIndex(DependencyObject obj)
        {
            return (int)obj.GetValue(IndexProperty);
        }

        public static void SetIndex(DependencyObject obj, int value)
        {
            obj.SetValue(IndexProperty, value);
        }
    }
}
