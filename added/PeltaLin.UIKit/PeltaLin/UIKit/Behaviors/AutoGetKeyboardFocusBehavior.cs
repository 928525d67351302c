/*
 * Focuses the element when it loads, right away if it is already loaded on attach, and whenever it
 * turns visible. Each focus attempt is queued at Input priority and checks visibility,
 * focusability and enabled state again when it runs, because these can change between the event
 * and the dispatch.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace PeltaLin.UIKit.Behaviors
{
    /// <summary>
    /// Gives the element keyboard focus when it is loaded and each time it becomes visible again.
    /// </summary>
    public class AutoGetKeyboardFocusBehavior : FrameworkElementBehavior<FrameworkElement>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.IsVisibleChanged += AssociatedObjectIsVisibleChanged;
            // Loaded has already fired in this case, so the load hook alone would never focus it.
            if (AssociatedObject.IsLoaded)
            {
                FocusLater();
            }
        }

        protected override void OnDetaching()
        {
            AssociatedObject.IsVisibleChanged -= AssociatedObjectIsVisibleChanged;
            base.OnDetaching();
        }

        protected override void OnFrameworkElementLoaded()
        {
            FocusLater();
        }

        private void AssociatedObjectIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only a change to visible triggers focus; hiding does nothing.
            if ((bool)e.NewValue)
            {
                FocusLater();
            }
        }

        private void FocusLater()
        {
            // Captured so the queued action still has the element if the behavior detaches first.
            var element = AssociatedObject;
            element?.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (element.IsVisible && element.Focusable && element.IsEnabled)
                {
                    Keyboard.Focus(element);
                }
            }), DispatcherPriority.Input);
        }
    }
}
