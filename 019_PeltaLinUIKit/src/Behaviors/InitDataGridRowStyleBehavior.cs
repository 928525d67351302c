/*
 * Once a DataGridRow has loaded, binds its IsEnabled to the binding set on the parent DataGrid's
 * DataGridOptions.IsRowEnabledBinding property. As an IBehaviorCreator, it can be listed in
 * BehaviorManager.BehaviorsInStyle, and Create gives each row a fresh instance.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using PeltaLin.UIKit.Behaviors;

namespace PeltaLin.UIKit.Behaviors
{
    class InitDataGridRowStyleBehavior : FrameworkElementBehavior<DataGridRow>, IBehaviorCreator
    {
        protected override void OnAttached()
        {
            base.OnAttached();

            // A row that is already loaded is set up immediately. Otherwise setup waits for
            // Loaded.
            if (AssociatedObject.IsLoaded)
            {
                AssociatedObjectLoadedHandler(AssociatedObject, null);
            }
            else
            {
                AssociatedObject.Loaded -= AssociatedObjectLoadedHandler;
                AssociatedObject.Loaded += AssociatedObjectLoadedHandler;
            }
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            AssociatedObject.Loaded -= AssociatedObjectLoadedHandler;
        }

        private void AssociatedObjectLoadedHandler(object sender, RoutedEventArgs e)
        {
            var parentDataGrid = AssociatedObject.FindParent<DataGrid>();

            // A row with no DataGrid ancestor is left unchanged.
            if (parentDataGrid is not null)
            {
                // The property may be data-bound on the grid, which yields a BindingExpression, or
                // it may hold one as a plain value. Only a BindingExpression qualifies. Its
                // ParentBinding is applied to the row, so a binding without an explicit source
                // resolves against the row's DataContext.
                if ((BindingOperations.GetBindingExpression(parentDataGrid, Controls.DataGridOptions.IsRowEnabledBindingProperty) ?? parentDataGrid.GetValue(Controls.DataGridOptions.IsRowEnabledBindingProperty)) is System.Windows.Data.BindingExpression isRowEnabledBindingExpression)
                {
                    AssociatedObject.SetBinding(FrameworkElement.IsEnabledProperty, isRowEnabledBindingExpression.ParentBinding);
                }
            }
        }

        /// <summary>
        /// Each call returns a new, unattached instance.
        /// </summary>
        public System.Windows.Interactivity.Behavior Create()
        {
            return new InitDataGridRowStyleBehavior();
        }
    }
}
