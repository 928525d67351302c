/*
 * Restores a DataGridEx's saved settings when the grid loads, and saves its current settings after
 * a column is reordered, after a mouse-up that ends a Thumb drag, and when the grid unloads. Both
 * directions go through the grid's own read, load, get and save methods.
 */
using System.Windows;
using PeltaLin.UIKit.Behaviors;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.UIKit.Behaviors
{
    class AutoSaveDataGridSettingsBehavior : FrameworkElementBehavior<DataGridEx>
    {
        protected override void OnAttached()
        {
            base.OnAttached();

            // Loaded has already fired for this load, so settings are restored at once. The
            // handler ignores its arguments, so passing nulls is fine.
            if (AssociatedObject.IsLoaded)
            {
                DataGridExLoadedHandler(null, null);
            }

            // Removing the handler before adding it keeps a single subscription if OnAttached runs
            // more than once.
            AssociatedObject.Loaded -= DataGridExLoadedHandler;
            AssociatedObject.Loaded += DataGridExLoadedHandler;

            AssociatedObject.ColumnReordered -= DataGridExColumnReorderedHandler;
            AssociatedObject.ColumnReordered += DataGridExColumnReorderedHandler;

            AssociatedObject.PreviewMouseUp -= DataGridExPreviewMouseUpHandler;
            AssociatedObject.PreviewMouseUp += DataGridExPreviewMouseUpHandler;
        }

        protected override void OnDetaching()
        {            
            base.OnDetaching();

            AssociatedObject.Loaded -= DataGridExLoadedHandler;
            AssociatedObject.ColumnReordered -= DataGridExColumnReorderedHandler;
            AssociatedObject.Loaded -= DataGridExLoadedHandler;
            AssociatedObject.PreviewMouseUp -= DataGridExPreviewMouseUpHandler;
        }

        private void DataGridExPreviewMouseUpHandler(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // A mouse-up while a Thumb holds mouse capture marks the end of a Thumb drag. Ordinary
            // clicks do not trigger a save.
            if (System.Windows.Input.Mouse.Captured is System.Windows.Controls.Primitives.Thumb)
            {
                SaveSettings();
            }
        }

        /// <summary>
        /// Saving on unload keeps the last state of the grid.
        /// </summary>
        protected override void OnFrameworkElementUnloaded()
        {
            SaveSettings();
        }

        private void DataGridExColumnReorderedHandler(object sender, System.Windows.Controls.DataGridColumnEventArgs e)
        {
            SaveSettings();
        }

        private void DataGridExLoadedHandler( object sender, RoutedEventArgs e )
        {
	        var settings = AssociatedObject.ReadDataGridSettings();

            // A null result means nothing is stored, so the grid keeps its current layout.
            if (settings != null)
	        {
                AssociatedObject.LoadingDataGridSettings(settings);
	        }
        }

        private void SaveSettings()
        {
            DataGridSettings settings = AssociatedObject.GetCurrentDataGridSettings();
            AssociatedObject.SaveDataGridSettings(settings);
        }
    }
}
