/*
 * Defines four attached int properties owned by AppointmentDataGrid: Column, Row, RowSpan and
 * ColumnSpan. XAML can set them on any element to record where it sits in the appointment grid. A
 * recursive helper walks up the visual tree to the nearest ancestor of a requested type. Each
 * property is read and written only through its static Get/Set pair, which calls GetValue/SetValue
 * on the element.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using PeltaLin.Domain.Objects;

namespace PosTouch.Views.ChildViews.Appointment.AppointmentForMotherAndBaby
{
    /// <summary>
    /// 达到附加属性
    /// </summary>
    public class AppointmentDataGrid : DependencyObject
    {
        /// <summary>
        /// Because these are registered as attached properties, XAML sets them as
        /// AppointmentDataGrid.Column and so on; an element that never sets one reads the metadata
        /// default of 0.
        /// </summary>
        public static readonly DependencyProperty ColumnProperty = DependencyProperty.RegisterAttached("Column",
        typeof(int), typeof(AppointmentDataGrid), new PropertyMetadata(0));
        public static void SetColumn(DependencyObject element, int value)
        {
            element.SetValue(ColumnProperty, value);
        }
        public static int GetColumn(DependencyObject element)
        {
            return (int)element.GetValue(ColumnProperty);
        }

        public static readonly DependencyProperty RowProperty = DependencyProperty.RegisterAttached("Row",
          typeof(int), typeof(AppointmentDataGrid), new PropertyMetadata(0));
        public static void SetRow(DependencyObject element, int value)
        {
            element.SetValue(RowProperty, value);
        }
        public static int GetRow(DependencyObject element)
        {
            return (int)element.GetValue(RowProperty);
        }

        public static readonly DependencyProperty RowSpanProperty = DependencyProperty.RegisterAttached("RowSpan",
           typeof(int), typeof(AppointmentDataGrid), new PropertyMetadata(0));
        public static void SetRowSpan(DependencyObject element, int value)
        {
            element.SetValue(RowSpanProperty, value);
        }
        public static int GetRowSpan(DependencyObject element)
        {
            return (int)element.GetValue(RowSpanProperty);
        }

        public static readonly DependencyProperty ColumnSpanProperty = DependencyProperty.RegisterAttached("ColumnSpan",
            typeof(int), typeof(AppointmentDataGrid), new PropertyMetadata(0));
        public static void SetColumnSpan(DependencyObject element, int value)
        {
            element.SetValue(ColumnSpanProperty, value);
        }
        public static int GetColumnSpan(DependencyObject element)
        {
            return (int)element.GetValue(ColumnSpanProperty);
        }

        /// <summary>
        /// Checks the immediate parent and returns it if it is a T; otherwise it recurses from that
        /// parent. It returns null when obj is null or the root is reached without a match. The
        /// search starts at the parent, so obj itself is never returned even if it is a T. Example:
        /// for a cell inside a row inside a DataGrid, FindSingleVisualParent&lt;DataGrid&gt;(cell)
        /// passes over the row and returns the grid.
        /// </summary>
        public static T FindSingleVisualParent<T>(DependencyObject obj)
            where T : DependencyObject
        {
            T ret = null;
            if (obj != null)
            {
                // VisualTreeHelper.GetParent accepts only Visual or Visual3D objects and throws
                // for other DependencyObjects.
                DependencyObject parent = VisualTreeHelper.GetParent(obj);
                if (parent == null)
                    return null;
                if (parent is T)
                {
                    ret = parent as T;
                }
                else
                {
                    ret = FindSingleVisualParent<T>(parent);
                }
            }
            return ret;
        }
    }
}
