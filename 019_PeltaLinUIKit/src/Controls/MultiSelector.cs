/*
 * An ItemsControl base that exposes a SelectedItems dependency property. It stores whatever
 * sequence is assigned, and nothing here fills it from user selection.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.UIKit.Controls
{
    public class MultiSelector : ItemsControl
    {
        /// <summary>
        /// Defaults to null, so readers must handle the case where nothing is assigned.
        /// </summary>
        public static readonly DependencyProperty SelectedItemsProperty =
            DependencyProperty.Register("SelectedItems", typeof(IEnumerable), typeof(MultiSelector), new PropertyMetadata(null));

        public IEnumerable SelectedItems
        {
            get { return (IEnumerable)GetValue(SelectedItemsProperty); }
            set { SetValue(SelectedItemsProperty, value); }
        }
    }
}
