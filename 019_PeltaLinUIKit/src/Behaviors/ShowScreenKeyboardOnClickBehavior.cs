/*
 * On a preview mouse-down over the element, shows the screen keyboard for it. This happens only
 * when ScreenKeyboard.Enable is true on the element, the keyboard is not already running, and
 * ScreenKeyboard.FocusedElement is this element.
 */
using System.Windows;
using System.Windows.Input;
using PeltaLin.UIKit.Behaviors;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.UIKit.Behaviors
{
    class ShowScreenKeyboardOnClickBehavior : FrameworkElementBehavior<FrameworkElement>
    {
        protected override void OnAttached()
        {
            base.OnAttached();

            AssociatedObject.PreviewMouseDown -= AssociatedObjectPreviewMouseDownHandler;
            AssociatedObject.PreviewMouseDown += AssociatedObjectPreviewMouseDownHandler;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            AssociatedObject.PreviewMouseDown -= AssociatedObjectPreviewMouseDownHandler;
        }

        private void AssociatedObjectPreviewMouseDownHandler(object sender, MouseButtonEventArgs e)
        {
            // The value is unboxed straight to bool, so ScreenKeyboard.EnableProperty must hold a
            // bool.
            var enabled = (bool)AssociatedObject.GetValue(ScreenKeyboard.EnableProperty);

            if (enabled)
            {
                if (!ScreenKeyboard.IsRunning)
                {
                    // When another element is recorded as focused, the click does not open the
                    // keyboard.
                    if (ScreenKeyboard.FocusedElement == AssociatedObject)
					{
						ScreenKeyboard.Show(AssociatedObject);
					}
                }
            }
        }
    }
}
