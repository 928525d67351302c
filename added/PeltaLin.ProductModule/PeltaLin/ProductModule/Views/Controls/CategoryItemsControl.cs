/*
 * A category bar that takes its items through the DatasSource dependency property and copies each
 * new value into ItemsSource. It overrides OnItemsChanged to raise a plain ItemsChanged event
 * after the base handling, so listeners learn that the shown items changed.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Windows;

namespace PeltaLin.ProductModule.Views.Controls
{
    /// <summary>
    /// The paged items control of the category bar (CategroyItemsPanel's pCategory): shows
    /// DatasSource and raises ItemsChanged whenever its items change.
    /// </summary>
    public class CategoryItemsControl : PageItemsControl
    {
        /// <summary>
        /// Defaults to null; setting null clears ItemsSource.
        /// </summary>
        public static readonly DependencyProperty DatasSourceProperty
            = DependencyProperty.Register("DatasSource", typeof(IEnumerable), typeof(CategoryItemsControl), new PropertyMetadata(null, OnDatasSourceChanged));

        public IEnumerable DatasSource
        {
            get { return (IEnumerable)GetValue(DatasSourceProperty); }
            set { SetValue(DatasSourceProperty, value); }
        }

        public event EventHandler ItemsChanged;

        private static void OnDatasSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (CategoryItemsControl)d;
            // Copies the new value straight through, with no copy or check.
            control.ItemsSource = (IEnumerable)e.NewValue;
        }

        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            // Raised after the base handling, so handlers see the updated items; it carries no
            // change details.
            this.ItemsChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
