/*
 * When the window hosting the element is deactivated, this moves logical focus in the element's
 * focus scope onto the scope itself, so the previously focused element loses it. The window is
 * looked up on attach if the element is already loaded, otherwise on Loaded. It is kept in _window
 * so OnDetaching can unsubscribe. An element that is not inside a Window causes an exception.
 */
using System;
using System.Windows.Input;
using PeltaLin.UIKit.Behaviors;

namespace PeltaLin.UIKit.Behaviors
{
    public class LostKeyboardFocusOnWindowDeactivatedBehavior : FrameworkElementBehavior<System.Windows.FrameworkElement>
    {
        /// <summary>
        /// Holds the hosting window whose Deactivated event is subscribed. It stays null until the
        /// element is loaded.
        /// </summary>
        private System.Windows.Window _window;

        protected override void OnAttached()
        {
            base.OnAttached();

            if (AssociatedObject.IsLoaded)
            {
                _window = System.Windows.Window.GetWindow(AssociatedObject);

                // GetWindow returns null when the element is not hosted in a Window. Attaching
                // then fails with a plain Exception.
                if (_window is null)
	            {
                    throw new Exception();
	            }

                // Removing before adding keeps one subscription per window.
                _window.Deactivated -= WindowDeactivatedHandler;
                _window.Deactivated += WindowDeactivatedHandler;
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

            // _window is null when the element never loaded while the behavior was attached, so
            // there is nothing to unsubscribe.
            if (_window is not null)
            {
                _window.Deactivated -= WindowDeactivatedHandler;
                _window = null;
            }

            AssociatedObject.Loaded -= AssociatedObjectLoadedHandler;
        }

        private void AssociatedObjectLoadedHandler( object sender, System.Windows.RoutedEventArgs e )
        {
            _window = System.Windows.Window.GetWindow(AssociatedObject);

            if (_window is null)
            {
                throw new Exception();
            }

            // Loaded can fire again after an unload. The remove-then-add pattern avoids stacking
            // handlers on the same window.
            _window.Deactivated -= WindowDeactivatedHandler;
            _window.Deactivated += WindowDeactivatedHandler;
        }

        private void WindowDeactivatedHandler(object sender, EventArgs e)
        {
            System.Windows.DependencyObject focusScope = System.Windows.Input.FocusManager.GetFocusScope(AssociatedObject);

            if (focusScope is not null)
            {
                // The scope itself becomes its focused element. If the scope is not an
                // IInputElement, the `as` yields null, which clears the focused element instead.
                System.Windows.Input.FocusManager.SetFocusedElement(focusScope, focusScope as System.Windows.IInputElement);
            }
        }
    }
}
