/*
 * Mirrors an element's IsMouseOver into the ControlOptions.IsMouseOver attached property. The
 * value is copied once on attach and again on every MouseEnter, MouseLeave and MouseMove, and the
 * handlers are removed on detach.
 */
using System.Windows.Interactivity;
using System.Windows.Input;
using System.Windows;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.UIKit.Behaviors
{
    internal class UpdateIsMouseOverValueBehavior : FrameworkElementBehavior<FrameworkElement>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.SetValue(ControlOptions.IsMouseOverProperty, AssociatedObject.IsMouseOver);
            // Removing each handler before adding it keeps a single subscription if OnAttached
            // runs again.
            AssociatedObject.MouseEnter -= AssociatedObjectMouseEnterHandler;
            AssociatedObject.MouseEnter += AssociatedObjectMouseEnterHandler;
            AssociatedObject.MouseLeave -= AssociatedObjectMouseLeaveHandler;
            AssociatedObject.MouseLeave += AssociatedObjectMouseLeaveHandler;
            AssociatedObject.MouseMove -= AssociatedObjectMouseMoveHandler;
            AssociatedObject.MouseMove += AssociatedObjectMouseMoveHandler;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.MouseMove -= AssociatedObjectMouseMoveHandler;
            AssociatedObject.MouseEnter -= AssociatedObjectMouseEnterHandler;
            AssociatedObject.MouseLeave -= AssociatedObjectMouseLeaveHandler;
        }

        private void AssociatedObjectMouseLeaveHandler(object sender, MouseEventArgs e)
        {
            // Each handler re-reads IsMouseOver rather than writing a fixed true or false, so the
            // stored value matches what WPF reports when the event is handled.
            AssociatedObject.SetValue(ControlOptions.IsMouseOverProperty, AssociatedObject.IsMouseOver);
        }

        private void AssociatedObjectMouseEnterHandler(object sender, MouseEventArgs e)
        {
            AssociatedObject.SetValue(ControlOptions.IsMouseOverProperty, AssociatedObject.IsMouseOver);
        }

        private void AssociatedObjectMouseMoveHandler(object sender, MouseEventArgs e)
        {
            // Move events write the value again while the pointer is over the element, keeping it
            // aligned between enter and leave.
            AssociatedObject.SetValue(ControlOptions.IsMouseOverProperty, AssociatedObject.IsMouseOver);
        }
    }
}
