/*
 * Keeps the screen keyboard window just below the text host's bounds, clamped inside the target
 * screen. The position is recomputed on load and whenever the keyboard's text input info changes.
 * Dragging uses the window's own DragMove, and a drag longer than 20 units turns automatic
 * placement off for the rest of this behavior's life, so the user's spot sticks. Keyboard focus is
 * restored after every drag.
 */
using PeltaLin.UIKit.Controls;
using System;
using System.Windows;
using System.Windows.Input;
namespace PeltaLin.UIKit.Behaviors
{
    internal class ScreenKeyboardLocationAutoFollowTextBoxBehavior : FrameworkElementBehavior<ScreenKeyboardWindow>
    {
        /// <summary>
        /// Once set to false it is never set back here, and ComputeWindowLocation then returns
        /// immediately.
        /// </summary>
        private bool _autoComputeWindowLocationEnable = true;
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.DragKeyboardArea.MouseLeftButtonDown -= PlaceHolderMouseDownHandler;
            AssociatedObject.DragKeyboardArea.MouseLeftButtonDown += PlaceHolderMouseDownHandler;
            AssociatedObject.ScreenKeyboard.TextInputInfoChanged -= ScreenKeyboardTypingTextBoxChanged;
            AssociatedObject.ScreenKeyboard.TextInputInfoChanged += ScreenKeyboardTypingTextBoxChanged;
            if (AssociatedObject.IsLoaded)
            {
                ComputeWindowLocation(AssociatedObject.ScreenKeyboard.TextInputInfo);
            }
            else
            {
                // Loaded is subscribed only when the window is not loaded yet, since a loaded
                // window is placed right away.
                AssociatedObject.Loaded -= ScreenKeyboardWindowLoadedHandler;
                AssociatedObject.Loaded += ScreenKeyboardWindowLoadedHandler;
            }
        }
        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.DragKeyboardArea.MouseLeftButtonDown -= PlaceHolderMouseDownHandler;
            AssociatedObject.ScreenKeyboard.TextInputInfoChanged -= ScreenKeyboardTypingTextBoxChanged;
            AssociatedObject.Loaded -= ScreenKeyboardWindowLoadedHandler;
        }
        private void ScreenKeyboardWindowLoadedHandler(object sender, RoutedEventArgs e)
        {
            ComputeWindowLocation(AssociatedObject.ScreenKeyboard.TextInputInfo);
        }
        private void ScreenKeyboardTypingTextBoxChanged(object sender, EventArgs e)
        {
            ComputeWindowLocation(AssociatedObject.ScreenKeyboard.TextInputInfo);
        }
        private void ComputeWindowLocation(ITextInputInfo info)
        {
            if (_autoComputeWindowLocationEnable == false)
            {
                return;
            }
            double? left = null, top = null;
            // Placement needs input info with host bounds and a loaded window. Otherwise left and
            // top stay null and the window is not moved.
            if (info != null && info.TextHostBounds.HasValue && AssociatedObject.IsLoaded)
            {
                System.Windows.Forms.Screen targetScreen;
                if (info.WindowHandle.HasValue)
                {
                    targetScreen = System.Windows.Forms.Screen.FromHandle(info.WindowHandle.Value);
                }
                else
                {
                    targetScreen = System.Windows.Forms.Screen.PrimaryScreen;
                }
                Point topleft = info.TextHostBounds.Value.TopLeft;
                Point bottomright = info.TextHostBounds.Value.BottomRight;

                // The window's left edge aligns with the host's left edge, clamped to the screen.
                // For example, on a screen spanning 0 to 1920, a 600-wide window and a host left
                // of 1500 overflow (2100 is over 1920), so left becomes 1320.
                left = topleft.X;
                if (topleft.X < targetScreen.Bounds.X)
                {
                    left = targetScreen.Bounds.X;
                }
                else if (left.Value + AssociatedObject.ActualWidth > targetScreen.Bounds.X + targetScreen.Bounds.Width)
                {
                    left = targetScreen.Bounds.X + targetScreen.Bounds.Width - AssociatedObject.ActualWidth;
                }

                // The window sits 10 below the host's bottom edge, clamped the same way. For
                // example, a screen height of 1080 at Y 0, a window 300 tall and a host bottom of
                // 900 give 910, and since 1210 is over 1080, top becomes 780.
                top = bottomright.Y + 10;
                if (top.Value < targetScreen.Bounds.Y)
                {
                    top = targetScreen.Bounds.Y;
                }
                else if (top.Value + AssociatedObject.ActualHeight > targetScreen.Bounds.Y + targetScreen.Bounds.Height)
                {
                    top = targetScreen.Bounds.Y + targetScreen.Bounds.Height - AssociatedObject.ActualHeight;
                }
            }

            // Left and Top are written only when they were computed, so missing host bounds leave
            // the window where it is.
            if (left != null)
            {
                AssociatedObject.Left = left.Value;
            }
            if (top != null)
            {
                AssociatedObject.Top = top.Value;
            }
        }
        private void PlaceHolderMouseDownHandler(object sender, MouseButtonEventArgs e)
        {
            // The focused element is saved before the drag and handed focus back afterwards, so
            // text input continues where it was.
            var focusedElement = Keyboard.FocusedElement;
            Point mousedownPoint = new Point(AssociatedObject.Left, AssociatedObject.Top);
            // DragMove returns only after the mouse button is released, so the two positions
            // measure the whole drag.
            AssociatedObject.DragMove();
            Point mouseupPoint = new Point(AssociatedObject.Left, AssociatedObject.Top);
            // For example, a move from (100,100) to (112,116) has a distance of exactly 20, which
            // is not over 20, so automatic placement stays on.
            double dis = (mouseupPoint - mousedownPoint).Length;
            if (dis > 20)
            {
                _autoComputeWindowLocationEnable = false;
            }
            if (focusedElement != null)
            {
                Keyboard.Focus(focusedElement);
            }
        }
    }
}
