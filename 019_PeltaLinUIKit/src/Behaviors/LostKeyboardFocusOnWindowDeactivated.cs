/*
 * Hooks the deactivation of the window that hosts the associated element and, when it fires, makes
 * the element's focus scope its own focused element, so whatever held logical focus there loses
 * it. If the element is already loaded it subscribes at once; otherwise it waits for Loaded.
 * Detaching removes both subscriptions.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace PeltaLin.UIKit.Behaviors
{
    /// <summary>
    ///  When the window that contains the associated element is deactivated, the focused element of the
    ///  element's focus scope is set to the focus scope itself.
    /// </summary>
    public class LostKeyboardFocusOnWindowDeactivated : FrameworkElementBehavior<FrameworkElement>
    {
        /// <summary>
        /// Window found at attach or load time, kept so that OnDetaching unsubscribes from the same
        /// instance.
        /// </summary>
        private Window _window;

        protected override void OnAttached()
        {
            base.OnAttached();

            // Window.GetWindow needs the element in a loaded tree, so before loading the lookup
            // waits for Loaded.
            if (AssociatedObject.IsLoaded)
            {
                _window = Window.GetWindow(AssociatedObject);
                if (_window != null)
                {
                    // Removing before adding keeps a single subscription if this runs more than
                    // once.
                    _window.Deactivated -= WindowDeactivatedHandler;
                    _window.Deactivated += WindowDeactivatedHandler;
                }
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

            if (_window != null)
            {
                _window.Deactivated -= WindowDeactivatedHandler;
                _window = null;
            }
            AssociatedObject.Loaded -= AssociatedObjectLoadedHandler;
        }

        private void AssociatedObjectLoadedHandler(object sender, RoutedEventArgs e)
        {
            _window = Window.GetWindow(AssociatedObject);
            if (_window != null)
            {
                _window.Deactivated -= WindowDeactivatedHandler;
                _window.Deactivated += WindowDeactivatedHandler;
            }
        }

        private void WindowDeactivatedHandler(object sender, EventArgs e)
        {
            var scope = FocusManager.GetFocusScope(AssociatedObject);
            if (scope != null)
            {
                FocusManager.SetFocusedElement(scope, scope as IInputElement);
            }

        }
    }
}
