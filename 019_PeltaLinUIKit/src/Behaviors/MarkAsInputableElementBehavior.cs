/*
 * Tracks which element has keyboard focus for the screen keyboard and reacts when the element
 * gains focus. Attaching subscribes to the got-focus and lost-focus events, and replays the
 * got-focus path if the element is already focused. Detaching unsubscribes. On focus, a keyboard
 * bound to the element only receives fresh input info. Otherwise, the running keyboard is shown
 * unless a suppression applies.
 */
using PeltaLin.UIKit.Controls;
using System.Windows;
namespace PeltaLin.UIKit.Behaviors
{
    internal class MarkAsInputableElementBehavior : FrameworkElementBehavior<FrameworkElement>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            // Removing each handler before adding it keeps a repeated attach from subscribing the
            // handler twice.
            AssociatedObject.GotKeyboardFocus -= AssociatedObjectGotKeyboardFocusHandler;
            AssociatedObject.GotKeyboardFocus += AssociatedObjectGotKeyboardFocusHandler;
            AssociatedObject.LostKeyboardFocus -= AssociatedObjectLostKeyboardFocusHandler;
            AssociatedObject.LostKeyboardFocus += AssociatedObjectLostKeyboardFocusHandler;
            // Focus gained before attaching raised no event, so the handler is called by hand; the
            // null args are never read.
            if (AssociatedObject.IsKeyboardFocused)
            {
                AssociatedObjectGotKeyboardFocusHandler(AssociatedObject, null);
            }
        }
        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.GotKeyboardFocus -= AssociatedObjectGotKeyboardFocusHandler;
            AssociatedObject.LostKeyboardFocus -= AssociatedObjectLostKeyboardFocusHandler;
        }
        private void AssociatedObjectGotKeyboardFocusHandler(object sender, RoutedEventArgs e)
        {
            ScreenKeyboard.FocusedElement = AssociatedObject;
            // A keyboard bound through the Target attached property takes precedence. It gets
            // rebuilt input info, and Show is not called on this path.
            ScreenKeyboard screenKeyboard = AssociatedObject.GetValue(ScreenKeyboard.TargetProperty) as ScreenKeyboard;
            if (screenKeyboard != null)
            {
                screenKeyboard.TextInputInfo = TextInputInfoBuilder.Build(AssociatedObject);
            }
            else if (ScreenKeyboard.IsRunning)
            {
                // When ConsumeSuppressNextShow returns true, this focus change shows nothing.
                if (ScreenKeyboard.ConsumeSuppressNextShow(AssociatedObject))
                {
                    return;
                }
                ScreenKeyboard.Show(AssociatedObject);
            }
        }
        private void AssociatedObjectLostKeyboardFocusHandler(object sender, RoutedEventArgs e)
        {
            // Clearing this on every focus loss keeps FocusedElement from pointing at an element
            // that no longer has focus.
            ScreenKeyboard.FocusedElement = null;
        }
    }
}
