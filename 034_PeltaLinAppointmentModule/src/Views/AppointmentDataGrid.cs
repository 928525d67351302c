/*
 * Provides attached integer properties for placing elements by row, column and span within an
 * appointment grid. A helper walks up the visual tree to find an ancestor of a given type. A
 * template selector chooses the grid header template according to the client's industry version.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using PeltaLin.Domain.Objects;
using PeltaLin.AppointmentModule.ViewModels;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.AppointmentModule.Views
{
    /// <summary>
    /// Holds only static members; instances carry no state of their own.
    /// </summary>
    public class AppointmentDataGrid : DependencyObject
    {
        #region Column
        /// <summary>
        /// Column, Row, RowSpan and ColumnSpan each default to 0 and can be set on any
        /// DependencyObject through their static getters and setters.
        /// </summary>
        public static readonly DependencyProperty
            ColumnProperty = DependencyProperty.RegisterAttached(
            "Column",
            typeof(int),
            typeof(AppointmentDataGrid),
            new PropertyMetadata(0));

        public static void SetColumn(DependencyObject element, Int32 value)
        {
            element.SetValue(ColumnProperty, value);
        }
        public static Int32 GetColumn(DependencyObject element)
        {
            return (Int32)element.GetValue(ColumnProperty);
        }
        #endregion Column

        #region Row
        public static readonly DependencyProperty
            RowProperty = DependencyProperty.RegisterAttached(
            "Row",
            typeof(int),
            typeof(AppointmentDataGrid),
            new PropertyMetadata(0));

        public static void SetRow(DependencyObject element, Int32 value)
        {
            element.SetValue(RowProperty, value);
        }
        public static Int32 GetRow(DependencyObject element)
        {
            return (Int32)element.GetValue(RowProperty);
        }
        #endregion Row

        #region RowSpan
        public static readonly DependencyProperty
            RowSpanProperty = DependencyProperty.RegisterAttached(
            "RowSpan",
            typeof(int),
            typeof(AppointmentDataGrid),
            new PropertyMetadata(0));

        public static void SetRowSpan(DependencyObject element, Int32 value)
        {
            element.SetValue(RowSpanProperty, value);
        }
        public static Int32 GetRowSpan(DependencyObject element)
        {
            return (Int32)element.GetValue(RowSpanProperty);
        }
        #endregion RowSpan

        #region ColumnSpan
        public static readonly DependencyProperty
            ColumnSpanProperty = DependencyProperty.RegisterAttached(
            "ColumnSpan",
            typeof(int),
            typeof(AppointmentDataGrid),
            new PropertyMetadata(0));

        public static void SetColumnSpan(DependencyObject element, Int32 value)
        {
            element.SetValue(ColumnSpanProperty, value);
        }
        public static Int32 GetColumnSpan(DependencyObject element)
        {
            return (Int32)element.GetValue(ColumnSpanProperty);
        }
        #endregion ColumnSpan

        /// <summary>
        /// Searches upward from the parent of obj, so obj itself never matches even when it is a T.
        /// </summary>
        public static T FindSingleVisualParent<T>(DependencyObject obj) where T : DependencyObject
        {
            var ret = default(T);
            if (obj != null)
            {
                // Each call moves one level up, recursing until a T is found or the root is
                // passed.
                DependencyObject objRoot = VisualTreeHelper.GetParent(obj);
                if (objRoot == null)
 {
 // A parent of null means the top of the tree was reached without a match. A null obj also ends
 // the search with null.
 return null;
 }
                else if (objRoot is T)
                {
                    ret = objRoot as T;
                }
                else
                { ret = FindSingleVisualParent<T>(objRoot); }
            }
            return ret;
        }
    }

    public class AppointmentDataGridTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Looks up the resource from the container, so the key must be reachable in its resource
        /// scope; FindResource throws when no resource has that key.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var element = container as FrameworkElement;
            // PNM and Leisure each have their own header; every other industry falls through to
            // the default DataGridHeader.
            if (PosClientContext.IndustryVersion == IndustryVersion.PNM)
            {
                return element.FindResource("DataGridHeaderForPet") as DataTemplate;
            }
            if (PosClientContext.IndustryVersion == IndustryVersion.Leisure)
            {
                return element.FindResource("DataGridHeaderForLeisure") as DataTemplate;
            }
            return element.FindResource("DataGridHeader") as DataTemplate;
        }
    }
}
