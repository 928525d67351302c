/*
 * Two internal behaviors pass a TreeViewItem's selection changes on to commands stored as
 * TreeViewItemExtension attached properties on that item. One runs SelectCommand on Selected, and
 * the other runs UnselectCommand on Unselected, each with its matching parameter. A command runs
 * only if it is set and CanExecute returns true for the parameter. Both behaviors mark the routed
 * event handled.
 */
using PeltaLin.UIKit.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PeltaLin.UIKit.Behaviors
{
    internal class TreeViewItemUnselectCommandBehavior :
        FrameworkElementBehavior<TreeViewItem>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.Unselected -= AssociatedObjectUnselectedHandler;
            AssociatedObject.Unselected += AssociatedObjectUnselectedHandler;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.Unselected -= AssociatedObjectUnselectedHandler;
        }

        private void AssociatedObjectUnselectedHandler(object sender, RoutedEventArgs e)
        {
            ExecuteUnselectCommand();
            // Selected and Unselected bubble up the tree. Marking the event handled keeps
            // behaviors on ancestor items from running their own commands for a child's change.
            e.Handled = true;
        }

        private void ExecuteUnselectCommand()
        {
            // Checks the live IsSelected value instead of trusting the event, so the unselect
            // command never runs for an item that is currently selected.
            if (AssociatedObject.IsSelected) return;
            // The command and parameter are read when the event fires, so a value bound or changed
            // after attach is used.
            var command = AssociatedObject.GetValue(TreeViewItemExtension.UnselectCommandProperty) as ICommand;
            var commandParamter = AssociatedObject.GetValue(TreeViewItemExtension.UnselectCommandParameterProperty);
            if (command != null)
            {
                if (command.CanExecute(commandParamter))
                {
                    command.Execute(commandParamter);
                }
            }
        }
    }


    internal class TreeViewItemSelectCommandBehavior :
        FrameworkElementBehavior<TreeViewItem>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.Selected -= AssociatedObjectSelectedHandler;
            AssociatedObject.Selected += AssociatedObjectSelectedHandler;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.Selected -= AssociatedObjectSelectedHandler;
        }

        private void AssociatedObjectSelectedHandler(object sender, RoutedEventArgs e)
        {
            ExecuteSelectCommand();
            e.Handled = true;
        }

        private void ExecuteSelectCommand()
        {
            // Mirrors the unselect guard: the select command runs only while the item is actually
            // selected.
            if (!AssociatedObject.IsSelected) return;
            var command = AssociatedObject.GetValue(TreeViewItemExtension.SelectCommandProperty) as ICommand;
            var commandParamter = AssociatedObject.GetValue(TreeViewItemExtension.SelectCommandParameterProperty);
            if (command != null)
            {
                if (command.CanExecute(commandParamter))
                {
                    command.Execute(commandParamter);
                }
            }
        }
    }
}
