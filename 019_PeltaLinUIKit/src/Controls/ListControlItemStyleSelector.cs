/*
 * Picks a style for each container of a ListControl by its position in the list and binds the
 * container's Background to one of the list's brush properties. It finds the owning ListControl
 * from the container, takes the container's index, and chooses the Single, First, Last or Middle
 * style from application resources. Rows after the first are shaded by odd or even position. The
 * choice depends on the item count and index at the moment of the call.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace PeltaLin.UIKit.Controls
{
    internal class ListControlItemStyleSelector : StyleSelector
    {
        public override Style SelectStyle(object item, DependencyObject container)
        {
            var componentItem = container as ListControlItem;
            // Any container that is not a ListControlItem, or that has no owning ListControl,
            // throws instead of being styled.
            if (componentItem == null) throw new InvalidOperationException();
            var component = ItemsControl.ItemsControlFromItemContainer(container) as ListControl;
            if (component == null) throw new InvalidOperationException();
            // The index is zero-based, while the parity checks below use index + 1, so they count
            // rows from 1.
            var index = component.ItemContainerGenerator.IndexFromContainer(container);
            Style style = null;
            if (component.Items.Count == 1)
            {
                style = Application.Current.FindResource("Internal.Template.ListControlItem.Single") as Style;
                // FirstItemBackground wins over OddItemBackground; when both are null no binding
                // is set and Background keeps its current value.
                if (component.FirstItemBackground != null)
                    componentItem.SetBinding(Control.BackgroundProperty,
                        new Binding { Path = new PropertyPath("FirstItemBackground"), Source = component });
                else if (component.OddItemBackground != null)
                    componentItem.SetBinding(Control.BackgroundProperty,
                        new Binding { Path = new PropertyPath("OddItemBackground"), Source = component });
            }
            else if (component.Items.Count > 1)
            {
                if (index == 0)
                {
                    style = Application.Current.FindResource("Internal.Template.ListControlItem.First") as Style;
                    if (component.FirstItemBackground != null)
                        componentItem.SetBinding(Control.BackgroundProperty,
                            new Binding { Path = new PropertyPath("FirstItemBackground"), Source = component });
                    else if (component.OddItemBackground != null)
                        componentItem.SetBinding(Control.BackgroundProperty,
                            new Binding { Path = new PropertyPath("OddItemBackground"), Source = component });
                }
                else if (index == component.Items.Count - 1)
                {
                    style = Application.Current.FindResource("Internal.Template.ListControlItem.Last") as Style;
                    // Example: with 4 items the last index is 3, so the row is 4, which is even
                    // and gives EvenItemBackground. With 5 items, index 4 is row 5, which is odd
                    // and gives OddItemBackground.
                    if ((index + 1) % 2 == 0)
                        componentItem.SetBinding(Control.BackgroundProperty,
                            new Binding { Path = new PropertyPath("EvenItemBackground"), Source = component });
                    else if ((index + 1) % 2 != 0)
                        componentItem.SetBinding(Control.BackgroundProperty,
                            new Binding { Path = new PropertyPath("OddItemBackground"), Source = component });
                    // A non-null LastItemBackground replaces the parity binding just set, because
                    // a second SetBinding on the same property overwrites the first.
                    if (component.LastItemBackground != null)
                        componentItem.SetBinding(Control.BackgroundProperty,
                            new Binding { Path = new PropertyPath("LastItemBackground"), Source = component });
                }
                else
                {
                    style = Application.Current.FindResource("Internal.Template.ListControlItem.Middle") as Style;
                    // Example: index 1 is row 2, which is even; index 2 is row 3, which is odd.
                    // Unlike the first and last rows, this binds even when the brush is null.
                    if ((index + 1) % 2 == 0)
                        componentItem.SetBinding(Control.BackgroundProperty,
                            new Binding { Path = new PropertyPath("EvenItemBackground"), Source = component });
                    else if ((index + 1) % 2 != 0)
                        componentItem.SetBinding(Control.BackgroundProperty,
                            new Binding { Path = new PropertyPath("OddItemBackground"), Source = component });
                }
            }
            else style = null;
            // The result is null for an empty list, or when the found resource is not a Style.
            return style;
        }
    }
}
